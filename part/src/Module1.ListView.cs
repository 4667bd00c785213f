/*
 * Thin helpers over raw pointers that the rest of Module1 calls to work with native window, list
 * view, header, icon, image list, COM-pointer holder and container state. Most holders keep one
 * 8-byte pointer or handle at offset zero, so constructing, resetting, reading, comparing or
 * swapping one is a single 64-bit load or store. List view and header wrappers read the window
 * handle from the first field of the control object and forward exactly one SendMessageW call.
 * Dispatch helpers route window messages either to the dispatcher's close and release routines or,
 * for a fixed set of message values, to DefWindowProcW after subtracting 8192. Several string and
 * node helpers release storage through ReleaseStringData at an address 24 bytes before the stored
 * pointer.
 */
using System;
using System.Runtime.InteropServices;

unsafe partial class Module1
{
	/// <summary>
	/// Writes zero into the first 8 bytes only, so any pointer already held there is dropped
	/// without being released; every Reset and Clear holder below follows this same pattern.
	/// </summary>
	internal static ATL.AgqHolder* ZeroInitLongHandle(ATL.AgqHolder* self)
	{
		*(long*)self = 0L;
		return self;
	}

	/// <summary>
	/// The buffer and length arguments are ignored and nothing is stored; the holder is returned as
	/// it was.
	/// </summary>
	internal static Standard.BufferHolder* IdentityWithBuffer(Standard.BufferHolder* self, sbyte* buffer, int length)
	{
		return self;
	}

	internal static ATL.AsyncResultHolder* ZeroInitPointer(ATL.AsyncResultHolder* self)
	{
		*(long*)self = 0L;
		return self;
	}

	internal static std.StringAllocator* CastToVectorBase(std.AgpHandle* self) => (std.StringAllocator*)(self);

	internal static std.StringAllocator* CastToVectorIterator(std.StringVectorValue* self) => (std.StringAllocator*)(self);

	internal static std.StringAllocator* IdentityVectorIterator(std.StringAllocator* self) => self;

	internal static ATL.StringBase* IdentityNodePointer(ATL.StringBase* _Ptr) => _Ptr;

	/// <summary>
	/// Releases from the address 24 bytes before the pointer stored in _Ptr, not from _Ptr itself;
	/// the allocator argument is not used.
	/// </summary>
	internal static void FreeNodeBlock(std.StringAllocator* allocator, ATL.StringBase* _Ptr) => ReleaseStringData(*(long*)(_Ptr) - 24L);

	/// <summary>
	/// Bit 0 of flags decides whether the 8-byte node object is deleted after its string data is
	/// released; with flags 0 only the string storage goes and self stays allocated. Either way
	/// self is returned.
	/// </summary>
	internal static void* DeleteNodeBlock(ATL.StringBase* self, uint flags)
	{
		ReleaseStringData(*(long*)(self) - 24L);
		if ((flags & 1u) != 0U)
			delete(self, 8UL);

		return self;
	}

	/// <summary>
	/// Returns 0 on success or the same nonzero code it stores through _errno, after calling
	/// _invalid_parameter_noinfo.
	/// </summary>
	internal static int SafeMemoryCopy(void* _Destination, ulong _DestinationSize, void* _Source, ulong _SourceSize)
	{
		// A zero source size succeeds at once, before any pointer check, so null pointers are
		// accepted when nothing is copied.
		if (_SourceSize == 0UL)
			return 0;
		if (_Destination == null)
		{
			*_errno() = 22;
			_invalid_parameter_noinfo();
			return 22;
		}
		if (_Source == null)
		{
			*_errno() = 22;
			_invalid_parameter_noinfo();
			return 22;
		}
		// Example: a destination size of 8 and a source size of 16 fail here with code 34 and copy
		// nothing; equal sizes pass.
		if (_DestinationSize < _SourceSize)
		{
			*_errno() = 34;
			_invalid_parameter_noinfo();
			return 34;
		}
		// memmove allows the source and destination ranges to overlap.
		memmove(_Destination, _Source, _SourceSize);
		return 0;
	}

	internal static void ShutdownRuntimeState() => ReleaseRuntimeState();

