/*
 * Backs a window that lists uploader matches and routes its messages, wrapping raw Win32 handles,
 * drawing calls and fixed-size native buffers. Each wrapper keeps its handle in its first
 * pointer-sized field and reaches it by casting self, so attach, take and delete calls all share
 * that one slot. The uploader refresh events always call PrepareUploaderRefresh before their
 * specific refresh. Message maps answer only for map ID 0. The buffer helpers pair a count bound
 * with an element size, so the byte count cannot overflow 64 bits before the heap or aligned
 * allocator is called.
 */
using System.Runtime.InteropServices;

#pragma warning disable 169, 3021, 649

unsafe internal partial class Module1
{
	/// <summary>
	/// Stores the handle from GetFocus into the first field of self and returns self, so the saved
	/// handle can later be passed to RestoreFocusHandle. When nothing has focus, the stored handle
	/// is null.
	/// </summary>
	internal static PreserveFocus* SaveFocusHandle(PreserveFocus* self)
	{
		*(HWND__**)self = GetFocus();
		return self;
	}

	/// <summary>
	/// Gives focus back only if the saved handle still names a window, so a window destroyed in
	/// between is never passed to SetFocus. A null handle fails the IsWindow test, so nothing
	/// happens in that case.
	/// </summary>
	internal static void RestoreFocusHandle(PreserveFocus* self)
	{
		if (IsWindow(*(HWND__**)self) != 0)
		{
			SetFocus(*(HWND__**)self);
		}
	}

	internal static void ShowLinkDialog(OnAir.UIHandler* self, HWND__* hWndParent, HINSTANCE__* hInstance, char* szCaption, char* szContext, char* szLinkCaption, char* szLinkUrl)
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ShowErrorDialog(OnAir.UIHandler* self, HWND__* hWndParent, HINSTANCE__* hInstance, char* szCaption, char* szContext, char* szError)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ShowHresultErrorDialog(OnAir.UIHandler* self, HWND__* hWndParent, HINSTANCE__* hInstance, char* szCaption, char* szContext, int hresError, IErrorInfo* pErrorInfo)
	{
		return false;
	}

	/// <summary>
	/// Always releases the module lock. It frees the 16-byte object only when bit 0 of flags is
	/// set, so flags 0 runs cleanup on memory the caller still owns. It returns self in both cases,
	/// and after a delete that pointer must not be dereferenced.
	/// </summary>
	internal static void* DestroyUIHandler(OnAir.UIHandler* self, uint flags)
	{
		ReleaseModuleLock();
		if ((flags & 1u) != 0u)
		{
			ulong size = 16uL;
			delete(self, size);
		}
		return (void*)self;
	}

	/// <summary>
	/// Releases the module lock without freeing self, leaving storage ownership with the caller.
	/// </summary>
	internal static void ReleaseUIHandler(OnAir.UIHandler* self)
	{
		ReleaseModuleLock();
	}

	/// <summary>
	/// Allocates nothing and ignores size. It hands back _Where, so the caller must already own
	/// enough memory there.
	/// </summary>
	internal static void* PlacementAllocate(ulong size, void* _Where, bf.__clr_placement_new_t tag)
	{
		return _Where;
	}

	/// <summary>
	/// Assigns value through the shared container view, then reads back the node pointer the view
	/// now holds. The order matters, because reading first would return the old node.
	/// </summary>
	internal static std.NodeBlock2* AssignAndReturnFirst(std.ContainerRefView* self, std.NodeBlock2* value)
	{
		AssignNode((std.ContainerView*)self, value);
		return GetNodePointer((std.ContainerView*)self);
	}

	/// <summary>
	/// Works like AssignAndReturnFirst but takes the view directly: assign first, then return the
	/// stored node pointer.
	/// </summary>
	internal static std.NodeBlock2* AssignIntoBuffer(std.ContainerView* self, std.NodeBlock2* value)
	{
		AssignNode(self, value);
		return GetNodePointer(self);
	}

	internal static ATL.CacheHolder* ResetAtlObject(ATL.CacheHolder* self)
	{
		ResetCache((ATL.CacheBase*)self);
		return self;
	}

	internal static void DisposeDispatcher(Standard.DispatcherWindow* self)
	{
		DisposeDispatcherBase((Standard.DispatcherBase*)self);
	}

	internal static void ReleaseArgument(std.ArgumentView* self)
	{
		DestroyArgumentStorage((std.ArgumentStorage*)self);
	}

	internal static void DisposeSecondDispatcher(Standard.SecondDispatcherWindow* self)
	{
		DisposeDispatcherBase((Standard.DispatcherBase*)self);
	}

	internal static void ResetPairHolder(std.ContainerRef* self)
	{
		DestroyNodeList((std.NodeAllocator*)self, (std.NodeSequence*)self);
	}

	internal static void DisposeMessageHandler(MessageHandler* self)
	{
		DisposeTabViewHandler((TabViewHandler*)self);
	}

	internal static void DisposeMessageHandlerChain(MessageHandlerChain* self)
	{
		DisposeTabViewHandler((TabViewHandler*)self);
	}

	internal static void OnUploaderLoaded(OnAir.CUploaderView* self, Object* pSource)
	{
		InitializeUploaderView(self);
	}

	/// <summary>
	/// All three refresh events run PrepareUploaderRefresh before their own item refresh, so any
	/// per-refresh setup is done before items are rebuilt.
	/// </summary>
	internal static void OnUploaderRefreshAll(OnAir.CUploaderView* self, Object* pSource)
	{
		PrepareUploaderRefresh(self);
		RefreshAllItems(self);
	}

	internal static void OnUploaderRefreshPartial(OnAir.CUploaderView* self, Object* pSource)
	{
		PrepareUploaderRefresh(self);
		RefreshPartialItems(self);
	}

	internal static void OnUploaderRefreshStatus(OnAir.CUploaderView* self, Object* pSource)
	{
		PrepareUploaderRefresh(self);
		RefreshStatusItems(self);
	}

