/*
 * Thin unsafe helpers that cast wrapper pointers to the raw Win32 handles stored at their start
 * and pass them to GDI, window and property sheet calls, and that manage owned native buffers.
 * Each element type follows one buffer pattern: a Max... count bounds a request, and an
 * Allocate... helper multiplies by the element size (160 bytes for Match, 192 for Media, 64 for
 * Keyword) and picks an allocator by byte size. Advance... helpers step raw pointers by that same
 * size, and Delete...Scalar helpers destroy an element and free it only when asked. Error reporter
 * holders keep one owning pointer that is replaced, taken or cleared here, and the old reporter is
 * destroyed and freed as 192 bytes. The zip helpers share one handle slot: opening closes and
 * clears any earlier handle, and extraction refuses to run on an empty slot.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ATL;
using WTL;
using Standard;
using std;
using OnAir;
using OnAir.Model;
using Keyword = OnAir.Model.Media.Keyword;

internal unsafe partial class Module1
{
  /// <summary>
  /// Reinterprets the CRect pointer as a tagRECT pointer without copying, so Win32 calls that write
  /// a rectangle update the caller's CRect in place; this works because CRect's storage begins with
  /// the RECT fields.
  /// </summary>
  internal unsafe static tagRECT* ToRectPointer(CRect* rect)
  {
    return (tagRECT*)rect;
  }

  internal unsafe static int GetClassName(HWND__* hWnd, char* lpClassName, int nMaxCount)
  {
    return GetClassNameW(hWnd, lpClassName, nMaxCount);
  }

  /// <summary>
  /// Reads the HDC stored as the first pointer-sized field of the wrapper and draws on it. Every
  /// DeviceContextHandle and CWindow helper here uses the same dereference, so those wrappers must
  /// keep the raw handle at offset zero.
  /// </summary>
  internal unsafe static void DrawFocusRectOn(DeviceContextHandle* dc, tagRECT* lpRect)
  {
    DrawFocusRect(*(HDC__**)dc, lpRect);
  }

  internal unsafe static int IsWindowEnabledOf(CWindow* window)
  {
    return IsWindowEnabled(*(HWND__**)window);
  }

  internal unsafe static uint SetTextColorOn(DeviceContextHandle* dc, uint crColor)
  {
    return SetTextColor(*(HDC__**)dc, crColor);
  }

  internal unsafe static int DrawText(HDC__* hdc, char* lpchText, int cchText, tagRECT* lprc, uint format)
  {
    return DrawTextW(hdc, lpchText, cchText, lprc, format);
  }

  internal unsafe static int DrawTextOn(DeviceContextHandle* dc, char* lpstrText, int cchText, tagRECT* lpRect, uint uFormat)
  {
    return DrawTextW(*(HDC__**)dc, lpstrText, cchText, lpRect, uFormat);
  }

  internal unsafe static HFONT__* SelectFontOn(DeviceContextHandle* dc, HFONT__* hFont)
  {
    return (HFONT__*)SelectObject(*(HDC__**)dc, (void*)hFont);
  }

  internal unsafe static int SetBackgroundMode(DeviceContextHandle* dc, int nBkMode)
  {
    return SetBkMode(*(HDC__**)dc, nBkMode);
  }

  internal unsafe static int GetClientRectOf(CWindow* window, tagRECT* lpRect)
  {
    return GetClientRect(*(HWND__**)window, lpRect);
  }

  /// <summary>
  /// Returns the raw HDC and nulls the wrapper's field, so the wrapper no longer refers to the
  /// handle and a second detach returns null; the returned handle is not released here.
  /// </summary>
  internal unsafe static HDC__* DetachDeviceContext(DeviceContextHandle* dc)
  {
    HDC__* handle = *(HDC__**)dc;
    *(HDC__**)dc = null;
    return handle;
  }

  internal unsafe static void FreeDeviceContext(DeviceContextHandle* dc)
  {
  }

  internal unsafe static HFONT__* GetFontHandle(FontHandle* font)
  {
    return *(HFONT__**)font;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal unsafe static bool IsFontNull(FontHandle* font)
  {
    return *(HFONT__**)font == null;
  }

  /// <summary>
  /// Neither limit looks at its argument; this one reports the full unsigned 64-bit range, while
  /// MaxCapacity reports the signed 64-bit maximum.
  /// </summary>
  internal unsafe static ulong MaxAllocationSize(RawStorage* storage)
  {
    return ulong.MaxValue;
  }

  internal unsafe static RawStorage* AsRawStorage(StorageSource* source)
  {
    return (RawStorage*)source;
  }

  internal unsafe static RawStorage* AsRawStorageRef(StorageRef* storageRef)
  {
    return (RawStorage*)storageRef;
  }

  internal unsafe static ulong MaxCapacity(StorageRef* storageRef)
  {
    return long.MaxValue;
  }

  internal unsafe static ulong CheckedCount(ulong _Count)
  {
    return _Count;
  }

  /// <summary>
  /// Picks an allocator by request size: 4096 bytes or more goes to rmj, 1 to 4095 bytes goes to
  /// new, and zero returns null without allocating, so callers must accept a null buffer for an
  /// empty request. Example: 100 goes to new(100), and 8192 goes to rmj(8192).
  /// </summary>
  internal unsafe static sbyte* AllocateBuffer(RawStorage* storage, ulong _Count)
  {
    void* result;
    if (_Count >= 4096)
    {
      result = rmj(_Count);
    }
    else if (_Count != 0)
    {
      result = @new(_Count);
    }
    else
    {
      result = null;
    }
    return (sbyte*)result;
  }

  internal unsafe static sbyte** PassThroughPointer(sbyte** _Arg)
  {
    return _Arg;
  }

  internal unsafe static void CopyPointer(sbyte** _Obj, sbyte** _Val)
  {
    *_Obj = *_Val;
  }

  /// <summary>
  /// Placement form: the size is ignored and the given address is returned, so construction happens
  /// in storage the caller already holds; the three overloads differ only by tag type.
  /// </summary>
  internal unsafe static void* PlacementAllocate(ulong size, void* _Where, am.__clr_placement_new_t tag)
  {
    return _Where;
  }

  internal unsafe static void ReleasePointer(sbyte** _Obj)
  {
  }

  internal unsafe static RawStorage* PassThroughBuffer(RawStorage* _Arg)
  {
    return _Arg;
  }

  /// <summary>
  /// Clears the first 8 bytes of the holder and returns the same pointer so the call can be
  /// chained.
  /// </summary>
  internal unsafe static NodeHolder.BitHolder* ResetBitHolder(NodeHolder.BitHolder* holder)
  {
    *(long*)holder = 0L;
    return holder;
  }

  internal unsafe static RawStorage* ForwardBuffer(RawStorage* _Arg)
  {
    return _Arg;
  }

  internal unsafe static RawStorage* CastStorageSource(StorageSource* source)
  {
    return (RawStorage*)source;
  }

  internal unsafe static RawStorage* CastStorageRef(StorageRef* storageRef)
  {
    return (RawStorage*)storageRef;
  }

  internal unsafe static void DisposeBitHolder(NodeHolder.BitHolder* _Left)
  {
  }

  internal unsafe static void DisposeNodeHolder(NodeHolder* _Left)
  {
  }

  internal unsafe static void DisposeStorageSource(StorageSource* _Left)
  {
  }

  internal unsafe static NodeHolder* PassThroughNodeHolder(NodeHolder* _Val)
  {
    return _Val;
  }

  internal unsafe static NodeHolder* ForwardNodeHolder(NodeHolder* _Val)
  {
    return _Val;
  }

  internal unsafe static void* IteratorAsPointer(sbyte** _It)
  {
    return _It;
  }

  internal unsafe static sbyte** PassThroughIterator(sbyte** _Val)
  {
    return _Val;
  }

  internal unsafe static sbyte** ForwardIterator(sbyte** _Arg)
  {
    return _Arg;
  }

  internal unsafe static void AssignIterator(sbyte** _Obj, sbyte** _Val)
  {
    *_Obj = *_Val;
  }

  internal unsafe static void SwapStorageRefs(StorageRef* _Left, StorageRef* _Right)
  {
  }

  internal unsafe static void CopyByte(sbyte* _Left, sbyte* _Right)
  {
    *_Left = *_Right;
  }

  internal unsafe static sbyte* PassThroughBytePointer(sbyte* _Ptr)
  {
    return _Ptr;
  }

  /// <summary>
  /// Runs tmi on the slot viewed as a ContainerHolder and returns the original pointer, which keeps
  /// the caller's type.
  /// </summary>
  internal unsafe static ContainerSlot* ResetContainerHolder(ContainerSlot* slot)
  {
    tmi((ContainerHolder*)slot);
    return slot;
  }

  internal unsafe static ContainerRefView* ResetContainerView(ContainerRefView* view)
  {
    tmg((ContainerView*)view);
    return view;
  }

  internal unsafe static void FreeNodeBlock(NodeBlock2* block)
  {
    srh((sj*)block);
  }

  internal unsafe static void DestroyContainerHolder(ContainerSlot* slot)
  {
    DestroyContainerHolderProxy((ContainerHolder*)slot);
  }

  internal unsafe static void DestroyContainerView(ContainerRefView* view)
  {
    DestroyContainerProxy((ContainerView*)view);
  }

  internal unsafe static void ResetPropertySheetHolder(SheetHandleHolder* holder)
  {
    tmb((PropertySheetRecord*)holder);
  }

  internal unsafe static void ResetDispatcherHolder(DispatcherHolder* holder)
  {
    tlm((DispatcherBase*)holder);
  }

  internal unsafe static void ResetWizard(ConfigurationWizard* wizard)
  {
    tlt(wizard);
  }

  /// <summary>
  /// Creates a page from the description, and a null page yields 0 before the sheet is touched.
  /// When tma returns 0 the page is destroyed here, so a failed add leaves no page behind; any
  /// other result is returned with the page kept.
  /// </summary>
  internal unsafe static int AddPropertySheetPage(PropertySheetRecord* sheet, _PROPSHEETPAGEW* pPage)
  {
    _PSP* page = CreatePropertySheetPageW(pPage);
    if (page == null)
    {
      return 0;
    }
    int result = tma(sheet, page);
    if (result == 0)
    {
      DestroyPropertySheetPage(page);
    }
    return result;
  }

  internal unsafe static void ReleaseContainerSlot(ContainerView* _Left)
  {
  }

  /// <summary>
  /// Runs tmq on the view first, then detaches the proxy pointer from the view's first field and
  /// frees it as a 16-byte block, so the view is never left holding a freed proxy.
  /// </summary>
  internal unsafe static void DestroyContainerProxy(ContainerView* view)
  {
    tmq(view);
    _Container_proxy* proxy = *(_Container_proxy**)view;
    *(_Container_proxy**)view = null;
    delete((void*)proxy, 16uL);
  }

  /// <summary>
  /// Same sequence as DestroyContainerProxy, with tmu as the first step.
  /// </summary>
  internal unsafe static void DestroyContainerHolderProxy(ContainerHolder* holder)
  {
    tmu(holder);
    _Container_proxy* proxy = *(_Container_proxy**)holder;
    *(_Container_proxy**)holder = null;
    delete((void*)proxy, 16uL);
  }

  internal unsafe static UbView* AsUbView(ContainerView* view)
  {
    return (UbView*)view;
  }

  internal unsafe static UcView* AsUcView(ContainerView* view)
  {
    return (UcView*)view;
  }

  internal unsafe static UfView* AsUfView(ContainerHolder* holder)
  {
    return (UfView*)holder;
  }

  internal unsafe static UgView* AsUgView(ContainerHolder* holder)
  {
    return (UgView*)holder;
  }

  internal unsafe static UcView* AsUcFromVi(ViView* view)
  {
    return (UcView*)view;
  }

  internal unsafe static UgView* AsUgFromVl(VlView* view)
  {
    return (UgView*)view;
  }

  internal unsafe static void ReleaseContainerHolderSlot(ContainerHolder* _Left)
  {
  }

  internal unsafe static UbView* CastToUbView(ContainerView* view)
  {
    return (UbView*)view;
  }

  /// <summary>
  /// Computes the slot address as the array's base pointer plus nIndex × 8 bytes (index 3 gives
  /// base + 24) and copies the page handle there; a null slot is skipped. The completed flag makes
  /// the finally block call ReleaseHandleSlot only when the store threw, and it recomputes the same
  /// address.
  /// </summary>
  internal unsafe static void StoreHandleAt(HandleArray* array, int nIndex, _PSP** t)
  {
    HandleArray.Wrapper* slot = (HandleArray.Wrapper*)(nIndex * 8L + *(long*)array);
    bool completed = false;
    try
    {
      if (slot != null)
      {
        *(_PSP**)slot = *t;
      }
      completed = true;
    }
    finally
    {
      if (!completed)
      {
        ReleaseHandleSlot(slot, (_PSP**)(*(long*)array + nIndex * 8L));
      }
    }
  }

  internal unsafe static HandleArray.Wrapper* AssignHandleSlot(HandleArray.Wrapper* wrapper, _PSP** _t)
  {
    *(_PSP**)wrapper = *_t;
    return wrapper;
  }

  internal unsafe static UfView* CastToUfView(ContainerHolder* holder)
  {
    return (UfView*)holder;
  }

  internal unsafe static IwPair* PassThroughIwUc(IwPair* pair, UcView* _Ref_hint)
  {
    return pair;
  }

  internal unsafe static IwPair* PassThroughIwUg(IwPair* pair, UgView* _Ref_hint)
  {
    return pair;
  }

  internal unsafe static VkPair* PassThroughVkUc(VkPair* pair, UcView* _Param_hint)
  {
    return pair;
  }

  internal unsafe static void ReleaseNodePointer(NodeBlock2** _Obj)
  {
  }

  internal unsafe static NodeBlock2* PassThroughNode(NodeBlock2* _Ptr)
  {
    return _Ptr;
  }

  internal unsafe static void FreeNodeInContainer(UcView* container, NodeBlock2* _Ptr)
  {
    srh((sj*)_Ptr);
  }

  internal unsafe static VoPair* PassThroughVo(VoPair* pair, UgView* _Ref_hint)
  {
    return pair;
  }

  internal unsafe static void ReleaseVnPointer(VnHandle** _Obj)
  {
  }

  internal unsafe static VnHandle* PassThroughVn(VnHandle* _Ptr)
  {
    return _Ptr;
  }

  /// <summary>
  /// Returns p unchanged, so the allocation reuses the slot the caller passes and ignores size.
  /// </summary>
  internal unsafe static void* AllocateHandleSlot(ulong size, _PSP** p)
  {
    return p;
  }

  internal unsafe static void ReleaseHandleSlot(void* _UFirstArg, _PSP** _USecondArg)
  {
  }

  /// <summary>
  /// Always runs srh on the block. Bit 0 of flags decides whether the 64-byte block is also freed:
  /// flags 0 only destroys in place, and flags 1 destroys and frees. The original pointer is
  /// returned either way.
  /// </summary>
  internal unsafe static void* DeleteNodeBlock(NodeBlock2* block, uint flags)
  {
    srh((sj*)block);
    if ((flags & 1u) != 0)
    {
      delete((void*)block, 64uL);
    }
    return block;
  }

  internal unsafe static UcView* PassThroughUc(UcView* view)
  {
    return view;
  }

  internal unsafe static UgView* PassThroughUg(UgView* view)
  {
    return view;
  }

  internal unsafe static void InitializeAcdWindow(AcdWindow* window, HWND__* _Ref_hint)
  {
  }

  /// <summary>
  /// Sends message 1127 to the sheet window with wParam 0 and the page handle in lParam, and
  /// returns the reply as an int.
  /// </summary>
  internal unsafe static int AddPageToSheet(CPropertySheetWindow* sheet, _PSP* hPage)
  {
    return (int)SendMessageW(*(HWND__**)sheet, 1127u, 0uL, (long)hPage);
  }

  /// <summary>
  /// Sends message 1142 with no arguments and treats the reply as a window handle.
  /// </summary>
  internal unsafe static HWND__* GetSheetHandle(CPropertySheetWindow* sheet)
  {
    return (HWND__*)SendMessageW(*(HWND__**)sheet, 1142u, 0uL, 0L);
  }

  /// <summary>
  /// ResetQtnState and ResetQtnSession both make the same single qtn call.
  /// </summary>
  internal unsafe static void ResetQtnState()
  {
    qtn();
  }

  internal unsafe static void ReleaseHandleArray(HandleArray* array)
  {
    tpo(array);
  }

  internal unsafe static void* PlacementAllocate(ulong size, void* _Where, k.__clr_placement_new_t tag)
  {
    return _Where;
  }

  /// <summary>
  /// Sets the first 32-bit field of the object to 1 before calling abie; ReleaseComObjectRoot makes
  /// the matching abid call.
  /// </summary>
  internal unsafe static Standard.CComObjectRootBase* InitializeComObjectRoot(Standard.CComObjectRootBase* root)
  {
    *(int*)root = 1;
    abie();
    return root;
  }

  internal unsafe static void ReleaseComObjectRoot(Standard.CComObjectRootBase* root)
  {
    abid();
  }

  internal unsafe static void* GetEventHandle(Event* ev)
  {
    return *(void**)ev;
  }

  /// <summary>
  /// Returns 0 for every notification without reading any argument.
  /// </summary>
  internal unsafe static int WindowProcNoOp(HWND__* hwnd, uint uNotification, ulong wParam, long lParam, long dwRefData)
  {
    return 0;
  }

  internal unsafe static ErrorReporter* GetErrorReporterPointer(ErrorReporterHolder* holder)
  {
    return *(ErrorReporter**)holder;
  }

  /// <summary>
  /// Runs tzl on the reporter the holder points to and then frees 192 bytes; a null field skips
  /// both steps.
  /// </summary>
  internal unsafe static void DeleteErrorReporter(ErrorReporterHolder* holder)
  {
    ErrorReporter* reporter = *(ErrorReporter**)holder;
    if (reporter != null)
    {
      tzl(reporter);
      delete((void*)reporter, 192uL);
    }
  }

  internal unsafe static void ReleaseMatchStorage(MatchHolder* holder)
  {
    trm(holder);
  }

  /// <summary>
  /// Ignores its arguments and always returns the same fixed negative status code;
  /// ReturnNotImplementedAfe does the same for AfeObject.
  /// </summary>
  internal unsafe static int ReturnNotImplemented(AfdObject* obj, uint* first, uint* second)
  {
    return -2147467263;
  }

  internal unsafe static void ReleaseTwObject(TwObject* obj)
  {
    abid();
  }

  /// <summary>
  /// Same initialization as InitializeComObjectRoot: the first 32-bit field is set to 1, then abie
  /// runs.
  /// </summary>
  internal unsafe static TwObject* InitializeTwObject(TwObject* obj)
  {
    *(int*)obj = 1;
    abie();
    return obj;
  }

  /// <summary>
  /// Reads the first 64-bit field as an address and passes it to trm only when it is nonzero, so an
  /// empty buffer needs no work.
  /// </summary>
  internal unsafe static void ReleaseAffBuffer(AffBuffer* buffer)
  {
    ulong address = (ulong)(*(long*)buffer);
    if (address != 0)
    {
      trm(address);
    }
  }

  internal unsafe static AfhView* AsAfhView(AfgView* view)
  {
    return (AfhView*)view;
  }

  internal unsafe static void DeleteAfhErrorReporter(AfhView* view, ErrorReporter* _Ptr)
  {
    if (_Ptr != null)
    {
      tzl(_Ptr);
      delete((void*)_Ptr, 192uL);
    }
  }

  internal unsafe static MatchRange* AsAfiFromAfb(MatchHolder* holder)
  {
    return (MatchRange*)holder;
  }

  internal unsafe static MatchRange* CastAfbToAfi(MatchHolder* holder)
  {
    return (MatchRange*)holder;
  }

  internal unsafe static MatchRange* PassThroughAfi(MatchRange* range, MatchRange* _Al)
  {
    return range;
  }

  internal unsafe static AfkBuffer* PassThroughAfkBuffer(AfkBuffer* buffer, sbyte* text, int length)
  {
    return buffer;
  }

  internal unsafe static void* DeleteErrorReporterScalar(ErrorReporter* reporter, uint flags)
  {
    tzl(reporter);
    if ((flags & 1u) != 0)
    {
      delete((void*)reporter, 192uL);
    }
    return reporter;
  }

  internal unsafe static MatchRange* AsAfiFromAfl(AflView* view)
  {
    return (MatchRange*)view;
  }

  internal unsafe static MatchRange* CastAflToAfi(AflView* view)
  {
    return (MatchRange*)view;
  }

  /// <summary>
  /// Counts above 115292150460684697 go to rmw, because that is the largest count whose product
  /// with 160 bytes fits in 64 bits. The byte size then follows the same split as AllocateBuffer.
  /// Example: 10 matches is 1600 bytes through new, 30 matches is 4800 bytes through rmj, and 0
  /// gives null.
  /// </summary>
  internal unsafe static Match* AllocateMatches(MatchRange* range, ulong _Count)
  {
    if (_Count > 115292150460684697L)
    {
      rmw();
    }
    ulong size = _Count * 160;
    void* result;
    if (size >= 4096)
    {
      result = rmj(size);
    }
    else if (size != 0)
    {
      result = @new(size);
    }
    else
    {
      result = null;
    }
    return (Match*)result;
  }

  internal unsafe static ErrorReporterHolder* ClearErrorReporterPointer(ErrorReporterHolder* holder)
  {
    *(ErrorReporter**)holder = null;
    return holder;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal unsafe static bool IsErrorReporterNull(ErrorReporterHolder* _Left, void* _Right)
  {
    return *(ErrorReporter**)_Left == null;
  }

  internal unsafe static ErrorReporterHolder* AssignErrorReporter(ErrorReporterHolder* holder, ErrorReporter* _Ptr)
  {
    *(ErrorReporter**)holder = _Ptr;
    return holder;
  }

  /// <summary>
  /// Takes the pointer out of _Right and nulls it there before handing it to ReplaceErrorReporter,
  /// so only the target holder owns it afterwards. When both arguments are the same holder, nothing
  /// changes.
  /// </summary>
  internal unsafe static ErrorReporterHolder* MoveAssignErrorReporter(ErrorReporterHolder* holder, ErrorReporterHolder* _Right)
  {
    if (holder != _Right)
    {
      ErrorReporter* reporter = *(ErrorReporter**)_Right;
      *(ErrorReporter**)_Right = null;
      ReplaceErrorReporter(holder, reporter);
    }
    return holder;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal unsafe static bool IsErrorReporterNotNull(ErrorReporterHolder* _Left, void* _Right)
  {
    return *(ErrorReporter**)_Left != null;
  }

  internal unsafe static MatchHolder* PassThroughMatchHolder(MatchHolder* _Val)
  {
    return _Val;
  }

  internal unsafe static MatchRange* PassThroughMatchRangeArg(MatchRange* _Arg)
  {
    return _Arg;
  }

  /// <summary>
  /// Stores the new value and returns the previous one, which leaves the old pointer for the caller
  /// to handle.
  /// </summary>
  internal unsafe static Match* ExchangeMatchPointer(Match** _Val, void** _New_val)
  {
    Match* old = *_Val;
    *_Val = (Match*)*_New_val;
    return old;
  }

  internal unsafe static Match* MoveMatchRange(MatchHolder* holder, Match* _First, Match* _Last, Match* _Dest)
  {
    return ttb(_First, _Last, _Dest, (MatchRange*)holder);
  }

  internal unsafe static void SwapMatchRanges(MatchRange* _Left, MatchRange* _Right)
  {
  }

  /// <summary>
  /// Passes a default forward_iterator_tag along with the holder and the range to tte.
  /// </summary>
  internal unsafe static void RelocateMatchRange(MatchHolder* holder, Match* _First, Match* _Last)
  {
    forward_iterator_tag tag = default(forward_iterator_tag);
    tte(holder, _First, _Last, tag);
  }

  internal unsafe static Match* GetMatchAt(Match** _It)
  {
    return *_It;
  }

  /// <summary>
  /// Uses the same bound as AllocateMatches: counts above 115292150460684697 go to rmw, and
  /// otherwise the result is count × 160, e.g. 3 gives 480.
  /// </summary>
  internal unsafe static ulong CheckedMatchBytes(ulong _Count)
  {
    if (_Count > 115292150460684697L)
    {
      rmw();
    }
    return _Count * 160;
  }

  /// <summary>
  /// Stores the new pointer before destroying the old one, so the holder already refers to the
  /// replacement while tzl and the 192-byte free run. Passing null releases the current reporter
  /// and leaves the holder empty.
  /// </summary>
  internal unsafe static void ReplaceErrorReporter(ErrorReporterHolder* holder, ErrorReporter* _Ptr)
  {
    ErrorReporter* old = *(ErrorReporter**)holder;
    *(ErrorReporter**)holder = _Ptr;
    if (old != null)
    {
      tzl(old);
      delete((void*)old, 192uL);
    }
  }

  /// <summary>
  /// Gives up ownership without destroying anything: the holder is nulled and the caller receives
  /// the reporter, which it must now delete.
  /// </summary>
  internal unsafe static ErrorReporter* TakeErrorReporter(ErrorReporterHolder* holder)
  {
    ErrorReporter* reporter = *(ErrorReporter**)holder;
    *(ErrorReporter**)holder = null;
    return reporter;
  }

  /// <summary>
  /// Same test as IsErrorReporterNotNull, expressed through a byte result.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal unsafe static bool HasErrorReporter(ErrorReporterHolder* holder)
  {
    byte result;
    if (*(ErrorReporter**)holder == null)
    {
      result = 0;
    }
    else
    {
      result = 1;
    }
    return result != 0;
  }

  internal unsafe static MatchRange* PassThroughMatchRangeView(MatchRange* _Arg)
  {
    return _Arg;
  }

  /// <summary>
  /// Sets the view's reporter pointer to null; the tag only selects this overload.
  /// </summary>
  internal unsafe static AfgView* ZeroInitAfg(AfgView* view, _Zero_then_variadic_args_t tag)
  {
    *(ErrorReporter**)view = null;
    return view;
  }

  /// <summary>
  /// Copies the reporter pointer into the view without nulling the source, so both refer to the
  /// same reporter.
  /// </summary>
  internal unsafe static AfgView* InitAfgFromReporter(AfgView* view, _Zero_then_variadic_args_t tag, ErrorReporter** _Val2)
  {
    *(ErrorReporter**)view = *_Val2;
    return view;
  }

  internal unsafe static ErrorReporterHolder* PassThroughReporterHolder(ErrorReporterHolder* _Val)
  {
    return _Val;
  }

  internal unsafe static AfhView* PassThroughAfh(AfhView* _Arg)
  {
    return _Arg;
  }

  internal unsafe static MatchRange* PassThroughMatchRangePointer(MatchRange* _Arg)
  {
    return _Arg;
  }

  internal unsafe static Match** PassThroughMatchPointers(Match** _Arg)
  {
    return _Arg;
  }

  internal unsafe static Match* GetMatchFromIterator(Match** _It)
  {
    return *_It;
  }

  internal unsafe static void NoOpMatchRange(Match** _First, Match** _Last)
  {
  }

  internal unsafe static Match* PassThroughMatch(Match* _Ptr)
  {
    return _Ptr;
  }

  /// <summary>
  /// Runs ttk on the element in place; the allocator argument is not used and no memory is freed.
  /// </summary>
  internal unsafe static void DestroyMatchAt(MatchRange* allocator, Match* _Ptr)
  {
    ttk(_Ptr);
  }

  internal unsafe static ErrorReporter* ExchangeErrorReporter(ErrorReporter** _Val, ErrorReporter** _New_val)
  {
    ErrorReporter* old = *_Val;
    *_Val = *_New_val;
    return old;
  }

  internal unsafe static ErrorReporter* ExchangeErrorReporterRaw(ErrorReporter** _Val, void** _New_val)
  {
    ErrorReporter* old = *_Val;
    *_Val = (ErrorReporter*)*_New_val;
    return old;
  }

  /// <summary>
  /// Same pattern as DeleteNodeBlock for a 160-byte Match: ttk always runs, and the free is added
  /// only when bit 0 of flags is set.
  /// </summary>
  internal unsafe static void* DeleteMatchScalar(Match* match, uint flags)
  {
    ttk(match);
    if ((flags & 1u) != 0)
    {
      delete((void*)match, 160uL);
    }
    return match;
  }

  internal unsafe static void DestroyMatchCollection(MatchVector* vector)
  {
    ttu(vector);
  }

  /// <summary>
  /// Both overloads return the bound that AllocateMatches enforces, whatever the argument.
  /// </summary>
  internal unsafe static ulong MaxMatchCount(MatchHolder* _Right)
  {
    return 115292150460684697L;
  }

  internal unsafe static ulong MaxMatchCountFromRange(MatchRange* range)
  {
    return 115292150460684697L;
  }

  internal unsafe static MediaVector* AsAfpView(MatchVector* vector)
  {
    return (MediaVector*)vector;
  }

  internal unsafe static MediaVector* AsAfpFromAfq(AfqView* view)
  {
    return (MediaVector*)view;
  }

  internal unsafe static ErrorReporter** PassThroughReporterPointers(ErrorReporter** _Arg)
  {
    return _Arg;
  }

  internal unsafe static MediaVector* CastAfoToAfp(MatchVector* vector)
  {
    return (MediaVector*)vector;
  }

  internal unsafe static MediaVector* CastAfqToAfp(AfqView* view)
  {
    return (MediaVector*)view;
  }

  internal unsafe static Match* PassThroughMatchArg(Match* _Arg)
  {
    return _Arg;
  }

  /// <summary>
  /// Builds a Match at _Ptr from source through tux, so the storage must already be allocated.
  /// </summary>
  internal unsafe static void ConstructMatchAt(MatchRange* allocator, Match* _Ptr, Match* source)
  {
    tux(_Ptr, source);
  }

  /// <summary>
  /// Steps the raw address by _Off whole Match elements of 160 bytes; a negative offset moves
  /// backwards, e.g. -2 subtracts 320.
  /// </summary>
  internal unsafe static void AdvanceMatchPointer(Match** _Where, long _Off)
  {
    *(long*)_Where += _Off * 160;
  }

  internal unsafe static Media* PassThroughMedia(Media* _Ptr)
  {
    return _Ptr;
  }

  internal unsafe static void DestroyMediaAt(MediaVector* allocator, Media* _Ptr)
  {
    tva(_Ptr);
  }

  internal unsafe static MatchVector* PassThroughMatchVector(MatchVector* _Val)
  {
    return _Val;
  }

  internal unsafe static ElementValue* PassThroughHtView(ElementValue* _Val)
  {
    return _Val;
  }

  internal unsafe static void SwapMediaVectors(MediaVector* _Left, MediaVector* _Right)
  {
  }

  internal unsafe static void RelocateMediaRange(MatchVector* vector, Media* _First, Media* _Last)
  {
    forward_iterator_tag tag = default(forward_iterator_tag);
    tvo(vector, _First, _Last, tag);
  }

  internal unsafe static Media* GetMediaAt(Media** _It)
  {
    return *_It;
  }

  internal unsafe static void SwapJaViews(AllocatorRef* _Left, AllocatorRef* _Right)
  {
  }

  /// <summary>
  /// The 192-byte Media version of the scalar delete: tva always runs, and the free happens only
  /// when bit 0 of flags is set.
  /// </summary>
  internal unsafe static void* DeleteMediaScalar(Media* media, uint flags)
  {
    tva(media);
    if ((flags & 1u) != 0)
    {
      delete((void*)media, 192uL);
    }
    return media;
  }

  internal unsafe static void DestroyKeywordCollection(KeywordCollection* collection)
  {
    tvg(collection);
  }

  /// <summary>
  /// Reads the first 64-bit field and calls ttu only if it is nonzero.
  /// </summary>
  internal unsafe static void FreeAftBuffer(AftBuffer* buffer)
  {
    ulong address = (ulong)(*(long*)buffer);
    if (address != 0)
    {
      ttu(address);
    }
  }

  internal unsafe static MediaVector* PassThroughMediaAllocator(MediaVector* vector, MediaVector* _Al)
  {
    return vector;
  }

  /// <summary>
  /// 96076792050570581 is the largest count for which count × 192 fits in 64 bits, and larger
  /// counts call rmw. Example: 20 media is 3840 bytes through new, and 22 is 4224 bytes through
  /// rmj.
  /// </summary>
  internal unsafe static Media* AllocateMedia(MediaVector* vector, ulong _Count)
  {
    if (_Count > 96076792050570581L)
    {
      rmw();
    }
    ulong size = _Count * 192;
    void* result;
    if (size >= 4096)
    {
      result = rmj(size);
    }
    else if (size != 0)
    {
      result = @new(size);
    }
    else
    {
      result = null;
    }
    return (Media*)result;
  }

  internal unsafe static KeywordVector* AsAfuView(KeywordCollection* collection)
  {
    return (KeywordVector*)collection;
  }

  internal unsafe static KeywordVector* AsAfuFromAfv(AfvView* view)
  {
    return (KeywordVector*)view;
  }

  internal unsafe static void* MatchAsVoid(Match* _It)
  {
    return _It;
  }

  internal unsafe static void NoOpMediaRange(Media** _First, Media** _Last)
  {
  }

  internal unsafe static Media* MoveMediaRange(MatchVector* vector, Media* _First, Media* _Last, Media* _Dest)
  {
    return twe(_First, _Last, _Dest, (MediaVector*)vector);
  }

  /// <summary>
  /// Returns count × 192 after the same overflow bound, e.g. 5 gives 960.
  /// </summary>
  internal unsafe static ulong CheckedMediaBytes(ulong _Count)
  {
    if (_Count > 96076792050570581L)
    {
      rmw();
    }
    return _Count * 192;
  }

  internal unsafe static ulong MaxMediaCountFromMatches(MatchVector* _Right)
  {
    return 96076792050570581L;
  }

  internal unsafe static ulong MaxMediaCount(MediaVector* vector)
  {
    return 96076792050570581L;
  }

  internal unsafe static MediaVector* PassThroughMediaVector(MediaVector* _Arg)
  {
    return _Arg;
  }

  internal unsafe static Media* GetMediaFromIterator(Media** _It)
  {
    return *_It;
  }

  internal unsafe static Keyword* PassThroughKeyword(Keyword* _Ptr)
  {
    return _Ptr;
  }

  internal unsafe static KeywordVector* CastAfsToAfu(KeywordCollection* collection)
  {
    return (KeywordVector*)collection;
  }

  internal unsafe static KeywordVector* CastAfvToAfu(AfvView* view)
  {
    return (KeywordVector*)view;
  }

  /// <summary>
  /// Moves the pointer by _Off Media elements of 192 bytes, e.g. 2 adds 384.
  /// </summary>
  internal unsafe static void AdvanceMediaPointer(Media** _Where, long _Off)
  {
    *(long*)_Where += _Off * 192;
  }

  internal unsafe static KeywordCollection* PassThroughKeywordCollection(KeywordCollection* _Val)
  {
    return _Val;
  }

  internal unsafe static HashSlot* PassThroughHmView(HashSlot* _Val)
  {
    return _Val;
  }

  internal unsafe static void SwapKeywordVectors(KeywordVector* _Left, KeywordVector* _Right)
  {
  }

  internal unsafe static void RelocateKeywordRange(KeywordCollection* collection, Keyword* _First, Keyword* _Last)
  {
    forward_iterator_tag tag = default(forward_iterator_tag);
    txf(collection, _First, _Last, tag);
  }

  internal unsafe static Keyword* GetKeywordAt(Keyword** _It)
  {
    return *_It;
  }

  internal unsafe static void SwapImViews(ElementAllocatorAlt* _Left, ElementAllocatorAlt* _Right)
  {
  }

  internal unsafe static void RelocateHtRange(HashSlot* slot, ElementValue* _First, ElementValue* _Last)
  {
    forward_iterator_tag tag = default(forward_iterator_tag);
    txh(slot, _First, _Last, tag);
  }

  internal unsafe static ElementValue* GetHtAt(ElementValue** _It)
  {
    return *_It;
  }

  internal unsafe static Media* PassThroughMediaArg(Media* _Arg)
  {
    return _Arg;
  }

  internal unsafe static void ConstructMediaAt(MediaVector* allocator, Media* _Ptr, Media* source)
  {
    txi(_Ptr, source);
  }

  internal unsafe static void NoOpKeywordRange(Keyword** _First, Keyword** _Last)
  {
  }

  internal unsafe static void NoOpHtRange(ElementValue** _First, ElementValue** _Last)
  {
  }

  /// <summary>
  /// FreeAfzBuffer and FreeAgaBuffer follow the same rule: a zero first field means there is
  /// nothing to release.
  /// </summary>
  internal unsafe static void FreeAfzBuffer(AfzBuffer* buffer)
  {
    ulong address = (ulong)(*(long*)buffer);
    if (address != 0)
    {
      qzj(address);
    }
  }

  internal unsafe static void FreeAgaBuffer(AgaBuffer* buffer)
  {
    ulong address = (ulong)(*(long*)buffer);
    if (address != 0)
    {
      tvg(address);
    }
  }

  /// <summary>
  /// 288230376151711743 is 2^58 − 1, so its product with 64 bytes is the highest multiple of 64
  /// that fits in 64 bits.
  /// </summary>
  internal unsafe static ulong MaxKeywordCountFromCollection(KeywordCollection* _Right)
  {
    return 288230376151711743L;
  }

  internal unsafe static KeywordVector* PassThroughKeywordAllocator(KeywordVector* vector, KeywordVector* _Al)
  {
    return vector;
  }

  internal unsafe static ElementAllocatorAlt* PassThroughImAllocator(ElementAllocatorAlt* allocator, ElementAllocatorAlt* _Al)
  {
    return allocator;
  }

  internal unsafe static ulong MaxKeywordCount(KeywordVector* vector)
  {
    return 288230376151711743L;
  }

  /// <summary>
  /// Keyword elements are 64 bytes, with the same bound check and allocator split: 63 keywords is
  /// 4032 bytes through new, and 64 keywords is 4096 bytes through rmj.
  /// </summary>
  internal unsafe static Keyword* AllocateKeywords(KeywordVector* vector, ulong _Count)
  {
    if (_Count > 288230376151711743L)
    {
      rmw();
    }
    ulong size = _Count * 64;
    void* result;
    if (size >= 4096)
    {
      result = rmj(size);
    }
    else if (size != 0)
    {
      result = @new(size);
    }
    else
    {
      result = null;
    }
    return (Keyword*)result;
  }

  internal unsafe static void* MediaAsVoid(Media* _It)
  {
    return _It;
  }

  internal unsafe static Keyword* MoveKeywordRange(KeywordCollection* collection, Keyword* _First, Keyword* _Last, Keyword* _Dest)
  {
    return tyn(_First, _Last, _Dest, (KeywordVector*)collection);
  }

  internal unsafe static ElementValue* MoveHtRange(HashSlot* slot, ElementValue* _First, ElementValue* _Last, ElementValue* _Dest)
  {
    return tyq(_First, _Last, _Dest, (ElementAllocatorAlt*)slot);
  }

  /// <summary>
  /// Returns count × 64 after the bound check, e.g. 4 gives 256.
  /// </summary>
  internal unsafe static ulong CheckedKeywordBytes(ulong _Count)
  {
    if (_Count > 288230376151711743L)
    {
      rmw();
    }
    return _Count * 64;
  }

  internal unsafe static void AdvanceKeywordPointer(Keyword** _Where, long _Off)
  {
    *(long*)_Where += _Off * 64;
  }

  internal unsafe static Keyword* GetKeywordFromIterator(Keyword** _It)
  {
    return *_It;
  }

  /// <summary>
  /// ElementValue entries are stepped as 32-byte elements, e.g. an offset of 3 moves 96 bytes.
  /// </summary>
  internal unsafe static void AdvanceHtPointer(ElementValue** _Where, long _Off)
  {
    *(long*)_Where += _Off * 32;
  }

  internal unsafe static KeywordVector* PassThroughKeywordVector(KeywordVector* _Arg)
  {
    return _Arg;
  }

  internal unsafe static ElementAllocatorAlt* PassThroughImView(ElementAllocatorAlt* _Arg)
  {
    return _Arg;
  }

  internal unsafe static Keyword* PassThroughKeywordArg(Keyword* _Arg)
  {
    return _Arg;
  }

  internal unsafe static void ConstructKeywordAt(KeywordVector* allocator, Keyword* _Ptr, Keyword* source)
  {
    tzc(_Ptr, source);
  }

  internal unsafe static ElementValue* PassThroughHtArg(ElementValue* _Arg)
  {
    return _Arg;
  }

  internal unsafe static void* KeywordAsVoid(Keyword* _It)
  {
    return _It;
  }

  /// <summary>
  /// Copies the 8-byte double at the start of the source into the target and returns the target for
  /// chaining; CopyDate does the same.
  /// </summary>
  [SpecialName]
  internal unsafe static CComDATE* AssignDateFrom(CComDATE* date, CComDATE* dtSrc)
  {
    *(double*)date = *(double*)dtSrc;
    return date;
  }

  internal unsafe static CComDATE* CopyDate(CComDATE* date, CComDATE* dtSrc)
  {
    *(double*)date = *(double*)dtSrc;
    return date;
  }

  /// <summary>
  /// Checks run in a fixed order. A zero source size returns 0 first, so null pointers are accepted
  /// when nothing is copied. Then a null destination or source sets errno to 22 and returns 22, and
  /// a destination smaller than the source sets errno to 34 and returns 34. The copy uses memmove,
  /// so overlapping ranges are allowed. Example: destination 8 and source 16 gives 34 with nothing
  /// copied.
  /// </summary>
  internal unsafe static int CopyMemorySafe2(void* _Destination, ulong _DestinationSize, void* _Source, ulong _SourceSize)
  {
    if (_SourceSize == 0)
    {
      return 0;
    }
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
    if (_DestinationSize < _SourceSize)
    {
      *_errno() = 34;
      _invalid_parameter_noinfo();
      return 34;
    }
    memmove(_Destination, _Source, _SourceSize);
    return 0;
  }

  internal unsafe static void ResetQtnSession()
  {
    qtn();
  }

  /// <summary>
  /// Sends message 128 with bBigIcon as wParam and the icon as lParam, and returns the reply cast
  /// to an icon handle.
  /// </summary>
  internal unsafe static HICON__* SetWindowIcon(CWindow* window, HICON__* hIcon, int bBigIcon)
  {
    return (HICON__*)SendMessageW(*(HWND__**)window, 128u, (ulong)bBigIcon, (long)hIcon);
  }

  internal unsafe static uint FormatMessage(uint dwFlags, void* lpSource, uint dwMessageId, uint dwLanguageId, char* lpBuffer, uint nSize, sbyte** Arguments)
  {
    return FormatMessageW(dwFlags, lpSource, dwMessageId, dwLanguageId, lpBuffer, nSize, Arguments);
  }

  internal unsafe static void* PlacementAllocate(ulong size, void* _Where, at.__clr_placement_new_t tag)
  {
    return _Where;
  }

  /// <summary>
  /// The 72-byte ErrorReporterState version: tzs always runs, and the free happens only when bit 0
  /// of flags is set.
  /// </summary>
  internal unsafe static void* DeleteErrorReporterState(ErrorReporterState* state, uint flags)
  {
    tzs(state);
    if ((flags & 1u) != 0)
    {
      delete((void*)state, 72uL);
    }
    return state;
  }

  internal unsafe static void ReleaseAgpHandle(AgpHandle* handle)
  {
    uba(handle);
  }

  /// <summary>
  /// The archive handle is the wrapper's first 64-bit field. When it is zero, a fixed negative code
  /// is returned without calling abig, so an open must have stored a handle first.
  /// </summary>
  internal unsafe static int ExtractZipToFolder(ZipArchiveHandle* zip, char* dstzn, char* fn)
  {
    ulong handle = (ulong)(*(long*)zip);
    if (handle == 0)
    {
      return -2147418113;
    }
    return abig(handle, dstzn, fn);
  }

  /// <summary>
  /// Any handle already in the slot is closed with qyv and the slot is zeroed before abif writes a
  /// new handle into it, so a failed open leaves the slot empty rather than holding an old handle.
  /// A negative result from abif is returned as is, a non-negative result with the slot still zero
  /// becomes a fixed negative code, and only a stored handle gives 0.
  /// </summary>
  internal unsafe static int OpenZipWithPassword(ZipArchiveHandle* zip, char* fn, sbyte* password)
  {
    if (*(long*)zip != 0L)
    {
      qyv(zip);
    }
    *(long*)zip = 0L;
    int result = abif(fn, password, (ZipLib.HZIP__**)zip);
    if (result < 0)
    {
      return result;
    }
    if (*(long*)zip == 0L)
    {
      return -2147467259;
    }
    return 0;
  }

  internal unsafe static AgnHandle* ClearAgnHandle(AgnHandle* handle)
  {
    *(long*)handle = 0L;
    return handle;
  }

  /// <summary>
  /// Like the getters below it, this reads the first pointer-sized field of the holder and returns
  /// it as the requested type, leaving the holder unchanged.
  /// </summary>
  internal unsafe static AgrHandle* GetAgrFromAgq(AgqHolder* holder)
  {
    return *(AgrHandle**)holder;
  }

  internal unsafe static ErrorReporterState* GetErrorReporterStateFromAgq(AgqHolder* holder)
  {
    return *(ErrorReporterState**)holder;
  }

  internal unsafe static IAsyncCallback* GetAsyncCallbackFromAgs(AgsHolder* holder)
  {
    return *(IAsyncCallback**)holder;
  }

  internal unsafe static Match* GetMatchFromHolder(MatchHolder* _Right)
  {
    return *(Match**)_Right;
  }

  internal unsafe static int ReturnNotImplementedAfe(AfeObject* obj, uint* first, uint* second)
  {
    return -2147467263;
  }

  internal unsafe static VnHandle* ClearVnHandle(VnHandle* handle)
  {
    *(long*)handle = 0L;
    return handle;
  }

  internal unsafe static AgtHandle* GetAgtFromXp(AsyncResultHolder* holder)
  {
    return *(AgtHandle**)holder;
  }

  /// <summary>
  /// Returns the holder address itself as a pointer to its stored IAsyncResult pointer, so callers
  /// can write into the slot; GetAsyncResultFromXp reads the slot instead.
  /// </summary>
  internal unsafe static Standard.IAsyncResult** CastXpToAsyncResults(AsyncResultHolder* holder)
  {
    return (Standard.IAsyncResult**)holder;
  }

  internal unsafe static Standard.IAsyncResult* GetAsyncResultFromXp(AsyncResultHolder* holder)
  {
    return *(Standard.IAsyncResult**)holder;
  }
}
