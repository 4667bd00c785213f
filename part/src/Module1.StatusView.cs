/*
 * Thin static helpers over native objects whose first field is a raw handle or pointer (window,
 * device context, image list, bitmap, brush, icon, shell string, GDI+ graphics). Each helper
 * reads, replaces or clears that field, or forwards it to one Win32, shell or GDI+ call. The
 * public members are mostly one-line wrappers, constant-returning handler stubs and pointer casts.
 * Four private helpers hold the shared logic: checked memory copy, shell string freeing, solid
 * background fill and icon replacement. Ownership is the main rule: some helpers release what the
 * field held, while the Clear, Assign and Release variants differ in whether the old value is
 * destroyed first.
 */
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
    internal static unsafe Standard.LayoutHelpersBase.DataItem* ReadDataItemPointer(Standard.LayoutHelpersBase.DataItem** value)
    {
        // Dereferences one level only, so value must point at readable storage; a null inner
        // pointer is returned as is.
        return *value;
    }

    internal static unsafe Standard.LayoutHelpersBase.DataItem* PassThroughDataItem(Standard.LayoutHelpersBase.DataItem* item)
    {
        return item;
    }

    internal static unsafe int SetDialogItemInt(ATL.CWindow* window, int nID, uint nValue, int bSigned)
    {
        // The CWindow wrapper's first field is its HWND, so casting the wrapper pointer reads the
        // handle directly; every window helper below uses this same cast.
        return SetDlgItemInt(*(HWND__**)window, nID, nValue, bSigned);
    }

    internal static unsafe uint GetDialogItemInt(ATL.CWindow* window, int nID, int* lpTrans, int bSigned)
    {
        // GetDlgItemInt returns 0 both for a real zero and for text it cannot parse, so callers
        // need lpTrans to tell the two apart.
        return GetDlgItemInt(*(HWND__**)window, nID, lpTrans, bSigned);
    }

    internal static unsafe WTL.akw* AssignWindowHandle(WTL.akw* holder, HWND__* hWnd)
    {
        *(HWND__**)holder = hWnd;
        return holder;
    }

    internal static unsafe void RunCleanup()
    {
        // All the RunCleanup variants forward to the same qtn call with no arguments and behave
        // identically.
        qtn();
    }

    internal static unsafe int CopyMemorySafe3(void* destination, ulong destinationSize, void* source, ulong sourceSize)
    {
        // Returns 0 on success or the errno value set by CopyMemoryChecked; the four
        // CopyMemorySafe variants are identical.
        return CopyMemoryChecked(destination, destinationSize, source, sourceSize);
    }

    internal static unsafe char* ShellStringBuffer(ShellString* shellString)
    {
        // Returns the raw buffer without copying; the pointer dangles once FreeShellStringBuffer
        // has released it.
        return *(char**)shellString;
    }

    internal static unsafe char** FreeShellStringAsPointer(ShellString* shellString)
    {
        FreeShellStringBuffer(shellString);
        // After the free the field holds null, so the returned slot points at no live buffer and
        // anything written there next replaces nothing.
        return (char**)shellString;
    }

    internal static unsafe void ReleaseShellString(ShellString* shellString)
    {
        // A second call finds the field already null and does nothing, as FreeShellStringBuffer
        // checks for null first.
        FreeShellStringBuffer(shellString);
    }

    internal static unsafe void DisposeShellString(ShellString* shellString)
    {
        // Same behavior as ReleaseShellString.
        FreeShellStringBuffer(shellString);
    }

    internal static unsafe ShellString* ClearShellString(ShellString* shellString)
    {
        *(char**)shellString = null;
        return shellString;
    }

    internal static unsafe void* PlacementAllocate(ulong size, void* where, be.__clr_placement_new_t tag)
    {
        // Placement form: nothing is allocated and size is ignored, so the object is built in the
        // caller's storage at where; the overloads differ only by tag type.
        return where;
    }

    internal static unsafe long HandlePublishingMessage(OnAir.COptionsPagePublishing* page, uint message, ulong wParam, long lParam, int* handled)
    {
        *handled = 0;
        return 0L;
    }

    internal static unsafe HWND__* GetOwnerWindow(WTL.akj* page, HWND__* hWnd)
    {
        return null;
    }

    internal static unsafe int PreTranslateMessage(WTL.akj* page, tagMSG* msg)
    {
        // Returning 0 means the message was not pre-translated, so normal dispatch continues.
        return 0;
    }

    internal static unsafe int HandleObjectNotify(WTL.akj* page, tagNMOBJECTNOTIFY* notify)
    {
        return 0;
    }

    /// <summary>
    /// The akj hooks here are empty or return fixed defaults: zero results, no owner window and
    /// enabled.
    /// </summary>
    internal static unsafe void OnAttachEmpty(WTL.akj* page)
    {
    }

    internal static unsafe long GetDefaultResult(WTL.akj* page)
    {
        return 0L;
    }

    internal static unsafe int GetDefaultFlag(WTL.akj* page)
    {
        return 0;
    }

    internal static unsafe int GetDefaultState(WTL.akj* page)
    {
        return 0;
    }

    internal static unsafe int GetDefaultStatus(WTL.akj* page)
    {
        return 0;
    }

    internal static unsafe void OnDetachEmpty(WTL.akj* page)
    {
    }

    internal static unsafe int GetDefaultCode(WTL.akj* page)
    {
        return 0;
    }

    internal static unsafe void OnDestroyEmpty(WTL.akj* page)
    {
    }

    internal static unsafe void OnInitializeEmpty(WTL.akj* page)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsEnabledDefault(WTL.akj* page)
    {
        // Always reports enabled, whatever the page state.
        return true;
    }

    internal static unsafe void RunCleanupSecond()
    {
        qtn();
    }

    internal static unsafe int CopyMemorySafeSecond(void* destination, ulong destinationSize, void* source, ulong sourceSize)
    {
        return CopyMemoryChecked(destination, destinationSize, source, sourceSize);
    }

    internal static unsafe int CheckRadioButtonGroup(ATL.CWindow* window, int nIDFirstButton, int nIDLastButton, int nIDCheckButton)
    {
        return CheckRadioButton(*(HWND__**)window, nIDFirstButton, nIDLastButton, nIDCheckButton);
    }

    internal static unsafe void @delete(void* memory, void* where, bb.__clr_placement_new_t tag)
    {
    }

    internal static unsafe void* PlacementAllocate(ulong size, void* where, bb.__clr_placement_new_t tag)
    {
        return where;
    }

    internal static unsafe int CreatePropertyPageSafe(WTL.akf* sheet, _PROPSHEETPAGEW* pPage)
    {
        // CreatePropertySheetPageW returns null on failure; then 0 is returned and there is
        // nothing to clean up.
        _PSP* page = CreatePropertySheetPageW(pPage);
        if (page == null)
        {
            return 0;
        }
        // When vjd reports zero the page handle is destroyed here so it is not leaked; on a
        // nonzero result it is kept and not destroyed.
        int added = vjd(sheet, page);
        if (added == 0)
        {
            DestroyPropertySheetPage(page);
        }
        return added;
    }

    internal static unsafe void OnWindowAssigned(ATL.alb* window, HWND__* hWnd)
    {
    }

    internal static unsafe void RunCleanupThird()
    {
        qtn();
    }

    internal static unsafe void SetPropertySheetText(WTL.CPropertySheetWindow* sheet, char* lpszText, uint nStyle)
    {
        // Style goes in wParam and the text pointer in lParam; the message's result is discarded.
        SendMessageW(*(HWND__**)sheet, 1144u, nStyle, (long)lpszText);
    }

    internal static unsafe void* PlacementAllocate(ulong size, void* where, w.__clr_placement_new_t tag)
    {
        return where;
    }

    internal static unsafe void* DisposePipelineLoaderState(OnAir.PipelineLoaderState* state, uint flags)
    {
        // vkk runs first while the object is still intact; bit 0 of flags then decides whether its
        // 72-byte storage is also freed.
        vkk(state);
        if ((flags & 1u) != 0u)
        {
            @delete((void*)state, 72ul);
        }
        // The original address is returned even after a freeing call, so it must not be
        // dereferenced when bit 0 was set.
        return (void*)state;
    }

    internal static unsafe ATL.ane* ClearAneHandle(ATL.ane* holder)
    {
        *(void**)holder = null;
        return holder;
    }

    internal static unsafe ATL.anh* ReadAngHandle(ATL.ang* holder)
    {
        return *(ATL.anh**)holder;
    }

    internal static unsafe IEnumShellItems** AsEnumShellItemsPointer(ATL.ang* holder)
    {
        // Gives the address of the holder's own field, so it can be passed where an
        // IEnumShellItems** out parameter is expected and written in place.
        return (IEnumShellItems**)holder;
    }

    internal static unsafe ATL.ani* ReadHcHandle(ATL.ShellItemSlot* slot)
    {
        return *(ATL.ani**)slot;
    }

    internal static unsafe ATL.anc* ClearAncHandle(ATL.anc* holder)
    {
        *(void**)holder = null;
        return holder;
    }

    internal static unsafe ATL.ank* ReadAnjRef(ATL.anj* holder)
    {
        return *(ATL.ank**)holder;
    }

    internal static unsafe OnAir.PipelineLoaderState* ReadAnjPipelineState(ATL.anj* holder)
    {
        return *(OnAir.PipelineLoaderState**)holder;
    }

    internal static unsafe int ReturnNotImplemented(Standard.sl* instance, uint* first, uint* second)
    {
        // Returns a fixed negative HRESULT, which COM callers treat as failure; neither output is
        // written, so *first and *second keep their prior values.
        return -2147467263;
    }

    internal static unsafe ATL.ang* ClearAngHandle(ATL.ang* holder)
    {
        *(void**)holder = null;
        return holder;
    }

    internal static unsafe ATL.anj* ClearAnjHandle(ATL.anj* holder)
    {
        *(void**)holder = null;
        return holder;
    }

    internal static unsafe Standard.anl* ReturnSelfAnl(Standard.anl* instance, sbyte* text, int length)
    {
        // Ignores text and length and returns the instance for chaining.
        return instance;
    }

    internal static unsafe void** AsVoidPointerPointer(IEnumShellItems** pp)
    {
        return (void**)pp;
    }

    internal static unsafe int CopyMemorySafeThird(void* destination, ulong destinationSize, void* source, ulong sourceSize)
    {
        return CopyMemoryChecked(destination, destinationSize, source, sourceSize);
    }

    internal static unsafe void RunCleanupFourth()
    {
        qtn();
    }

    internal static unsafe void* PlacementAllocate(ulong size, void* where, an.__clr_placement_new_t tag)
    {
        return where;
    }

    internal static unsafe void ResetCpuUsage(CpuUsage* cpuUsage)
    {
        // Passes null as tpt's second argument.
        tpt(cpuUsage, null);
    }

    internal static unsafe void ReleaseStdAec(std.FileCursor* cursor)
    {
        vmc(cursor);
    }

    internal static unsafe std.anm* AsStdAnm(std.FileCursor* cursor)
    {
        // Pure reinterpretation of the same address; no data is converted.
        return (std.anm*)cursor;
    }

    internal static unsafe std.anm* AsStdAnmFromAnn(std.ann* value)
    {
        return (std.anm*)value;
    }

    internal static unsafe std.anm* PassThroughStdAnm(std.anm* value)
    {
        return value;
    }

    internal static unsafe std.qu* PassThroughStdQu(std.qu* pointer)
    {
        return pointer;
    }

    internal static unsafe ATL.anq* ResetAnq(ATL.anq* instance)
    {
        // Calls thc through the CacheBase view and returns the same pointer so calls can be
        // chained.
        thc((ATL.CacheBase*)instance);
        return instance;
    }

    internal static unsafe long ReturnQuotaSuccess(CQuotaCtrl* control, uint message, ulong wParam, long lParam, int* handled)
    {
        // Returns 1 without writing handled.
        return 1L;
    }

    internal static unsafe void PaintBackgroundColor(WTL.DcHolder* dc, tagRECT* lpRect, uint clr)
    {
        // Delegates to FillSolidBackground, which restores the DC's previous background color
        // afterwards.
        FillSolidBackground(*(HDC__**)dc, lpRect, clr);
    }

    internal static unsafe int* MinimumIntPointer(int* left, int* right)
    {
        int* smaller;
        // Ties pick left: left=3, right=3 returns left; left=5, right=2 returns right. The result
        // points at an input, not at a copy.
        if (*right >= *left)
        {
            smaller = left;
        }
        else
        {
            smaller = right;
        }
        return smaller;
    }

    internal static unsafe ATL.anv* ReadAnuHandle(ATL.anu* holder)
    {
        return *(ATL.anv**)holder;
    }

    internal static unsafe IShellItemImageFactory* ReadAnuImageFactory(ATL.anu* holder)
    {
        // Reads the interface pointer with no reference count change.
        return *(IShellItemImageFactory**)holder;
    }

    internal static unsafe ATL.anw* ReadAiiHandle(ATL.aii* holder)
    {
        return *(ATL.anw**)holder;
    }

    internal static unsafe int GetBitmapInfo(WTL.aju* bitmap, tagBITMAP* pBitMap)
    {
        // 32 is the byte size of BITMAP on 64-bit; GetObjectW returns the bytes written, or 0 when
        // the handle is not a readable object.
        return GetObjectW(*(void**)bitmap, 32, (void*)pBitMap);
    }

    internal static unsafe HBITMAP__* ReleaseBitmapHandle(WTL.aju* bitmap)
    {
        // Detaches the bitmap: the holder's field is nulled, so deleting the returned handle
        // becomes the caller's job.
        HBITMAP__* handle = *(HBITMAP__**)bitmap;
        *(HBITMAP__**)bitmap = null;
        return handle;
    }

    internal static unsafe ATL.ant* ClearAntHandle(ATL.ant* holder)
    {
        *(void**)holder = null;
        return holder;
    }

    internal static unsafe ATL.anu* ClearAnuHandle(ATL.anu* holder)
    {
        *(void**)holder = null;
        return holder;
    }

    internal static unsafe void RunCleanupFifth()
    {
        qtn();
    }

    internal static unsafe Gdiplus.Color* SetColorArgb(Gdiplus.Color* color, uint argb)
    {
        *(uint*)color = argb;
        return color;
    }

    internal static unsafe uint GetColorArgb(Gdiplus.Color* color)
    {
        return *(uint*)color;
    }

    internal static unsafe void DeleteGraphics(Gdiplus.Graphics* graphics)
    {
        // Deletes the native graphics but leaves the field pointing at it, so the wrapper must not
        // be used again afterwards.
        GdipDeleteGraphics(*(Gdiplus.GpGraphics**)graphics);
    }

    internal static unsafe void AssignGraphicsHandle(Gdiplus.Graphics* graphics, Gdiplus.GpGraphics* nativeGraphics)
    {
        *(Gdiplus.GpGraphics**)graphics = nativeGraphics;
    }

    internal static unsafe void* AllocateGdiplusMemory(ulong in_size)
    {
        // Memory from GdipAlloc must be released with GdipFree, as FreeGdiplusMemory and
        // FreeGdiplusMemoryAlt do.
        return GdipAlloc(in_size);
    }

    internal static unsafe void FreeGdiplusMemory(void* in_pVoid)
    {
        GdipFree(in_pVoid);
    }

    internal static unsafe void FreeGdiplusMemoryAlt(void* in_pVoid)
    {
        GdipFree(in_pVoid);
    }

    internal static unsafe ATL.aoa* ResetAoa(ATL.aoa* instance)
    {
        thc((ATL.CacheBase*)instance);
        return instance;
    }

    internal static unsafe void OnStatusViewDraw(OnAir.CStatusView* view, WTL.DeviceContextHandle dc)
    {
    }

    internal static unsafe void ResetBitmapButton(OnAir.CStatusView.CMyBitmapButton* button)
    {
        // Calls vsa through the aou view of the same button.
        vsa((WTL.aou*)button);
    }

    internal static unsafe ATL.aod* ResetAod(ATL.aod* instance)
    {
        thc((ATL.CacheBase*)instance);
        return instance;
    }

    internal static unsafe void ReleaseDispatcher(Standard.aof* dispatcher)
    {
        // Calls tlm through the DispatcherBase view.
        tlm((Standard.DispatcherBase*)dispatcher);
    }

    internal static unsafe ATL.aog* ResetAog(ATL.aog* instance)
    {
        thc((ATL.CacheBase*)instance);
        return instance;
    }

    internal static unsafe void ReleaseStdTz(std.NodePointerHolder* holder)
    {
        // Calls vti through the ty view of the same holder.
        vti((std.ty*)holder);
    }

    internal static unsafe void ClearAijHandle(WTL.aij* holder)
    {
        *(void**)holder = null;
    }

    internal static unsafe void ClearRyHandle(WTL.WindowHandleHolder* holder)
    {
        *(void**)holder = null;
    }

    internal static unsafe void ReleaseStdNh(std.nh* container)
    {
        // vxe receives the same address twice, viewed once as nv and once as of.
        vxe((std.nv*)container, (std.of*)container);
    }

    internal static unsafe void OnStatusViewSourceChanged(OnAir.CStatusView* view, Object* pSource)
    {
    }

    internal static unsafe void OnStatusViewEmpty(OnAir.CStatusView* view)
    {
    }

    internal static unsafe int PreTranslateStatusMessage(OnAir.CStatusView* view, tagMSG* pMsg)
    {
        return 0;
    }

    internal static unsafe void RefreshStatusView(OnAir.CStatusView* view)
    {
        // Calls vqp before vre; HandleStatusViewMessage keeps the same order.
        vqp(view);
        vre(view);
    }

    internal static unsafe long HandleStatusViewMessage(OnAir.CStatusView* view, uint message, ulong wParam, long lParam, int* handled)
    {
        vqp(view);
        // handled is not written, so it keeps whatever value the caller set; the result is always
        // 0.
        vre(view);
        return 0L;
    }

    internal static unsafe void SetIconHandle2(WTL.aij* holder, HICON__* hIcon)
    {
        // ReplaceIcon destroys the icon already held before storing hIcon.
        ReplaceIcon(holder, hIcon);
    }

    internal static unsafe WTL.aij* SetIconHandleReturningSelf(WTL.aij* holder, HICON__* hIcon)
    {
        ReplaceIcon(holder, hIcon);
        // Same replacement as SetIconHandle2, returning the holder for chaining.
        return holder;
    }

    internal static unsafe ATL.aoj* ClearAojHandle(ATL.aoj* holder)
    {
        *(void**)holder = null;
        return holder;
    }

    internal static unsafe ATL.aot* ReadAosHandle(ATL.aos* holder)
    {
        return *(ATL.aot**)holder;
    }

    internal static unsafe ITaskbarList3* ReadTaskbarList3(ATL.aos* holder)
    {
        // Reads the taskbar interface pointer with no reference count change.
        return *(ITaskbarList3**)holder;
    }

    internal static unsafe void ReleaseStdTy(std.ty* holder)
    {
        vti(holder);
    }

    internal static unsafe int AddImageListBitmap(WTL.rx* imageList, HBITMAP__* hBitmap, HBITMAP__* hBitmapMask)
    {
        // ImageList_Add returns the index of the first new image, or -1 on failure.
        return ImageList_Add(*(_IMAGELIST**)imageList, hBitmap, hBitmapMask);
    }

    internal static unsafe HICON__* GetImageListIcon(WTL.rx* imageList, int nIndex, uint uFlags)
    {
        // ImageList_GetIcon creates a new icon handle that the caller must destroy.
        return ImageList_GetIcon(*(_IMAGELIST**)imageList, nIndex, uFlags);
    }

    internal static unsafe HICON__* SetRyIcon(WTL.WindowHandleHolder* holder, HICON__* hIcon)
    {
        // The icon is sent in wParam and the message result is cast back to an icon handle.
        return (HICON__*)SendMessageW(*(HWND__**)holder, 368u, (ulong)hIcon, 0L);
    }

    internal static unsafe int ProcessDispatcherMessage(Standard.aof* dispatcher, HWND__* hWnd, uint uMsg, ulong wParam, long lParam, long* lResult, uint dwMsgMapID)
    {
        // Only message map 0 is handled; any other map ID falls straight through to return 0.
        if (dwMsgMapID == 0u)
        {
            // Message 2 is WM_DESTROY, which runs ucd; message 31316 runs vwb.
            if (uMsg == 2u)
            {
                ucd((Standard.DispatcherBase*)dispatcher);
                *lResult = 0L;
            }
            else if (uMsg == 31316u)
            {
                vwb(dispatcher);
                *lResult = 0L;
            }
        }
        // Returning 0 reports the message as not handled even after a branch ran, so default
        // processing still follows.
        return 0;
    }

    internal static unsafe void ReleaseStdNi(std.ni* container)
    {
        // Same two-view vxe call as ReleaseStdNh.
        vxe((std.nv*)container, (std.of*)container);
    }

    internal static unsafe ATL.aon* ClearAonHandle(ATL.aon* holder)
    {
        *(void**)holder = null;
        return holder;
    }

    internal static unsafe ATL.aom* ClearAomHandle(ATL.aom* holder)
    {
        *(void**)holder = null;
        return holder;
    }

    internal static unsafe ATL.aol* ClearAolHandle(ATL.aol* holder)
    {
        *(void**)holder = null;
        return holder;
    }

    internal static unsafe ATL.aok* ClearAokHandle(ATL.aok* holder)
    {
        *(void**)holder = null;
        return holder;
    }

    internal static unsafe void PaintDqBackgroundColor(WTL.DeviceContextHandle* dc, tagRECT* lpRect, uint clr)
    {
        // Same fill as PaintBackgroundColor, for the DeviceContextHandle wrapper.
        FillSolidBackground(*(HDC__**)dc, lpRect, clr);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsBitmapValid(WTL.aju* bitmap, tagBITMAP* bm)
    {
        // Only a full 32-byte read counts as valid; a handle that is not a bitmap gives 0, so the
        // result is false.
        return GetObjectW(*(void**)bitmap, 32, (void*)bm) == 32;
    }

    internal static unsafe ATL.aov* ResetAov(ATL.aov* instance)
    {
        // Calls waz through the apa view and returns the same instance.
        waz((ATL.apa*)instance);
        return instance;
    }

    internal static unsafe ATL.aos* ClearAosHandle(ATL.aos* holder)
    {
        *(void**)holder = null;
        return holder;
    }

    internal static unsafe long ReturnZeroMessage(WTL.aou* button, uint message, ulong wParam, long lParam, int* handled)
    {
        // Returns 0 and leaves handled untouched.
        return 0L;
    }

    internal static unsafe long ReturnOneMessage(WTL.aou* button, uint message, ulong wParam, long lParam, int* handled)
    {
        // Returns 1 and leaves handled untouched.
        return 1L;
    }

    internal static unsafe long HandleAouMessage(WTL.aou* button, uint message, ulong wParam, long lParam, int* bHandled)
    {
        // After vvy, bHandled is cleared so other handlers still see the message, while the result
        // is 1.
        vvy(button);
        *bHandled = 0;
        return 1L;
    }

    /// <summary>
    /// Returns null, so callers must treat the result as no string; the GetNullCharPointer variants
    /// are identical.
    /// </summary>
    internal static unsafe char* GetNullCharPointer2()
    {
        return null;
    }

    internal static unsafe long HandleDispatcherMessage(Standard.aof* dispatcher, uint message, ulong wParam, long lParam, int* bHandled)
    {
        // Runs the same vwb call as message 31316 in ProcessDispatcherMessage, then leaves the
        // message unhandled.
        vwb(dispatcher);
        *bHandled = 0;
        return 0L;
    }

    internal static unsafe long HandleDispatcherCloseMessage(Standard.aof* dispatcher, uint message, ulong wParam, long lParam, int* bHandled)
    {
        // Runs the same ucd call as the WM_DESTROY branch, then leaves the message unhandled.
        ucd((Standard.DispatcherBase*)dispatcher);
        *bHandled = 0;
        return 0L;
    }

    internal static unsafe long HandleAowCommandOne(WTL.aow* page, ushort notifyCode, ushort id, HWND__* control, int* handled)
    {
        // Each HandleAowCommand method forwards the page to one vw routine, ignores notify code,
        // id, control and handled, and returns 0.
        vwi(page);
        return 0L;
    }

    internal static unsafe long HandleAowCommandTwo(WTL.aow* page, ushort notifyCode, ushort id, HWND__* control, int* handled)
    {
        vwj(page);
        return 0L;
    }

    internal static unsafe long HandleAowCommandThree(WTL.aow* page, ushort notifyCode, ushort id, HWND__* control, int* handled)
    {
        vwl(page);
        return 0L;
    }

    internal static unsafe long HandleAowCommandFour(WTL.aow* page, ushort notifyCode, ushort id, HWND__* control, int* handled)
    {
        vwk(page);
        return 0L;
    }

    internal static unsafe long HandleAowCommandFive(WTL.aow* page, ushort notifyCode, ushort id, HWND__* control, int* handled)
    {
        vwn(page);
        return 0L;
    }

    internal static unsafe long HandleAowCommandSix(WTL.aow* page, ushort notifyCode, ushort id, HWND__* control, int* handled)
    {
        vwm(page);
        return 0L;
    }

    internal static unsafe long HandleAowCommandSeven(WTL.aow* page, ushort notifyCode, ushort id, HWND__* control, int* handled)
    {
        vwo(page);
        return 0L;
    }

    internal static unsafe long HandleAowCommandEight(WTL.aow* page, ushort notifyCode, ushort id, HWND__* control, int* handled)
    {
        vwp(page);
        return 0L;
    }

    internal static unsafe long HandleAowCommandNine(WTL.aow* page, ushort notifyCode, ushort id, HWND__* control, int* handled)
    {
        vwr(page);
        return 0L;
    }

    internal static unsafe long HandleAowCommandTen(WTL.aow* page, ushort notifyCode, ushort id, HWND__* control, int* handled)
    {
        vwq(page);
        return 0L;
    }

    internal static unsafe long HandleAowCommandEleven(WTL.aow* page, ushort notifyCode, ushort id, HWND__* control, int* handled)
    {
        vwt(page);
        return 0L;
    }

    internal static unsafe long HandleAowCommandTwelve(WTL.aow* page, ushort notifyCode, ushort id, HWND__* control, int* handled)
    {
        vws(page);
        return 0L;
    }

    internal static unsafe long HandleAowMessage(WTL.aow* page, uint message, ulong wParam, long lParam, int* handled)
    {
        // Calls vwe; handled is not written and the result is always 0.
        vwe(page);
        return 0L;
    }

    internal static unsafe char* GetNullCharPointerSecond()
    {
        return null;
    }

    internal static unsafe char* GetNullCharPointerThird()
    {
        return null;
    }

    internal static unsafe ATL.no* ClearNoHandle(ATL.no* holder)
    {
        *(void**)holder = null;
        return holder;
    }

    internal static unsafe ATL.np* ClearNpHandle(ATL.np* holder)
    {
        *(void**)holder = null;
        return holder;
    }

    internal static unsafe ATL.nr* ClearNrHandle(ATL.nr* holder)
    {
        *(void**)holder = null;
        return holder;
    }

    internal static unsafe ATL.ns* ClearNsHandle(ATL.ns* holder)
    {
        *(void**)holder = null;
        return holder;
    }

    internal static unsafe char* GetNullCharPointerFourth()
    {
        return null;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasStdRaValue(std.PointerCell* cell)
    {
        // True when the cell's first pointer-sized field is non-null.
        return *(void**)cell != null;
    }

    internal static uint PassThroughExStyle(uint dwExStyle)
    {
        return dwExStyle;
    }

    internal static uint DefaultStyleIfZero(uint dwStyle)
    {
        // Zero is replaced by a fixed default style; any nonzero value passes through as given, so
        // 0 yields 1442840576 while 0x10000000 stays 0x10000000.
        return dwStyle != 0u ? dwStyle : 1442840576u;
    }

    internal static unsafe _IMAGELIST* ReadImageListHandle(WTL.ImageListHolder* imageList)
    {
        // Reads the image list handle without taking ownership.
        return *(_IMAGELIST**)imageList;
    }

    internal static unsafe WTL.ImageListHolder* AssignImageListHandle(WTL.ImageListHolder* imageList, _IMAGELIST* hImageList)
    {
        *(_IMAGELIST**)imageList = hImageList;
        return imageList;
    }

    internal static int ClampValueByDivision(int nVal, int nMax, int nDiv)
    {
        // Zero is derived from nMax / nDiv with a floor of 1: nMax=10, nDiv=4 gives 2; nMax=3,
        // nDiv=4 gives 0, raised to 1.
        if (nVal == 0)
        {
            nVal = nMax / nDiv;
            // nDiv must be nonzero when nVal is 0, because integer division by zero throws
            // DivideByZeroException.
            if (nVal < 1)
            {
                nVal = 1;
            }
        }
        else if (nVal > nMax)
        {
            // Nonzero values above nMax are capped (15 with nMax 10 gives 10); negative values are
            // returned unchanged.
            nVal = nMax;
        }
        return nVal;
    }

    internal static unsafe void AssignStdNiFromOf(std.ni* container)
    {
        *(void**)container = vxg((std.of*)container);
    }

    internal static unsafe int SetDqViewportOrigin(WTL.DeviceContextHandle* dc, int x, int y, tagPOINT* lpPoint)
    {
        // When lpPoint is non-null it receives the previous viewport origin.
        return SetViewportOrgEx(*(HDC__**)dc, x, y, lpPoint);
    }

    internal static unsafe void SetImageListHandle2(WTL.ImageListHolder* imageList, _IMAGELIST* hImageList)
    {
        *(_IMAGELIST**)imageList = hImageList;
    }

    internal static unsafe ATL.StringBase* InitializeStringManager(ATL.StringBase* text, ATL.IAtlStringMgr* pStringMgr)
    {
        // qsi attaches pStringMgr to the string's buffer handle; the same pointer is returned for
        // chaining.
        qsi((ATL.StringBufferHandle*)text, pStringMgr);
        return text;
    }

    internal static unsafe Dispatch.apb* PassThroughDapb(Dispatch.apb* value)
    {
        return value;
    }

    internal static unsafe OnAir.CStatusView** PassThroughStatusViewPointer(OnAir.CStatusView** value)
    {
        return value;
    }

    internal static unsafe Dispatch.apc* PassThroughDapc(Dispatch.apc* value)
    {
        return value;
    }

    internal static unsafe std.aoh* PassThroughAoh(std.aoh* value)
    {
        return value;
    }

    internal static unsafe std.aoi* PassThroughAoi(std.aoi* value)
    {
        return value;
    }

    internal static unsafe void DeallocateStdNode(std.of* allocator, std.nu* node)
    {
        // The allocator argument is unused; the 136-byte node is freed directly.
        @delete((void*)node, 136ul);
    }

    internal static unsafe std.oq* PassThroughOq(std.oq* value)
    {
        return value;
    }

    internal static unsafe void AssignStdNodePointer(std.nu** target, std.nu** source)
    {
        *target = *source;
    }

    internal static unsafe void DestroyStdApd(std.apd* instance, [MarshalAs(UnmanagedType.U1)] bool deallocate)
    {
        // The 40-byte storage is freed only when deallocate is true; no other teardown runs.
        if (deallocate)
        {
            @delete((void*)instance, 40ul);
        }
    }

    internal static unsafe void DestroyStdApe(std.ape* instance, [MarshalAs(UnmanagedType.U1)] bool deallocate)
    {
        if (deallocate)
        {
            @delete((void*)instance, 40ul);
        }
    }

    internal static unsafe std.of* PassThroughOf(std.of* value)
    {
        return value;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsStdAohValid(std.aoh* value)
    {
        // Always true; the value is not inspected.
        return true;
    }

    internal static unsafe std.aoh* PassThroughAohSecond(std.aoh* value)
    {
        return value;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsStdAoiValid(std.aoi* value)
    {
        return true;
    }

    internal static unsafe std.aoi* PassThroughAoiSecond(std.aoi* value)
    {
        return value;
    }

    internal static unsafe std.nu* ExchangeStdNodePointer(std.nu** value, std.nu** newValue)
    {
        // Returns the old pointer and leaves *newValue as it was, so both slots then hold the same
        // node.
        std.nu* previous = *value;
        *value = *newValue;
        return previous;
    }

    internal static unsafe std.aoi* PassThroughAoiThird(std.aoi* value)
    {
        return value;
    }

    internal static unsafe void InvokeStdAoiFunction(std.aoi* function, Object** source, std.ElementValue* element)
    {
        // Forwards to vzj; InvokeStdAoiObject makes the same call.
        vzj(function, source, element);
    }

    internal static unsafe std.aoh* PassThroughAohThird(std.aoh* value)
    {
        return value;
    }

    internal static unsafe void InvokeStdAohFunction(std.aoh* function, Object** source)
    {
        // Forwards to vzi; InvokeStdAohObject makes the same call.
        vzi(function, source);
    }

    internal static unsafe std.ux* PassThroughUx(std.ux* value)
    {
        return value;
    }

    internal static unsafe void InvokeStdAoiObject(std.aoi* function, Object** source, std.ElementValue* element)
    {
        vzj(function, source, element);
    }

    internal static unsafe std.aoi* PassThroughAoiFourth(std.aoi* value)
    {
        return value;
    }

    internal static unsafe void InvokeStdAohObject(std.aoh* function, Object** source)
    {
        vzi(function, source);
    }

    internal static unsafe std.aoh* PassThroughAohFourth(std.aoh* value)
    {
        return value;
    }

    internal static unsafe std.apf* AssignStatusViewPointer(std.apf* holder, OnAir.CStatusView** view)
    {
        *(OnAir.CStatusView**)holder = *view;
        return holder;
    }

    internal static unsafe Dispatch.apc* CastToDapc(std.aoq* value)
    {
        return (Dispatch.apc*)value;
    }

    internal static unsafe Dispatch.apb* CastToDapb(std.aoo* value)
    {
        return (Dispatch.apb*)value;
    }

    internal static unsafe OnAir.CStatusView** PassThroughStatusViewTid(OnAir.CStatusView** view, std.ObjectCell* cell)
    {
        // Ignores cell and returns view unchanged.
        return view;
    }

    internal static unsafe std.TupleArgA* CastToWf(std.aop* tuple)
    {
        return (std.TupleArgA*)tuple;
    }

    internal static unsafe std.apg* PassThroughApg(std.apg* value)
    {
        return value;
    }

    internal static unsafe OnAir.CStatusView** PassThroughStatusViewUt(OnAir.CStatusView** view, std.apg* tuple)
    {
        return view;
    }

    internal static unsafe std.TupleArgB* CastToWg(std.aor* tuple)
    {
        return (std.TupleArgB*)tuple;
    }

    internal static unsafe std.ElementValue* ReadApgHandle(std.TupleArgB* argument, std.apg* tuple)
    {
        // Ignores argument and reads the element pointer from the tuple's first field.
        return *(std.ElementValue**)tuple;
    }

    internal static unsafe OnAir.CStatusView** PassThroughStatusViewTidSecond(OnAir.CStatusView** view, std.ObjectCell* cell)
    {
        return view;
    }

    internal static unsafe OnAir.CStatusView** PassThroughStatusViewTidThird(OnAir.CStatusView** view, std.apg* tuple)
    {
        return view;
    }

    internal static unsafe std.ElementValue* ReadApgHandleSecond(std.TupleArgB* argument, std.apg* tuple)
    {
        return *(std.ElementValue**)tuple;
    }

    internal static unsafe std.ElementValue* ReadApgTuple(std.apg* tuple)
    {
        return *(std.ElementValue**)tuple;
    }

    internal static unsafe int ScrollWindowArea(ATL.CWindow* window, int dx, int dy, uint uFlags, tagRECT* lpRectScroll, tagRECT* lpRectClip, HRGN__* hRgnUpdate, tagRECT* lpRectUpdate)
    {
        // uFlags moves to the last position, where ScrollWindowEx expects it.
        return ScrollWindowEx(*(HWND__**)window, dx, dy, lpRectScroll, lpRectClip, hRgnUpdate, lpRectUpdate, uFlags);
    }

    internal static unsafe int SetScrollPosition(ATL.CWindow* window, int nBar, int nPos, int bRedraw)
    {
        // SetScrollPos returns the previous position.
        return SetScrollPos(*(HWND__**)window, nBar, nPos, bRedraw);
    }

    internal static unsafe int GetScrollInformation(ATL.CWindow* window, int nBar, tagSCROLLINFO* lpScrollInfo)
    {
        // GetScrollInfo reads only the fields named in lpScrollInfo's mask, so cbSize and fMask
        // must be set first.
        return GetScrollInfo(*(HWND__**)window, nBar, lpScrollInfo);
    }

    internal static unsafe int SetAcuViewportOrigin(WTL.DcHolder* dc, int x, int y, tagPOINT* lpPoint)
    {
        return SetViewportOrgEx(*(HDC__**)dc, x, y, lpPoint);
    }

    internal static unsafe uint GetWindowStyleEx(ATL.CWindow* window)
    {
        // -20 selects the extended window style; the cast to uint keeps all bits.
        return (uint)GetWindowLongW(*(HWND__**)window, -20);
    }

    internal static unsafe HMENU__* GetWindowMenu(ATL.CWindow* window)
    {
        return GetMenu(*(HWND__**)window);
    }

    internal static unsafe int GetImageListIconSize(WTL.ImageListHolder* imageList, int* cx, int* cy)
    {
        return ImageList_GetIconSize(*(_IMAGELIST**)imageList, cx, cy);
    }

    internal static unsafe int ConvertToScreenPoint(ATL.CWindow* window, tagPOINT* lpPoint)
    {
        // Converts lpPoint in place from client to screen coordinates.
        return ClientToScreen(*(HWND__**)window, lpPoint);
    }

    internal static unsafe void RunCleanupSixth()
    {
        qtn();
    }

    internal static unsafe int CopyMemorySafeFourth(void* destination, ulong destinationSize, void* source, ulong sourceSize)
    {
        return CopyMemoryChecked(destination, destinationSize, source, sourceSize);
    }

    internal static uint PassThroughExStyleSecond(uint dwExStyle)
    {
        return dwExStyle;
    }

    internal static uint DefaultStyleIfZeroSecond(uint dwStyle)
    {
        // Same rule as DefaultStyleIfZero.
        return dwStyle != 0u ? dwStyle : 1442840576u;
    }

    internal static unsafe char* GetNullCharPointerFifth()
    {
        return null;
    }

    internal static unsafe int SetScrollInformation(ATL.CWindow* window, int nBar, tagSCROLLINFO* lpScrollInfo, int bRedraw)
    {
        // SetScrollInfo returns the new scroll position.
        return SetScrollInfo(*(HWND__**)window, nBar, lpScrollInfo, bRedraw);
    }

    internal static unsafe int DrawWindowEdge(WTL.DeviceContextHandle* dc, tagRECT* lpRect, uint nEdge, uint nFlags)
    {
        return DrawEdge(*(HDC__**)dc, lpRect, nEdge, nFlags);
    }

    internal static unsafe HDC__* GetDqDeviceContext(WTL.DeviceContextHandle* dc)
    {
        return *(HDC__**)dc;
    }

    internal static unsafe int DrawImageListItem(WTL.ImageListHolder* imageList, HDC__* hDC, int nImage, int x, int y, uint nStyle)
    {
        // The arguments are reordered so hDC follows nImage, as ImageList_Draw expects.
        return ImageList_Draw(*(_IMAGELIST**)imageList, nImage, hDC, x, y, nStyle);
    }

    internal static unsafe int GetSpanIntValue(CComSpan* span)
    {
        // Reads the first 8 bytes as a double and truncates toward zero: 2.9 gives 2 and -2.9
        // gives -2.
        return (int)(*(double*)span);
    }

    internal static unsafe int KillWindowTimer(ATL.CWindow* window, ulong nIDEvent)
    {
        return KillTimer(*(HWND__**)window, nIDEvent);
    }

    internal static unsafe int DeleteBrushHandle(WTL.apw* brush)
    {
        // Unlike ReleaseBrushHandle, DeleteObject is called even on a null field, which returns 0.
        int result = DeleteObject(*(void**)brush);
        // The field is cleared only on success, so after a failed delete the holder still refers
        // to the brush.
        if (result != 0)
        {
            *(void**)brush = null;
        }
        return result;
    }

    internal static unsafe void ReleaseBrushHandle(WTL.apw* brush)
    {
        void* handle = *(void**)brush;
        // The null check short-circuits, so an empty holder makes no GDI call.
        if (handle != null && DeleteObject(handle) != 0)
        {
            *(void**)brush = null;
        }
    }

    internal static unsafe WTL.apw* AssignBrushHandle(WTL.apw* brush, HBRUSH__* hBrush)
    {
        *(HBRUSH__**)brush = hBrush;
        return brush;
    }

    internal static unsafe void OnApaWindowAssigned(ATL.apa* window, HWND__* hWnd)
    {
    }

    internal static unsafe HDC__* GetAcuDeviceContext(WTL.DcHolder* dc)
    {
        return *(HDC__**)dc;
    }

    internal static unsafe void* PlacementAllocate(ulong size, void* where, o.__clr_placement_new_t tag)
    {
        return where;
    }

    private static unsafe int CopyMemoryChecked(void* destination, ulong destinationSize, void* source, ulong sourceSize)
    {
        // The zero-size check comes first, so a zero-length copy succeeds even with null pointers.
        if (sourceSize == 0ul)
        {
            return 0;
        }
        // EINVAL (22) is stored in errno, the CRT invalid-parameter handler runs, and the same
        // code is returned.
        if (destination == null || source == null)
        {
            *_errno() = 22;
            _invalid_parameter_noinfo();
            return 22;
        }
        // A destination smaller than the source is rejected with ERANGE (34): destinationSize 8
        // and sourceSize 16 copy nothing.
        if (destinationSize < sourceSize)
        {
            *_errno() = 34;
            _invalid_parameter_noinfo();
            return 34;
        }
        // memmove copies correctly even when the ranges overlap.
        memmove(destination, source, sourceSize);
        return 0;
    }

    private static unsafe void FreeShellStringBuffer(ShellString* shellString)
    {
        // The buffer is released with CoTaskMemFree, so it must come from the COM task allocator;
        // nulling the field makes later calls no-ops.
        void* buffer = *(void**)shellString;
        if (buffer != null)
        {
            CoTaskMemFree(buffer);
            *(void**)shellString = null;
        }
    }

    private static unsafe void FillSolidBackground(HDC__* hdc, tagRECT* lpRect, uint clr)
    {
        // SetBkColor returns the previous color, or CLR_INVALID (uint.MaxValue) on failure, in
        // which case nothing is drawn.
        uint previous = SetBkColor(hdc, clr);
        if (previous != uint.MaxValue)
        {
            // ExtTextOutW with ETO_OPAQUE (2) and no text fills lpRect with the background color;
            // restoring the previous color leaves the DC as it was.
            ExtTextOutW(hdc, 0, 0, 2u, lpRect, null, 0u, null);
            SetBkColor(hdc, previous);
        }
    }

    private static unsafe void ReplaceIcon(WTL.aij* holder, HICON__* hIcon)
    {
        // The holder owns its icon: the old one is destroyed before the new handle is stored, and
        // storing null just clears it.
        HICON__* current = *(HICON__**)holder;
        if (current != null)
        {
            DestroyIcon(current);
        }
        *(HICON__**)holder = hIcon;
    }
}