	internal static int PreTranslateUploaderMessage(OnAir.CUploaderView* self, tagMSG* pMsg)
	{
		return 0;
	}

	internal static long HandleUploaderCommand(OnAir.CUploaderView* self, ushort notifyCode, ushort commandId, HWND__* control, int* handled)
	{
		return 0L;
	}

	internal static long HandleUploaderNotify(OnAir.CUploaderView* self, ushort notifyCode, ushort commandId, HWND__* control, int* handled)
	{
		return 0L;
	}

	/// <summary>
	/// Picks one display path per match. The completed test wins over the state test.
	/// </summary>
	internal static void ShowMatchByState(OnAir.CUploaderView* self, OnAir.Model.Match* match)
	{
		// For example, a completed match whose state is 4 still goes to ShowCompletedMatch, never
		// to ShowSpecialStateMatch.
		if (IsMatchCompleted(match))
		{
			ShowCompletedMatch(self, match);
		}
		else if (GetMatchState(match) == (OnAir.Model.ItemState)4)
		{
			ShowSpecialStateMatch(self, match);
		}
		else
		{
			ShowMatchDefault(self, match);
		}
	}

	/// <summary>
	/// Runs the refresh preparation for every notification routed here and returns 0 without
	/// touching handled.
	/// </summary>
	internal static long OnUploaderNotifyDefault(OnAir.CUploaderView* self, int controlId, tagNMHDR* header, int* handled)
	{
		PrepareUploaderRefresh(self);
		return 0L;
	}

	/// <summary>
	/// Returns fixed custom-draw masks: 96 for the whole control's prepaint and 32 for each item's
	/// prepaint. Since 96 is 32 plus 64, the prepaint answer includes every bit the item answer
	/// sets.
	/// </summary>
	internal static uint OnCustomDrawPrePaint(OnAir.CUploaderView* self, int controlId, tagNMCUSTOMDRAWINFO* drawInfo)
	{
		return 96u;
	}

	internal static uint OnCustomDrawDefault(OnAir.CUploaderView* self, int controlId, tagNMCUSTOMDRAWINFO* drawInfo)
	{
		return 0u;
	}

	internal static uint OnCustomDrawItemPrePaint(OnAir.CUploaderView* self, int controlId, tagNMCUSTOMDRAWINFO* drawInfo)
	{
		return 32u;
	}

	/// <summary>
	/// Copies the char pointer itself, not the characters. The holder then aliases the same string
	/// memory as source.
	/// </summary>
	internal static OnAir.br.__l13.StringPointerHolder* CopyPointerValue(OnAir.br.__l13.StringPointerHolder* self, char** source)
	{
		*(char**)self = *source;
		return self;
	}

	internal static void ClearMatchRange(std.MatchHolder* self, OnAir.Model.Match* first, OnAir.Model.Match* last)
	{
	}

	/// <summary>
	/// Always returns the same negative value, so callers that test HRESULTs for failure treat
	/// every call as failed. Both out pointers are left untouched.
	/// </summary>
	internal static int ReportUnsupported(Standard.UnsupportedReporter* self, uint* first, uint* second)
	{
		return -2147467263;
	}

	internal static void ReleaseArgumentHolder(std.ArgumentStorage* self)
	{
		DestroyArgumentStorage(self);
	}

	/// <summary>
	/// Detaches the image list: it returns the stored handle and nulls the field, so the wrapper
	/// will no longer act on it. The caller now owns the returned handle.
	/// </summary>
	internal static _IMAGELIST* TakeHandle(WTL.ImageListHandle* self)
	{
		_IMAGELIST* handle = *(_IMAGELIST**)self;
		*(_IMAGELIST**)self = null;
		return handle;
	}

	/// <summary>
	/// Only map ID 0 is forwarded to the window message map. Any other ID returns 0 at once, so
	/// those messages stay unhandled here.
	/// </summary>
	internal static int ProcessMessageMap(MessageMap* self, HWND__* hWnd, uint uMsg, ulong wParam, long lParam, long* lResult, uint dwMsgMapID)
	{
		if (dwMsgMapID == 0 && ProcessWindowMessageMap((WindowMessageBase*)self, hWnd, uMsg, wParam, lParam, lResult, 0u) != 0)
		{
			return 1;
		}
		return 0;
	}

	internal static void OnWindowAttached(WindowMessageBase* self, HWND__* hWnd)
	{
	}

	internal static MessageHandlerChain* AsMessageHandler(MessageHandler* self)
	{
		return (MessageHandlerChain*)self;
	}

	internal static void OnAtlWindowAttached(ATL.AtlWindow* self, HWND__* hWnd)
	{
	}

	/// <summary>
	/// For map ID 0 and message 5, it recomputes the layout unless wParam is 1, and sets lResult to
	/// 1 either way. It returns 0 in every case, so routing goes on after this handler.
	/// </summary>
	internal static int HandleSizeMessage(SizeHandler* self, HWND__* hWnd, uint uMsg, ulong wParam, long lParam, long* lResult, uint dwMsgMapID)
	{
		if (dwMsgMapID == 0 && uMsg == 5)
		{
			if (wParam != 1)
			{
				UpdateLayout((WindowMessageBase*)self, 1);
			}
			*lResult = 1L;
		}
		return 0;
	}

	internal static int HandleDispatcherMessage(Standard.DispatcherWindow* self, HWND__* hWnd, uint uMsg, ulong wParam, long lParam, long* lResult, uint dwMsgMapID)
	{
		// Map ID 0 handles two messages: 2 runs dispatcher teardown and 31316 drains the
		// dispatcher queue. Both set lResult to 0, and the method returns 0 so other handlers
		// still see the message.
		if (dwMsgMapID == 0)
		{
			if (uMsg == 2)
			{
				OnDispatcherDestroy((Standard.DispatcherBase*)self);
				*lResult = 0L;
			}
			else if (uMsg == 31316)
			{
				ProcessDispatcherQueue(self);
				*lResult = 0L;
			}
		}
		return 0;
	}