	/// <summary>
	/// The date field gets a fixed starting value before AssignDateFromSystemTime runs, so it is
	/// never left as uninitialized memory.
	/// </summary>
	internal static CComDATE* SetDateFromSystemTime(CComDATE* self, _SYSTEMTIME* systimeSrc)
	{
		*(double*)(self) = -657435d;
		AssignDateFromSystemTime(self, systimeSrc);
		return self;
	}

	internal static IUnknown* GetUnknownPointer(ATL.UnknownHolder* self) => (IUnknown*)*(long*)(self);

	internal static IUnknown** GetUnknownPointerSlot(ATL.UnknownHolder* self) => (IUnknown**)(self);

	internal static ATL.UnknownHolder* ResetUnknownHolder(ATL.UnknownHolder* self)
	{
		*(long*)self = 0L;
		return self;
	}

	internal static ATL.ComHolder* ResetComHolder(ATL.ComHolder* self)
	{
		*(long*)self = 0L;
		return self;
	}

	internal static void* PlacementAllocate(ulong size, void* _Where, CrtDetails.__clr_placement_new_t tag) => _Where;

	/// <summary>
	/// Scales by DpiScale and adds 0.5 before the int cast truncates, which rounds positive results
	/// to the nearest pixel: with DpiScale 1.5, cx 11 gives 16.5 + 0.5 = 17, and cx 10 gives 15.
	/// </summary>
	internal static int LogicalToPhysicalX(float cx) => (int)((double)DpiScale * cx + 0.5);

	internal static int LogicalToPhysicalY(float cy) => (int)((double)DpiScale * cy + 0.5);

	/// <summary>
	/// Both smart maps are reinterpreted as their holder type and passed to AssignMapNode, which
	/// handles self-assignment.
	/// </summary>
	internal static std.ContainerSlot* AssignSmartMap(std.ContainerSlot* self, std.ContainerSlot* other)
	{
		AssignMapNode((std.ContainerHolder*)(self), (std.ContainerHolder*)(other));
		return self;
	}

	internal static std.ContainerRefView* AssignSmartList(std.ContainerRefView* self, std.ContainerRefView* other)
	{
		AssignListNode((std.ContainerView*)(self), (std.ContainerView*)(other));
		return self;
	}

	internal static void* DeleteImageInfo(GETIMAGEINFO* self, uint flags)
	{
		DestroyImageInfo(self);
		if ((flags & 1u) != 0U)
			delete(self, 72UL);

		return self;
	}

	internal static ATL.CallbackHolder* DisposeCallbackHolder(ATL.CallbackHolder* self)
	{
		DestroyCacheBase((ATL.CacheBase*)(self));
		return self;
	}

	internal static WTL.CMessageFilter* IdentityMessageFilter(WTL.CMessageFilter* self) => self;

	internal static void DisposeDispatcher(Standard.Dispatcher* self) => DestroyDispatcherBase((Standard.DispatcherBase*)(self));

	internal static void ForwardPaneSource(OnAir.ItemPane* self, Object* pSource) => UpdatePaneSource(self);

	internal static void FreeBxBlock(OnAir.StringBlockOwner.__l14.StringBlock* self) => ReleaseStringData(*(long*)(self) - 24L);

	/// <summary>
	/// Returns 1 for every notification and never writes through handled.
	/// </summary>
	internal static long HandleListNotify(OnAir.ItemPane* self, int controlId, tagNMHDR* header, int* handled) => 1L;

	internal static void OnPaneCellEvent(OnAir.ItemPane* self, int nRow, int nCol, HWND__* hWnd)
	{
	}

	internal static ATL.SlotHolder* ClearSlotHolder(ATL.SlotHolder* self)
	{
		*(long*)self = 0L;
		return self;
	}

	internal static ATL.ItemSlot* ClearItemSlot(ATL.ItemSlot* self)
	{
		*(long*)self = 0L;
		return self;
	}

	internal static ATL.ImageInfoBase* GetAicFromHolder(ATL.ImageInfoHolder* self) => (ATL.ImageInfoBase*)*(long*)(self);

	/// <summary>
	/// Unlike GetHandleSlot, this accessor refuses an empty holder: a zero pointer raises through
	/// ThrowHResult instead of being returned.
	/// </summary>
	internal static GETIMAGEINFO* GetNonNullHandle(ATL.ImageInfoHolder* self)
	{
		ulong num = *(ulong*)(self);
		if (num == 0UL)
			ThrowHResult(-2147467259);

		return (GETIMAGEINFO*)num;
	}