	internal static void DestroyBuffer(std.VectorBase* self)
	{
		// Destroys the elements and frees the block through ReleaseArrayStorage.
		ReleaseArrayStorage(self);
	}

	internal static void ResetVectorHolder(std.ListBase* self)
	{
		DestroyNodeList((std.NodeAllocator*)self, (std.NodeSequence*)self);
	}

	internal static int GetClipBoxRect(WTL.DeviceContextHandle* self, tagRECT* lpRect)
	{
		return GetClipBox(*(HDC__**)self, lpRect);
	}

	/// <summary>
	/// Puts the stock brush numbered nBrush into the device context. It returns the brush that was
	/// selected before, which a caller needs to put back afterwards.
	/// </summary>
	internal static HBRUSH__* SelectStockBrush(WTL.DeviceContextHandle* self, int nBrush)
	{
		HBRUSH__* brush = (HBRUSH__*)GetStockObject(nBrush);
		return (HBRUSH__*)SelectObject(*(HDC__**)self, (void*)brush);
	}

	internal static WTL.DeviceContextHandle* AttachDeviceContext(WTL.DeviceContextHandle* self, HDC__* hDC)
	{
		*(HDC__**)self = hDC;
		return self;
	}

	internal static int GetListItemSelection(WTL.ListViewHandle* self, int nItem)
	{
		// Sends message 4138 with nItem as wParam to the list view held in the first field, and
		// truncates the LRESULT to int.
		return (int)SendMessageW(*(HWND__**)self, 4138u, (ulong)nItem, 0L);
	}

	internal static int SelectListItemRange(WTL.ListViewHandle* self, int nFirst, int nLast)
	{
		// Passes nFirst as wParam and nLast as lParam in one message, leaving the range handling
		// to the control.
		return (int)SendMessageW(*(HWND__**)self, 4117u, (ulong)nFirst, nLast);
	}