	/// <summary>
	/// Returns the stored pointer unchecked, so the result is null for a reset holder.
	/// </summary>
	internal static GETIMAGEINFO* GetHandleSlot(ATL.ImageInfoHolder* self) => (GETIMAGEINFO*)*(long*)(self);

	internal static ATL.ItemSlot* GetItemPointer(std.ItemIterator* self) => (ATL.ItemSlot*)*(long*)(self);

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IteratorsNotEqual(std.SlotIterator* self, std.SlotIterator* _Right) => *(ulong*)(self) != *(ulong*)(_Right);

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IteratorsEqual(std.NodeIterator* self, std.NodeIterator* _Right) => *(ulong*)(self) == *(ulong*)(_Right);

	internal static std.ElementCursor* CopyIteratorPointer(std.StringBuffer* self, std.ElementCursor* target)
	{
		*(long*)(target) = *(long*)(self);
		return target;
	}

	internal static int ReturnFailureHResult(Standard.TypeInfoStub* self, uint* first, uint* second) => -2147467263;

	internal static void PushBackItem(std.ItemContainer* self, ATL.ItemSlot* _Val) => EmplaceBackItem(self, _Val);

	internal static void ClearContainer(std.ItemContainer* self) => TidyContainer(self);

	internal static ATL.HolderSlot* ResetHolderSlot(ATL.HolderSlot* self)
	{
		*(long*)self = 0L;
		return self;
	}

	/// <summary>
	/// Only message map 0 is handled. Message 2 releases the dispatcher and message 31316 closes
	/// it, and both set lResult to 0.
	/// </summary>
	internal static int DispatchWindowMessage(Standard.Dispatcher* self, HWND__* hWnd, uint uMsg, ulong wParam, long lParam, long* lResult, uint dwMsgMapID)
	{
		if (dwMsgMapID == 0u)
		{
			if (uMsg == 2u)
			{
				ReleaseDispatcher((Standard.DispatcherBase*)(self));
				*(long*)lResult = 0L;
			}
			else if (uMsg == 31316u)
			{
				CloseDispatcher(self);
				*(long*)lResult = 0L;
			}
		}

		// Always returns 0, even after handling message 2 or 31316, so the caller sees the message
		// as not handled here.
		return 0;
	}

	internal static ATL.DirectHolder* ResetDirectHolder(ATL.DirectHolder* self)
	{
		*(long*)self = 0L;
		return self;
	}

	internal static IImageList** GetImageListSlot(ATL.ImageListHolder* self) => (IImageList**)(self);

	internal static IImageList* GetImageListHandle(ATL.ImageListHolder* self) => (IImageList*)*(long*)(self);

	/// <summary>
	/// DestroyIcon is called only for a nonzero handle, and the field keeps its value afterward.
	/// </summary>
	internal static void DestroyIconHandle(WTL.IconHandle* self)
	{
		ulong num = *(ulong*)(self);
		if (num != 0UL)
			DestroyIcon(num);
	}

	/// <summary>
	/// Overwrites the stored handle without destroying one that was already held.
	/// </summary>
	internal static WTL.IconHandle* SetIconHandle(WTL.IconHandle* self, HICON__* hIcon)
	{
		*(long*)self = (long)hIcon;
		return self;
	}

	internal static void NoOpAttach(ATL.WindowHolderBase* self, HWND__* hWnd)
	{
	}

	internal static void ClearSmartList(std.ContainerRefView* self) => ClearListNodes((std.ContainerView*)(self));

	/// <summary>
	/// The identity check skips the tidy-and-copy pair when both sides are the same object, so the
	/// source is never tidied before being copied from.
	/// </summary>
	internal static std.ContainerView* AssignListNode(std.ContainerView* self, std.ContainerView* _Right)
	{
		if (self != _Right)
		{
			TidyListNode(self);
			CopyListNode(self, _Right);
		}

		return self;
	}

	internal static std.ContainerHolder* AssignMapNode(std.ContainerHolder* self, std.ContainerHolder* _Right)
	{
		if (self != _Right)
		{
			TidyMapNode(self);
			CopyMapNode(self, _Right);
		}

		return self;
	}

	internal static OnAir.Model.Media.Keyword* GetKeywordPointer(std.KeywordCollection* self) => (OnAir.Model.Media.Keyword*)*(long*)(self);