	internal static int SetListSelectedItems(WTL.ListViewHandle* self, int nCount, int* lpnArray)
	{
		// The array pointer travels as lParam, so lpnArray must hold at least nCount ints until
		// SendMessageW returns.
		return (int)SendMessageW(*(HWND__**)self, 4154u, (ulong)nCount, (long)lpnArray);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsImageListEmpty(WTL.ImageListHolder* self)
	{
		// True when the stored image list handle is null, which is also the state after
		// TakeHandle.
		return *(void**)self == null;
	}

	internal static int SetViewportOrigin(WTL.DcHolder* self, int x, int y, tagPOINT* lpPoint)
	{
		// Calls SetWindowOrgEx, so x and y move the window origin of the DC. The previous origin
		// is written to lpPoint, which may be null.
		return SetWindowOrgEx(*(HDC__**)self, x, y, lpPoint);
	}

	internal static WTL.BitmapHandle* AttachBitmap(WTL.BitmapHandle* self, HBITMAP__* hBitmap)
	{
		*(HBITMAP__**)self = hBitmap;
		return self;
	}

	internal static HPEN__* GetPenHandle(WTL.PenHandle* self)
	{
		return *(HPEN__**)self;
	}

	internal static void ReleasePenHandle(WTL.PenHandle* self)
	{
	}

	internal static WTL.PenHandle* AttachPen(WTL.PenHandle* self, HPEN__* hPen)
	{
		*(HPEN__**)self = hPen;
		return self;
	}

	internal static void ReleaseStringBuffer(Standard.cc.__l2.StringBufferHolder* self)
	{
		ReleaseStringStorage((std.StringStorage*)self);
	}

	internal static Standard.CharRange* InitializeFromChars(Standard.CharRange* self, sbyte* chars, int length)
	{
		return self;
	}

	/// <summary>
	/// Both notify fallbacks clear bHandled, so the message map keeps looking for another handler;
	/// the 0 result only counts if none is found.
	/// </summary>
	internal static long OnNotifyUnhandled(WindowMessageBase* self, int controlId, tagNMHDR* pnmh, int* bHandled)
	{
		*bHandled = 0;
		return 0L;
	}

	internal static long OnNotifyPassThrough(WindowMessageBase* self, int controlId, tagNMHDR* pnmh, int* bHandled)
	{
		*bHandled = 0;
		return 0L;
	}

	/// <summary>
	/// Invalidates the tab view and clears bHandled, so later handlers still run. The returned 1 is
	/// used only if nothing else handles the message.
	/// </summary>
	internal static long OnCommandHandled(TabViewHandler* self, uint uMsg, ulong wParam, long lParam, int* bHandled)
	{
		InvalidateTabView(self);
		*bHandled = 0;
		return 1L;
	}

	internal static long OnCommandPostProcess(TabViewHandler* self, uint uMsg, ulong wParam, long lParam, int* bHandled)
	{
		InvalidateTabView(self);
		*bHandled = 0;
		return 1L;
	}

	internal static long OnIdleNoOp(FrameHandler* self, uint uMsg, ulong wParam, long lParam, int* bHandled)
	{
		*bHandled = 0;
		return 0L;
	}

	internal static long OnTimerNoOp(FrameHandler* self, uint uMsg, ulong wParam, long lParam, int* bHandled)
	{
		*bHandled = 0;
		return 0L;
	}

	/// <summary>
	/// Runs the frame activation hook, then clears bHandled so the default handling still runs.
	/// </summary>
	internal static long OnActivateHandled(FrameHandler* self, uint uMsg, ulong wParam, long lParam, int* bHandled)
	{
		OnFrameActivated(self);
		*bHandled = 0;
		return 0L;
	}

	/// <summary>
	/// Runs default creation first. A result of -1 means creation failed, so it returns right away
	/// and skips InitializeFrame on a window that was never set up.
	/// </summary>
	internal static long HandleCancellableEvent(FrameHandler* self, uint uMsg, ulong wParam, long lParam, int* bHandled)
	{
		long result = CallDefaultCreate((ATL.AtlWindow*)self);
		if (result == -1L)
		{
			return -1L;
		}
		InitializeFrame(self);
		return result;
	}

	/// <summary>
	/// Like HandleSizeMessage, it skips the layout update when wParam is 1. It clears bHandled so
	/// other size handlers and default processing still run.
	/// </summary>
	internal static long OnSizeHandled(SizeHandler* self, uint uMsg, ulong wParam, long lParam, int* bHandled)
	{
		if (wParam != 1)
		{
			UpdateLayout((WindowMessageBase*)self, 1);
		}
		*bHandled = 0;
		return 1L;
	}

	internal static char* GetNullPointer()
	{
		return null;
	}

	internal static uint OnCustomDrawSkip(WTL.CustomDrawHandler* self, int controlId, tagNMCUSTOMDRAWINFO* drawInfo)
	{
		return 0u;
	}

	internal static uint OnCustomDrawSkipItem(WTL.CustomDrawHandler* self, int controlId, tagNMCUSTOMDRAWINFO* drawInfo)
	{
		return 0u;
	}

	internal static uint OnCustomDrawSkipSubItem(WTL.CustomDrawHandler* self, int controlId, tagNMCUSTOMDRAWINFO* drawInfo)
	{
		return 0u;
	}

	internal static uint OnCustomDrawSkipPostPaint(WTL.CustomDrawHandler* self, int controlId, tagNMCUSTOMDRAWINFO* drawInfo)
	{
		return 0u;
	}

	internal static uint OnCustomDrawSkipPostErase(WTL.CustomDrawHandler* self, int controlId, tagNMCUSTOMDRAWINFO* drawInfo)
	{
		return 0u;
	}

	internal static long OnDispatcherCommand(Standard.DispatcherWindow* self, uint uMsg, ulong wParam, long lParam, int* bHandled)
	{
		ProcessDispatcherQueue(self);
		*bHandled = 0;
		return 0L;
	}

	internal static long OnDispatcherClose(Standard.DispatcherWindow* self, uint uMsg, ulong wParam, long lParam, int* bHandled)
	{
		OnDispatcherDestroy((Standard.DispatcherBase*)self);
		*bHandled = 0;
		return 0L;
	}

	/// <summary>
	/// Destroys the elements whose storage starts at the pointer in the first field, then frees
	/// that block with a fixed size of 24. The destroy step must come before the delete, because it
	/// reads the block being freed.
	/// </summary>
	internal static void ReleaseArrayStorage(std.VectorBase* self)
	{
		DestroyRange((std.VectorImpl*)self, *(std.SharedPointer**)self);
		ulong size = 24uL;
		delete(*(std.SharedPointer**)self, size);
	}

	internal static std.NodeAllocator* AsBaseSequence(std.ListBase* self)
	{
		return (std.NodeAllocator*)self;
	}

	internal static std.NodeSequence* AsSequenceIterator(std.ListBase* self)
	{
		return (std.NodeSequence*)self;
	}

	internal static void SetDeviceContext(WTL.DeviceContextHandle* self, HDC__* hDC)
	{
		*(HDC__**)self = hDC;
	}

	internal static void SetBitmapHandle(WTL.BitmapHandle* self, HBITMAP__* hBitmap)
	{
		*(HBITMAP__**)self = hBitmap;
	}

	internal static int DeletePenObject(WTL.PenHandle* self)
	{
		int deleted = DeleteObject(*(void**)self);
		if (deleted != 0)
		{
			*(void**)self = null;
		}
		return deleted;
	}

	internal static ATL.StringBase* InitStringBuffer(ATL.StringBase* self, char* pch, int nLength, ATL.IAtlStringMgr* pStringMgr)
	{
		CopyCharsToBuffer((ATL.StringBufferHandle*)self, pch, nLength, pStringMgr);
		return self;
	}

	internal static SizeHandler* ResetAtlHandler(SizeHandler* self)
	{
		ResetCache((ATL.CacheBase*)self);
		return self;
	}

	internal static ATL.AtlEntry* ResetAtlEntry(ATL.AtlEntry* self)
	{
		ResetCache((ATL.CacheBase*)self);
		return self;
	}

	internal static long OnHandledTrue(WTL.HandledMessageSink* self, uint uMsg, ulong wParam, long lParam, int* bHandled)
	{
		return 1L;
	}

	internal static std.VectorImpl* AsArrayStorage(std.VectorBase* self)
	{
		return (std.VectorImpl*)self;
	}

	/// <summary>
	/// 768614336404564650 is the largest count whose product with 24 fits in 64 bits
	/// (18446744073709551615 / 24, rounded down). Counts above it throw instead of wrapping around
	/// to a small size.
	/// </summary>
	internal static std.SharedPointer* AllocateArrayBuffer(std.VectorImpl* self, ulong _Count)
	{
		if (_Count > 768614336404564650uL)
		{
			ThrowLengthError();
		}
		ulong size = _Count * 24;
		void* block;
		// For example, a count of 200 gives 4800 bytes and uses AllocateAligned, a count of 100
		// gives 2400 bytes and uses new, and a count of 0 returns null without allocating.
		if (size >= 4096)
		{
			block = AllocateAligned(size);
		}
		else if (size != 0)
		{
			block = @new(size);
		}
		else
		{
			block = null;
		}
		return (std.SharedPointer*)block;
	}

	internal static std.NodeSequence* AsIteratorBase(std.IteratorBase* self)
	{
		return (std.NodeSequence*)self;
	}

	/// <summary>
	/// Resets the first field to the list head taken from the same object viewed as a node
	/// sequence, so iteration starts from the head.
	/// </summary>
	internal static void AssignIteratorBase(std.ListBase* self)
	{
		*(void**)self = GetListHead((std.NodeSequence*)self);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsWindowHandleNull(WTL.WindowHandle* self)
	{
		return *(void**)self == null;
	}

	internal static int GetFontObject(WTL.FontHandle* self, tagLOGFONTW* pLogFont)
	{
		// Passes 92 as the buffer size, so pLogFont must point to at least 92 writable bytes. A
		// return of 0 means GetObjectW failed.
		return GetObjectW(*(void**)self, 92, (void*)pLogFont);
	}

	internal static int GetImageListInfo(WTL.ImageListHolder* self, int nImage, _IMAGEINFO* pImageInfo)
	{
		return ImageList_GetImageInfo(*(_IMAGELIST**)self, nImage, pImageInfo);
	}

	internal static void OnRectsResized(SizeHandler* self, tagRECT* rect, int bResizeBars)
	{
	}

	internal static std.VectorImpl* AsStorageRef(std.VectorHandle* self)
	{
		return (std.VectorImpl*)self;
	}

	internal static WTL.ActivationWindow* AttachWindow(WTL.ActivationWindow* self, HWND__* hWnd)
	{
		*(HWND__**)self = hWnd;
		return self;
	}

	internal static HFONT__* GetFontHandle(WTL.GdiFontHolder* self)
	{
		return *(HFONT__**)self;
	}

	internal static void OnCustomDrawTabControl(TabViewHandler* self, tagRECT rcClient, tagNMCTCCUSTOMDRAW* lpNMCustomDraw)
	{
		DrawTabControl(self, rcClient, lpNMCustomDraw);
	}

	internal static char* GetNullCharPointer3()
	{
		return null;
	}

	/// <summary>
	/// Returns the extended style unchanged, including 0.
	/// </summary>
	internal static uint NormalizeExStyle(uint dwExStyle)
	{
		return dwExStyle;
	}

	/// <summary>
	/// A style of 0 is replaced by the fixed value 1442856960; any nonzero style passes through
	/// exactly, so callers cannot ask for a literal zero style here.
	/// </summary>
	internal static uint NormalizeStyle(uint dwStyle)
	{
		uint result;
		if (dwStyle == 0)
		{
			result = 1442856960u;
		}
		else
		{
			result = dwStyle;
		}
		return result;
	}

	internal static int SelectClipRegion(WTL.DeviceContextHandle* self, HRGN__* hRgn)
	{
		return SelectClipRgn(*(HDC__**)self, hRgn);
	}

	internal static int RestoreDeviceContext(WTL.DeviceContextHandle* self, int nSavedDC)
	{
		return RestoreDC(*(HDC__**)self, nSavedDC);
	}

	internal static int SaveDeviceContext(WTL.DeviceContextHandle* self)
	{
		return SaveDC(*(HDC__**)self);
	}

	internal static void SendNotifyWithTime(WTL.ActivationWindow* self, uint dwType, int nTime)
	{
		// The time is cut to its low 16 bits and zero-extended into lParam: nTime 70000 arrives as
		// 4464, and -1 arrives as 65535. dwType becomes wParam.
		SendMessageW(*(HWND__**)self, 1027u, dwType, (uint)(ushort)nTime);
	}

	internal static uint PassThroughExStyle2(uint dwExStyle)
	{
		return dwExStyle;
	}

	/// <summary>
	/// Same rule as NormalizeStyle: 0 maps to 1442856960, and anything else is returned as is.
	/// </summary>
	internal static uint NormalizeDefaultStyle(uint dwStyle)
	{
		uint result;
		if (dwStyle == 0)
		{
			result = 1442856960u;
		}
		else
		{
			result = dwStyle;
		}
		return result;
	}

	internal static ATL.AtlWindowRef* ResetAtlWindowRef(ATL.AtlWindowRef* self)
	{
		ResetAtlWindow((ATL.AtlWindow*)self);
		return self;
	}

	internal static int FillRectangle(WTL.DeviceContextHandle* self, int x, int y, int nWidth, int nHeight, uint dwRop)
	{
		// dwRop is handed to PatBlt unchanged, so the raster operation decides whether the
		// rectangle is filled with the selected brush or otherwise combined.
		return PatBlt(*(HDC__**)self, x, y, nWidth, nHeight, dwRop);
	}

	internal static int DrawPolyline(WTL.DeviceContextHandle* self, tagPOINT* lpPoints, int nCount)
	{
		return Polyline(*(HDC__**)self, lpPoints, nCount);
	}

	internal static std.NodeBlock2* PassThroughIterator(std.NodeBlock2* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Frees the stored buffer only when the pointer is non-null. The field is not cleared
	/// afterwards, so a second call would free the same pointer again.
	/// </summary>
	internal static void FreeBuffer(ATL.HeapBuffer* self)
	{
		void* buffer = *(void**)self;
		if (buffer != null)
		{
			free(buffer);
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsEqualToNull(std.NullablePointer* _Left, void* right)
	{
		return *(void**)_Left == null;
	}

	internal static OnAir.Model.Match* PassThroughMatch2(OnAir.Model.Match* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Builds the match at _Ptr by copying source, leaving source intact. ConstructMatchMove is the
	/// moving counterpart.
	/// </summary>
	internal static void ConstructMatch(std.MatchRange* range, OnAir.Model.Match* _Ptr, OnAir.Model.Match* source)
	{
		CopyMatch(_Ptr, source);
	}

	internal static std.Range* PassThroughRange(std.Range* _Arg)
	{
		return _Arg;
	}

	internal static void AssignIteratorPointer(std.SharedPointer** _Obj, std.SharedPointer** source)
	{
		*_Obj = *source;
	}

	internal static void DeallocateArrayBuffer(std.VectorImpl* _Al, std.SharedPointer* _Ptr)
	{
		void* block = (void*)_Ptr;
		ulong size = 24uL;
		delete(block, size);
	}

	internal static std.NodeAllocator* PassThroughSequence(std.NodeAllocator* _Val)
	{
		return _Val;
	}

	internal static std.NodeBlock2* PassThroughPointer(std.NodeBlock2* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Uses the same overflow bound as AllocateArrayBuffer, so a count that passes here multiplies
	/// by 24 without wrapping.
	/// </summary>
	internal static ulong ComputeBufferSize(ulong _Count)
	{
		if (_Count > 768614336404564650uL)
		{
			ThrowLengthError();
		}
		return _Count * 24;
	}

	internal static void MoveRangeBackward(std.MatchHolder* self, OnAir.Model.Match* _First, OnAir.Model.Match* _Last, OnAir.Model.Match* _Dest)
	{
		// Forwards to MoveMatchesBackward with the holder seen as a match range, so the range
		// argument of both functions is the same object.
		MoveMatchesBackward(_First, _Last, _Dest, (std.MatchRange*)self);
	}

	internal static OnAir.Model.Match* MoveRangeForward(std.MatchHolder* self, OnAir.Model.Match* _First, OnAir.Model.Match* _Last, OnAir.Model.Match* _Dest)
	{
		// Returns the result of MoveMatchesForward, the position in the destination after the
		// moved matches.
		return MoveMatchesForward(_First, _Last, _Dest, (std.MatchRange*)self);
	}

	internal static void CopyTabItemRange(CTabViewTabItem** pDest, CTabViewTabItem** pSrc, ulong nElements)
	{
		// Each element is one 8-byte pointer, so 5 items copy 40 bytes. The same count is given as
		// both destination size and copy length, so pDest must have room for nElements pointers.
		ulong count = nElements * 8;
		ThrowOnErrorCode(CopyMemorySafe4(pDest, count, pSrc, count));
	}

	internal static std.VectorImpl* PassThroughArray(std.VectorImpl* self)
	{
		return self;
	}

	internal static std.NodeHandle* AllocateSequenceBuffer(std.NodeSequence* self, ulong _Count)
	{
		// 230584300921369395 is (2^64 - 1) / 80 rounded down, so the 80-byte element size cannot
		// overflow. Blocks of 4096 bytes or more go to the aligned allocator and smaller ones to
		// new: 51 elements take 4080 bytes through new, and 52 take 4160 through AllocateAligned.
		if (_Count > 230584300921369395uL)
		{
			ThrowLengthError();
		}
		ulong size = _Count * 80;
		void* block;
		if (size >= 4096)
		{
			block = AllocateAligned(size);
		}
		else if (size != 0)
		{
			block = @new(size);
		}
		else
		{
			block = null;
		}
		return (std.NodeHandle*)block;
	}

	internal static std.NodeBlock2* AllocateRecordBuffer(std.UcView* self, ulong _Count)
	{
		// 288230376151711743 equals (2^64 - 1) / 64 rounded down, which keeps the 64-byte
		// multiplication in range. The 4096-byte split between allocators is the same as in the
		// other buffer allocators.
		if (_Count > 288230376151711743uL)
		{
			ThrowLengthError();
		}
		ulong size = _Count * 64;
		void* block;
		if (size >= 4096)
		{
			block = AllocateAligned(size);
		}
		else if (size != 0)
		{
			block = @new(size);
		}
		else
		{
			block = null;
		}
		return (std.NodeBlock2*)block;
	}

	internal static void MoveRangeBackwardAlloc(std.MatchHolder* self, OnAir.Model.Match* _First, OnAir.Model.Match* _Last, OnAir.Model.Match* _Dest, std.AllocatorTag tag)
	{
		MoveMatchesBackward(_First, _Last, _Dest, (std.MatchRange*)self);
	}

	internal static ulong GetMaxElementCount(std.ContainerView* self)
	{
		// Reports the same limit that AllocateRecordBuffer enforces for 64-byte records, so a size
		// check against this value agrees with that allocator.
		return 288230376151711743uL;
	}

	internal static std.NodeBlock2** AllocatePointerBuffer(std.VkPair* self, ulong _Count)
	{
		// 2305843009213693951 is 2^61 - 1, the largest count of 8-byte pointers whose byte size
		// fits in 64 bits. With 8-byte elements, the aligned path starts at 512 pointers.
		if (_Count > 2305843009213693951uL)
		{
			ThrowLengthError();
		}
		ulong size = _Count * 8;
		void* block;
		if (size >= 4096)
		{
			block = AllocateAligned(size);
		}
		else if (size != 0)
		{
			block = @new(size);
		}
		else
		{
			block = null;
		}
		return (std.NodeBlock2**)block;
	}

	internal static std.UcView* AsRecordBase(std.ContainerView* self)
	{
		return (std.UcView*)self;
	}

	internal static ulong GetMaxRecordCount(std.UcView* view)
	{
		// Same record limit as GetMaxElementCount, taken from the record view.
		return 288230376151711743uL;
	}

	internal static std.UcView* AsRecordView(std.ViView* self)
	{
		return (std.UcView*)self;
	}

	internal static void ReleaseTabItems(CTabViewTabItem** pElements, ulong nElements)
	{
	}

	internal static Dispatch.Descriptor* PassThroughDescriptor(Dispatch.Descriptor* _Arg)
	{
		return _Arg;
	}

	internal static OnAir.CUploaderView** PassThroughViewPointer(OnAir.CUploaderView** _Arg)
	{
		return _Arg;
	}

	internal static Dispatch.Locator* PassThroughLocator(Dispatch.Locator* _Arg)
	{
		return _Arg;
	}

	internal static Dispatch.Accessor* PassThroughAccessor(Dispatch.Accessor* _Arg)
	{
		return _Arg;
	}

	internal static std.Handler* PassThroughHandler(std.Handler* _Arg)
	{
		return _Arg;
	}

	internal static std.Callable* PassThroughCallable(std.Callable* _Arg)
	{
		return _Arg;
	}

	internal static std.Invoker* PassThroughInvoker(std.Invoker* _Arg)
	{
		return _Arg;
	}

	internal static OnAir.bt.__l2.Callback* PassThroughCallback(OnAir.bt.__l2.Callback* _Arg)
	{
		return _Arg;
	}

	internal static Standard.cc.__l2.StringBufferHolder* PassThroughStringBuffer(Standard.cc.__l2.StringBufferHolder* _Arg)
	{
		return _Arg;
	}

	internal static void DeallocateSequenceBuffer(std.NodeSequence* _Al, std.NodeHandle* _Ptr)
	{
		// Frees the block with a fixed size of 80, the element size used by
		// AllocateSequenceBuffer.
		void* block = (void*)_Ptr;
		ulong size = 80uL;
		delete(block, size);
	}

	internal static std.SharedPointer** PassThroughIteratorRef(std.SharedPointer** _Val)
	{
		return _Val;
	}

	internal static void* GetIteratorAddress(std.SharedPointer** _It)
	{
		return (void*)_It;
	}

	internal static std.SharedPointer** PassThroughIteratorArg(std.SharedPointer** _Arg)
	{
		return _Arg;
	}

	internal static void DeallocateArrayElement(std.VectorImpl* _Al, std.SharedPointer* _Ptr)
	{
		void* block = (void*)_Ptr;
		ulong size = 24uL;
		delete(block, size);
	}

	internal static void ResetIteratorRef(std.SharedPointer** _Obj)
	{
	}

	internal static std.QueueBase* PassThroughQueue(std.QueueBase* _Arg)
	{
		return _Arg;
	}

	internal static void AssignSequenceIterator(std.NodeHandle** _Obj, std.NodeHandle** source)
	{
		*_Obj = *source;
	}

	internal static ulong ComputeSequenceSize(ulong _Count)
	{
		if (_Count > 230584300921369395uL)
		{
			ThrowLengthError();
		}
		return _Count * 80;
	}

	internal static std.NodeBlock2** MoveElementsForward(std.NodeBlock2** _First, std.NodeBlock2** _Last, std.NodeBlock2** _Dest)
	{
		return MoveNodePointers(_First, _Last, _Dest);
	}

	internal static std.NodeBlock2** GetIteratorTarget(std.NodeBlock2*** _It)
	{
		return *_It;
	}

	internal static long CountIteratorDistance(std.NodeBlock2*** _First, std.NodeBlock2*** _Last)
	{
		// Divides the byte gap between two pointer slots by 8 with a shift: slots 24 bytes apart
		// give a distance of 3. The result is negative when _Last comes before _First.
		return ((long)*_Last - (long)*_First) >> 3;
	}

	internal static std.NodeBlock2** AdvanceIterator(std.NodeBlock2*** _It, long _Off)
	{
		return *_It;
	}

	internal static void ResetElementRange(std.NodeBlock2** _First, std.NodeBlock2** _Last)
	{
	}

	internal static std.StorageBlock* ReturnNullStorage(std.StorageAllocator* self, void* _Where)
	{
		return null;
	}

	internal static void DeallocateBlock(std.Block* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
	{
		// The block is freed only when _Dealloc is true. If it is false, memory stays with the
		// caller. The three methods that follow use the same rule with a size of 40.
		if (_Dealloc)
		{
			void* block = (void*)self;
			ulong size = 24uL;
			delete(block, size);
		}
	}

	internal static void DeallocateWideBlock(std.WideBlock* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
	{
		if (_Dealloc)
		{
			void* block = (void*)self;
			ulong size = 40uL;
			delete(block, size);
		}
	}

	internal static void DeallocateLargeBlock(std.LargeBlock* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
	{
		if (_Dealloc)
		{
			void* block = (void*)self;
			ulong size = 40uL;
			delete(block, size);
		}
	}

	internal static void DeallocateExtraBlock(std.ExtraBlock* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
	{
		if (_Dealloc)
		{
			void* block = (void*)self;
			ulong size = 40uL;
			delete(block, size);
		}
	}

	internal static std.NodeSequence* PassThroughSequenceRef(std.NodeSequence* self)
	{
		return self;
	}

	internal static std.RecordRef* PassThroughRecordRef(std.RecordRef* _Arg)
	{
		return _Arg;
	}

	internal static void* GetElementAddress(std.NodeBlock2* _It)
	{
		return (void*)_It;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsHandlerValid(std.Handler* _Arg)
	{
		// Returns true for any argument, including null. The checks that follow for callables,
		// invokers, callbacks and string buffers behave the same way.
		return true;
	}

	internal static std.Handler* PassThroughHandlerRef(std.Handler* _Arg)
	{
		return _Arg;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsCallableValid(std.Callable* _Arg)
	{
		return true;
	}

	internal static std.Callable* PassThroughCallableRef(std.Callable* _Arg)
	{
		return _Arg;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsInvokerValid(std.Invoker* _Arg)
	{
		return true;
	}

	internal static std.Invoker* PassThroughInvokerRef(std.Invoker* _Arg)
	{
		return _Arg;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsCallbackValid(OnAir.bt.__l2.Callback* _Arg)
	{
		return true;
	}

	internal static OnAir.bt.__l2.Callback* PassThroughCallbackRef(OnAir.bt.__l2.Callback* _Arg)
	{
		return _Arg;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsStringBufferValid(Standard.cc.__l2.StringBufferHolder* _Arg)
	{
		return true;
	}

	internal static Standard.cc.__l2.StringBufferHolder* PassThroughStringBufferRef(Standard.cc.__l2.StringBufferHolder* _Arg)
	{
		return _Arg;
	}

	internal static void ReleaseGuardBuffer(std.cf.__l2._Guard_type* guard)
	{
		// Frees the 80-byte block the guard points to, if any. A guard whose pointer is null frees
		// nothing. ReleaseCeGuardBuffer follows the same rule.
		void* buffer = *(void**)guard;
		if (buffer != null)
		{
			ulong size = 80uL;
			delete(buffer, size);
		}
	}

	internal static std.NodeHandle* ExchangeSequenceIterator(std.NodeHandle** _Val, std.NodeHandle** _New_val)
	{
		// Stores the new iterator and returns the one it replaced, so a caller can hand back or
		// free the previous node.
		std.NodeHandle* previous = *_Val;
		*_Val = *_New_val;
		return previous;
	}

	internal static void ResetSequenceIterator(std.NodeHandle** _Obj)
	{
	}

	internal static int* PassThroughIntPointer(int* _Val)
	{
		return _Val;
	}

	internal static void ResetArrayIterator(std.VectorImpl* allocator, int* _Ptr)
	{
	}

	internal static std.NodeHandle** PassThroughSequenceIteratorRef(std.NodeHandle** _Val)
	{
		return _Val;
	}

	internal static void* GetSequenceIteratorAddress(std.NodeHandle** _It)
	{
		return (void*)_It;
	}

	internal static std.NodeHandle** PassThroughSequenceIteratorArg(std.NodeHandle** _Arg)
	{
		return _Arg;
	}

	internal static OnAir.Model.Match* PassThroughMatchRef(OnAir.Model.Match* _Arg)
	{
		return _Arg;
	}

	internal static void ResetIteratorRange(std.NodeBlock2*** _First, std.NodeBlock2*** _Last)
	{
	}

	internal static void AssignIteratorTarget(std.NodeBlock2*** _It, std.NodeBlock2*** _UIt)
	{
		*_It = *_UIt;
	}

	internal static std.NodeBlock2** GetIteratorValue(std.NodeBlock2*** _Val)
	{
		return *_Val;
	}

	internal static Standard.cc.__l2.StringBufferHolder* PassThroughStringRef(Standard.cc.__l2.StringBufferHolder* _Val)
	{
		return _Val;
	}

	internal static void ReleaseCeGuardBuffer(std.ce.__l2._Guard_type* guard)
	{
		void* buffer = *(void**)guard;
		if (buffer != null)
		{
			ulong size = 80uL;
			delete(buffer, size);
		}
	}

	internal static OnAir.bt.__l2.Callback* PassThroughCallbackValue(OnAir.bt.__l2.Callback* _Val)
	{
		return _Val;
	}

	internal static std.Invoker* PassThroughInvokerValue(std.Invoker* _Val)
	{
		return _Val;
	}

	internal static void BindInvoker(std.Invoker* _Func, Object** target, std.ElementValue* value)
	{
		// Calls the invoker with the target and the element value, adding nothing to the call.
		// BindInvokerArg does the same.
		InvokeWithValue(_Func, target, value);
	}

	internal static std.Callable* PassThroughCallableValue(std.Callable* _Val)
	{
		return _Val;
	}

	internal static void BindCallable(std.Callable* _Func, Object** target, std.RecordRef* record)
	{
		// Forwards target and record to InvokeWithRecord, exactly as BindCallableArg does.
		InvokeWithRecord(_Func, target, record);
	}

	internal static std.Handler* PassThroughHandlerValue(std.Handler* _Val)
	{
		return _Val;
	}

	internal static void BindHandler(std.Handler* _Func, Object** target)
	{
		// Calls the handler with only the target object; no value or record is bound.
		InvokeHandlerTarget(_Func, target);
	}

	internal static std.RangeRef* PassThroughRangeRef(std.RangeRef* self)
	{
		return self;
	}

	internal static void ResetZrHandle(std.ResourceHandle* self)
	{
	}

	internal static void* ExchangePointerValue(void** _Val, void** _New_val)
	{
		// Same exchange as ExchangeSequenceIterator for untyped pointers: it returns the old value
		// and stores the new one.
		void* previous = *_Val;
		*_Val = *_New_val;
		return previous;
	}

	internal static std.NodeValuePointer* PassThroughSmartRef(std.NodeValuePointer* _Val)
	{
		return _Val;
	}

	internal static OnAir.Model.Match* PassThroughMatchValue(OnAir.Model.Match* _Arg)
	{
		return _Arg;
	}

	internal static void ConstructMatchMove(std.MatchRange* range, OnAir.Model.Match* _Ptr, OnAir.Model.Match* source)
	{
		// Moves source into _Ptr instead of copying it, so source may be left in a moved-from
		// state afterwards.
		MoveMatch(_Ptr, source);
	}

	internal static std.NodeBlock2*** PassThroughIteratorPtr(std.NodeBlock2*** _Arg)
	{
		return _Arg;
	}

	internal static Standard.cc.__l2.StringBufferHolder* PassThroughStringArg(Standard.cc.__l2.StringBufferHolder* _Arg)
	{
		return _Arg;
	}

	internal static OnAir.bt.__l2.Callback* PassThroughCallbackArg(OnAir.bt.__l2.Callback* _Arg)
	{
		return _Arg;
	}

	internal static void BindInvokerArg(std.Invoker* _Obj, Object** _Arg1, std.ElementValue* value)
	{
		InvokeWithValue(_Obj, _Arg1, value);
	}

	internal static std.Invoker* PassThroughInvokerArg(std.Invoker* _Arg)
	{
		return _Arg;
	}

	internal static void BindCallableArg(std.Callable* _Obj, Object** _Arg1, std.RecordRef* record)
	{
		InvokeWithRecord(_Obj, _Arg1, record);
	}

	internal static std.Callable* PassThroughCallableArg(std.Callable* _Arg)
	{
		return _Arg;
	}

	internal static void BindHandlerArg(std.Handler* _Obj, Object** _Arg1)
	{
		InvokeHandlerTarget(_Obj, _Arg1);
	}

	internal static std.Handler* PassThroughHandlerArg(std.Handler* _Arg)
	{
		return _Arg;
	}
}