	/// <summary>
	/// Each list view wrapper reads the window handle from the first 8 bytes of the control and
	/// returns the SendMessageW result narrowed to int or uint.
	/// </summary>
	internal static int GetListViewCount(WTL.ListViewControl* self) => (int)SendMessageW(*(long*)(self), 4105u, 0UL, 0L);

	internal static int SetListViewExtendedStyle(WTL.ListViewControl* self, uint dwView) => (int)SendMessageW(*(long*)(self), 4238u, dwView, 0L);

	/// <summary>
	/// Sends wParam with all bits set and lParam 2, and the result is truncated to int.
	/// </summary>
	internal static int ResetListViewSelection(WTL.ListViewControl* self) => (int)SendMessageW(*(long*)(self), 4108u, ulong.MaxValue, 2L);

	internal static WTL.EditControlBase* SetWindowHandle(WTL.EditControlBase* self, HWND__* hWnd)
	{
		*(long*)self = (long)hWnd;
		return self;
	}

	/// <summary>
	/// Only the node pointer is stored; the container argument is ignored, as in the other iterator
	/// initializers below.
	/// </summary>
	internal static std.ElementCursor* InitIteratorFromContainer(std.ElementCursor* self, std.ElementIterator* node, std._Container_base0* container)
	{
		*(long*)self = (long)node;
		return self;
	}

	internal static std.ItemIterator* InitItemIterator(std.ItemIterator* self, ATL.ItemSlot* item, std._Container_base0* container)
	{
		*(long*)self = (long)item;
		return self;
	}

	internal static ATL.WindowHolder* ClearAhkHolder(ATL.WindowHolder* self)
	{
		ReleaseWindowHolder((ATL.WindowHolderBase*)(self));
		return self;
	}

	internal static std.NodeBlock2* GetUwNode(std.NodeTree* self) => GetNodeBlock((std.NodeTreeBase*)(self));

	/// <summary>
	/// Exchanges the two stored pointers without releasing either, so ownership moves with the
	/// pointer.
	/// </summary>
	internal static void SwapHandles(ATL.ImageInfoHolder* self, ATL.ImageInfoHolder* other)
	{
		GETIMAGEINFO* getimageinfo = (GETIMAGEINFO*)*(long*)(self);
		*(long*)self = *(long*)(other);
		*(long*)other = (long)getimageinfo;
	}

	internal static ATL.ImageInfoHolder* ResetHandleHolder(ATL.ImageInfoHolder* self)
	{
		*(long*)self = 0L;
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IteratorsEqualOnly(std.SlotIterator* self, std.SlotIterator* _Right) => *(ulong*)(self) == *(ulong*)(_Right);

	internal static ATL.ItemSlot* GetIteratorItem(std.SlotIterator* self) => (ATL.ItemSlot*)*(long*)(self);

	internal static std.SlotIterator* InitIteratorFromItem(std.SlotIterator* self, ATL.ItemSlot* _Parg, std._Container_base0* _Pvector)
	{
		*(long*)self = (long)_Parg;
		return self;
	}

	internal static void NoOpIteratorAssign(std.NodeIterator* self, std.NodeIterator* _Right)
	{
	}

	internal static std.NodeIterator* InitIteratorFromNode(std.NodeIterator* self, std.ElementIterator* _Parg, std._Container_base0* _Pvector)
	{
		*(long*)self = (long)_Parg;
		return self;
	}

	internal static Standard.PipeBuffer* IdentityPipeBuffer(Standard.PipeBuffer* self, sbyte* buffer, int length) => self;

	internal static std.ContainerBase* CastToContainerBase(std.ItemContainer* self) => (std.ContainerBase*)(self);

	internal static void NoOpContainerRange(std.ItemContainer* self, ATL.ItemSlot* first, ATL.ItemSlot* last)
	{
	}

	internal static ATL.ResourceHolder* ResetAigHolder(ATL.ResourceHolder* self)
	{
		*(long*)self = 0L;
		return self;
	}

	internal static char* GetNullCharPointer() => null;

	/// <summary>
	/// Closes the dispatcher but clears bHandled, so the message is reported as unhandled and 0 is
	/// returned.
	/// </summary>
	internal static long HandleCloseMessage(Standard.Dispatcher* self, uint message, ulong wParam, long lParam, int* bHandled)
	{
		CloseDispatcher(self);
		*(int*)bHandled = 0;
		return 0L;
	}

	/// <summary>
	/// Releases the dispatcher and clears bHandled, leaving the message reported as unhandled.
	/// </summary>
	internal static long HandleDisposeMessage(Standard.Dispatcher* self, uint message, ulong wParam, long lParam, int* bHandled)
	{
		ReleaseDispatcher((Standard.DispatcherBase*)(self));
		*(int*)bHandled = 0;
		return 0L;
	}

	internal static ATL.ImageListHolder* ClearImageListSlot(ATL.ImageListHolder* self)
	{
		*(long*)self = 0L;
		return self;
	}

	internal static uint IdentityExStyle(uint dwExStyle) => dwExStyle;

	/// <summary>
	/// A zero style is replaced by a fixed default; any nonzero style passes through unchanged.
	/// </summary>
	internal static uint ResolveStyle(uint dwStyle) => dwStyle != 0u ? dwStyle : 1442840576u;

	/// <summary>
	/// Unlike AssignListNode there is no identity check, so the target is always tidied before
	/// being copied into.
	/// </summary>
	internal static void AssignListNodeAlloc(std.ContainerView* self, std.ContainerView* _Right, std._Equal_allocators allocators)
	{
		TidyListNode(self);
		CopyListNode(self, _Right);
	}

	internal static void AssignSetNode(std.NodeBlock2* self, std.NodeBlock2* _Right) => AssignSetTree((std.SetTree*)(self), (std.SetTree*)(_Right));

	internal static void AssignMapNodeAlloc(std.ContainerHolder* self, std.ContainerHolder* _Right, std._Equal_allocators allocators)
	{
		TidyMapNode(self);
		CopyMapNode(self, _Right);
	}

	internal static int InsertListViewColumn(WTL.ListViewControl* self, int nCol, tagLVCOLUMNW* pColumn) => (int)SendMessageW(*(long*)(self), 4193u, (ulong)nCol, (long)pColumn);

	internal static uint GetListViewExtendedStyle(WTL.ListViewControl* self) => (uint)SendMessageW(*(long*)(self), 4239u, 0UL, 0L);

	internal static uint GetListViewCountPerPage(WTL.ListViewControl* self) => (uint)SendMessageW(*(long*)(self), 4146u, 0UL, 0L);

	internal static void NoOpIteratorCopy(std.SlotIterator* self, std.SlotIterator* _Right)
	{
	}

	internal static std.ContainerBase* CastToSetBase(std.SetContainer* self) => (std.ContainerBase*)(self);

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool AlwaysTrue(ItemFilter* self, int value) => true;

	internal static char* GetNullWcharPointer() => null;

	/// <summary>
	/// OR-ing a value with itself leaves it unchanged, so the extended style is returned as given.
	/// </summary>
	internal static uint OrExStyleWithSelf(uint dwExStyle) => dwExStyle | dwExStyle;

	/// <summary>
	/// Example: with dwStyle 0 the result is the default style OR the fixed flags; with a nonzero
	/// dwStyle the default is not used and the result is dwStyle OR those flags.
	/// </summary>
	internal static uint ResolveStyleWithFlags(uint dwStyle) => (dwStyle != 0u ? dwStyle : 1442840576u) | dwStyle | 1174405186u;

	internal static int HitTestListView(WTL.ListViewControl* self, tagLVHITTESTINFO* lpInfo) => (int)SendMessageW(*(long*)(self), 4153u, 0UL, (long)lpInfo);

	/// <summary>
	/// Only the low 16 bits of bPartialOK are sent, read in place from its storage: 65537 sends 1
	/// and 65536 sends 0.
	/// </summary>
	internal static int EnsureListViewVisible(WTL.ListViewControl* self, int nItem, int bPartialOK) => (int)SendMessageW(*(long*)(self), 4115u, (ulong)nItem, (uint)*(ushort*)(&bPartialOK));

	internal static int InsertListViewItem(WTL.ListViewControl* self, tagLVITEMW* pItem) => (int)SendMessageW(*(long*)(self), 4173u, 0UL, (long)pItem);

	internal static uint GetListViewSelectionMark(WTL.ListViewControl* self) => (uint)SendMessageW(*(long*)(self), 4151u, 0UL, 0L);

	/// <summary>
	/// The requested code goes in through the rectangle's first int before the call, and the call
	/// then fills the whole rectangle.
	/// </summary>
	internal static int GetListViewItemRect(WTL.ListViewControl* self, int nItem, tagRECT* lpRect, uint nCode)
	{
		*(int*)lpRect = (int)nCode;
		return (int)SendMessageW(*(long*)(self), 4110u, (ulong)nItem, (long)lpRect);
	}

	internal static int SetListViewColumnOrder(WTL.HeaderControl* self, int nOrder) => (int)SendMessageW(*(long*)(self), 4623u, (ulong)nOrder, 0L);

	internal static int GetListViewColumnCount(WTL.HeaderControl* self) => (int)SendMessageW(*(long*)(self), 4608u, 0UL, 0L);

	internal static uint DuplicateExStyleBits(uint dwExStyle) => dwExStyle | dwExStyle;

	internal static uint ResolveStyleFlags(uint dwStyle) => (dwStyle != 0u ? dwStyle : 1442840576u) | dwStyle | 1174405186u;

	internal static WTL.ListViewControl* SetListViewWindow(WTL.ListViewControl* self, HWND__* hWnd)
	{
		*(long*)self = (long)hWnd;
		return self;
	}

	internal static int GetHeaderItemRect(WTL.HeaderControl* self, int nIndex, tagRECT* lpItemRect) => (int)SendMessageW(*(long*)(self), 4615u, (ulong)nIndex, (long)lpItemRect);

	/// <summary>
	/// For the listed message values, 8192 is subtracted and the result goes to DefWindowProcW. For
	/// example, 8235 becomes 43, and the method returns 1. Any other value returns 0 and leaves
	/// lResult untouched.
	/// </summary>
	internal static int DispatchDefaultWindowMessage(HWND__* hWnd, uint uMsg, ulong wParam, long lParam, long* lResult)
	{
		switch (uMsg)
		{
		case 8235u:
		case 8236u:
		case 8237u:
		case 8238u:
		case 8239u:
		case 8249u:
		case 8270u:
		case 8465u:
		case 8468u:
		case 8469u:
		case 8498u:
		case 8499u:
		case 8500u:
		case 8501u:
		case 8502u:
		case 8503u:
		case 8504u:
		case 8720u:
			*lResult = DefWindowProcW(hWnd, uMsg - 8192u, wParam, lParam);
			return 1;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Tests only whether the stored pointer is nonzero; the second argument is never read.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IteratorIsNotNull(std.ViewModelPointer* _Left, void* unused) => (*(long*)(_Left) != 0L ? 1 : 0) != 0;

	internal static OnAir.UploaderViewModel* GetViewModelFromHolder(std.ViewModelPointer* self) => (OnAir.UploaderViewModel*)*(long*)(self);

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool CompareStringEquals(std.ElementValue* _Left, char* _Right) => ElementEqualsString(_Left, _Right);

	internal static std.ElementIterator* GetContainerFromIterator(std.ElementCursor* _It) => (std.ElementIterator*)*(long*)(_It);

	internal static std.ElementIterator* GetContainerFromIteratorRef(std.ElementCursor* _It) => (std.ElementIterator*)*(long*)(_It);

	/// <summary>
	/// Copies the container's first 8 bytes into the iterator, so it starts at whatever pointer the
	/// container keeps at offset zero.
	/// </summary>
	internal static std.ItemIterator* InitItemIteratorFromContainer(std.ItemIterator* self, std.ItemContainer* _Cont)
	{
		*(long*)self = *(long*)_Cont;
		return self;
	}

	internal static ATL.ItemSlot* GetItemFromIterator(std.ItemIterator* _It) => (ATL.ItemSlot*)*(long*)_It;

	internal static ATL.ItemSlot* GetItemFromIteratorRef(std.ItemIterator* _It) => (ATL.ItemSlot*)*(long*)_It;

	internal static std.ForwardedValue* IdentityPassThrough(std.ForwardedValue* _Val) => _Val;

	internal static std.ForwardedArgument* IdentityPassThroughAjc(std.ForwardedArgument* _Val) => _Val;

	internal static ATL.ItemSlot* IdentityPointerPassThrough(ATL.ItemSlot* _Ptr) => _Ptr;
}
