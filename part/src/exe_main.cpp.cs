/*
 * Thin static wrappers over Win32 menu, toolbar, window, GDI, COM string and CRT calls, plus
 * raw-pointer helpers for the program's containers. Each wrapper treats its struct argument as
 * holding the real handle or pointer in its first 8 bytes, reads it out, and forwards it to the
 * API. Command-bar message handlers share one signature and report whether they consumed a message
 * by writing bHandled. Slot setters index 8-byte element arrays with no bounds check. Container
 * helpers step through storage with fixed 8- or 16-byte strides, and pass match and media-group
 * equality, assignment, copy and destruction to shared routines.
 */
using ATL;
using std;
using WTL;

internal partial class Module1
{
    /// <summary>
    /// Writing 0 into bHandled tells the ATL message map that the message was not consumed, so
    /// routing continues to later handlers; the 0 return value is then not used as the message
    /// result.
    /// </summary>
    internal static unsafe long MessageNotHandled(CommandBarBase* bar, uint uMsg, ulong wParam, long lParam, 
        int* bHandled)
    {
        *bHandled=0;
        return 0L;
    }

    /// <summary>
    /// Same effect as MessageNotHandled: bHandled is cleared and 0 returned, so the message is
    /// passed on.
    /// </summary>
    internal static unsafe long IgnoreMessage(CommandBarBase* bar, uint uMsg, ulong wParam, long lParam, 
        int* bHandled)
    {
        *bHandled=0;
        return 0L;
    }

    /// <summary>
    /// Same effect as MessageNotHandled. It is registered for command messages but ignores every
    /// argument.
    /// </summary>
    internal static unsafe long IgnoreCommand(CommandBarBase* bar, uint uMsg, ulong wParam, long lParam, 
        int* bHandled)
    {
        *bHandled=0;
        return 0L;
    }

    /// <summary>
    /// bPress is cut to its low 16 bits before it is sent as lParam. For example, 0x10001 arrives
    /// as 1, so any nonzero flag whose low word is zero (such as 0x10000) is sent as 0.
    /// </summary>
    internal static unsafe int PressToolbarButton(ToolbarWindow* toolbar, int nID, int bPress)
    {
        return (int)SendMessageW((HWND__*)*(long*)toolbar,1027U,(ulong)nID,(uint)
            ((ushort)bPress));
    }

    /// <summary>
    /// The menu handle comes from the first 8 bytes of the wrapper. nPos is a zero-based position,
    /// not a command id.
    /// </summary>
    internal static unsafe uint GetMenuItemId(MenuWrapper* menu, int nPos)
    {
        return GetMenuItemID((HMENU__*)*(long*)menu,nPos);
    }

    /// <summary>
    /// Compares only the first character at each pointer, not whole strings, so "ab" and "ax" count
    /// as equal.
    /// </summary>
    internal static unsafe bool AreEqualChars(ushort* t1, ushort* t2)
    {
        return (byte)((*t1==*t2)?1:0)!=0;
    }

    /// <summary>
    /// Placement-style allocation: size is ignored and the caller's storage address is returned, so
    /// p must already point to room for one handle.
    /// </summary>
    internal static unsafe void* MenuHandleToPointer(ulong size, HMENU__** p)
    {
        return p;
    }

    /// <summary>
    /// Has no body. SetMenuHandleAt calls it only when the slot write throws.
    /// </summary>
    internal static unsafe void ReleaseMenuHandleSlot(void* place, HMENU__** handle)
    {
    }

    /// <summary>
    /// Copies the 8-byte handle value into the wrapper. Any handle already there is overwritten
    /// without being destroyed.
    /// </summary>
    internal static unsafe bax.Wrapper* AssignMenuHandle(bax.Wrapper* wrapper, HMENU__** value)
    {
        *(long*)wrapper=*(long*)value;
        return wrapper;
    }

    /// <summary>
    /// Writes handle *t into element nIndex of the array whose base pointer is the first field of
    /// array. There is no bounds check, so nIndex must be within the allocated length.
    /// </summary>
    internal static unsafe void SetMenuHandleAt(bax* array, int nIndex, HMENU__** t)
    {
        // Elements are 8 bytes wide. For example, base 0x1000 and nIndex 3 give slot 0x1018.
        var slot=(bax.Wrapper*)(nIndex*8L+*(long*)array);
        // The flag starts false and becomes true only after the write finishes, so the finally
        // block runs the release hook only if the write throws.
        var isThrown=false;
        try
        {
            if(slot!=null)
                {
                *(long*)slot=*(long*)t;
                }
            // Reached only when the write above did not throw. This turns off the cleanup in the
            // finally block.
            isThrown=true;
        }
        finally
        {
            if(!isThrown)
                {
                ReleaseMenuHandleSlot((void*)slot,(HMENU__**)(*(long*)array+nIndex*8L));
                }
        }
    }

    /// <summary>
    /// Passes all arguments to aaau unchanged and returns its result. aaau decides what to write
    /// into bHandled.
    /// </summary>
    internal static unsafe long ForwardWindowMessage(CommandBarBase* bar, uint uMsg, ulong wParam, long lParam, 
        int* bHandled)
    {
        return aaau(bar,uMsg,wParam,lParam,bHandled);
    }

    /// <summary>
    /// Returns the Win32 visibility flag for the wrapped window as a nonzero or zero int.
    /// </summary>
    internal static unsafe int IsVisible(CWindow* window)
    {
        return IsWindowVisible((HWND__*)*(long*)window);
    }

    /// <summary>
    /// Zero-extends the 32-bit value, so 0xFFFFFFFF becomes 0x00000000FFFFFFFF, not an all-ones
    /// pointer.
    /// </summary>
    internal static unsafe void* ULongToPtr(uint ul)
    {
        return (void*)(ulong)ul;
    }

    /// <summary>
    /// The character is widened to uint for wParam. nID is passed as lParam so the toolbar can
    /// write the matching command id through it. The return value tells whether a match was found.
    /// </summary>
    internal static unsafe int MapAcceleratorToCommand(ToolbarWindow* toolbar, char chAccel, int* nID)
    {
        return (int)SendMessageW((HWND__*)*(long*)toolbar,1114U,(uint)
            chAccel,(long)nID);
    }

    /// <summary>
    /// Passes every argument to aabe and returns its result unchanged.
    /// </summary>
    internal static unsafe long ForwardMessageToHandler(CommandBarBase* bar, uint uMsg, ulong wParam, long lParam, 
        int* bHandled)
    {
        return aabe(bar,uMsg,wParam,lParam,bHandled);
    }

    /// <summary>
    /// Window-handle counterpart of MenuHandleToPointer: size is ignored and p is returned.
    /// </summary>
    internal static unsafe void* WindowHandleToPointer(ulong size, HWND__** p)
    {
        return p;
    }

    /// <summary>
    /// Has no body. SetWindowHandleAt calls it only on the exception path.
    /// </summary>
    internal static unsafe void ReleaseWindowHandleSlot(void* place, HWND__** handle)
    {
    }

    /// <summary>
    /// Copies the 8-byte window handle into the wrapper, replacing any previous value.
    /// </summary>
    internal static unsafe bas.Wrapper* AssignWindowHandle(bas.Wrapper* wrapper, HWND__** value)
    {
        *(long*)wrapper=*(long*)value;
        return wrapper;
    }

    /// <summary>
    /// Same stride, null test and exception-only release as SetMenuHandleAt, applied to an array of
    /// window handles. nIndex is not bounds-checked.
    /// </summary>
    internal static unsafe void SetWindowHandleAt(bas* array, int nIndex, HWND__** t)
    {
        var slot=(bas.Wrapper*)(nIndex*8L+*(long*)array);
        var isThrown=false;
        try
        {
            if(slot!=null)
                {
                *(long*)slot=*(long*)t;
                }
            isThrown=true;
        }
        finally
        {
            if(!isThrown)
                {
                ReleaseWindowHandleSlot((void*)slot,(HWND__**)(*(long*)array+nIndex*8L));
                }
        }
    }

    /// <summary>
    /// Climbs GetParent links from the wrapped window until one returns null, and stores the last
    /// non-null handle in root. A window with no parent becomes its own root.
    /// </summary>
    internal static unsafe CWindow* GetRootWindow(CWindow* window, CWindow* root)
    {
        var current=(HWND__*)*(long*)window;
        var parent=GetParent(current);
        // The first GetParent call is made before the loop, so a window with no parent skips the
        // loop and current stays the starting handle.
        if(parent!=null)
            {
            do
                {
                current=parent;
                parent=GetParent(parent);
                }
            while(parent!=null);
            }
        *(long*)root=(long)current;
        return root;
    }

    /// <summary>
    /// Replaces the stored menu handle outright. The old menu is not destroyed, so the caller must
    /// release it first if it is owned.
    /// </summary>
    internal static unsafe void SetMenuHandle(MenuWrapper* menu, HMENU__* hMenuNew)
    {
        *(long*)menu=(long)hMenuNew;
    }

    /// <summary>
    /// Same store as SetMenuHandle but returns the wrapper, so it can be used in an expression.
    /// </summary>
    internal static unsafe MenuWrapper* WithMenuHandle(MenuWrapper* menu, HMENU__* hMenu)
    {
        *(long*)menu=(long)hMenu;
        return menu;
    }

    /// <summary>
    /// Forwards to ModifyMenuW. nFlags decides whether nPosition is read as a command id or as a
    /// position.
    /// </summary>
    internal static unsafe int ModifyMenuItem(MenuWrapper* menu, uint nPosition, uint nFlags, ulong nIDNewItem, 
        char* lpszNewItem)
    {
        return ModifyMenuW((HMENU__*)*(long*)menu,nPosition,nFlags,nIDNewItem,lpszNewItem);
    }

    /// <summary>
    /// Returns 504 when the system reports version 6.0 or later, otherwise 500. On a 5.1 system the
    /// result is 500.
    /// </summary>
    internal static uint GetVersionDependentSize()
    {
        var size=504U;
        uint selected;
        if(IsWindowsVersionOrGreater(6,0,0))
            {
            selected=size;
            }
        else
            {
            selected=500U;
            }
        size=selected;
        return size;
    }

    /// <summary>
    /// True for version 5.1 and every later version.
    /// </summary>
    internal static bool IsWindowsXPOrGreater()
    {
        return IsWindowsVersionOrGreater(5,1,0);
    }

    /// <summary>
    /// Returns true only when aafe(), IsThemeActive and IsAppThemed all succeed.
    /// </summary>
    internal static bool IsThemeEnabled()
    {
        int enabled;
        // Evaluation short-circuits: when aafe() is false, neither theme API is called.
        if(aafe()&&
            IsThemeActive()!=0&&IsAppThemed()!=0)
            {
            enabled=1;
            }
        else
            {
            enabled=0;
            }
        return enabled!=0;
    }

    /// <summary>
    /// For wParam 42, 4107 or 4131 it calls aace(bar). bHandled is left untouched and 0 is always
    /// returned.
    /// </summary>
    internal static unsafe long OnMenuCommandMessage(CommandBarBase* bar, uint uMsg, ulong wParam, long lParam, 
        int* bHandled)
    {
        // Any other wParam does nothing.
        if(wParam==42UL||
            wParam==4107UL||
            wParam==4131UL)
            {
            aace(bar);
            }
        return 0L;
    }

    /// <summary>
    /// Calls aace on the same three wParam values as OnMenuCommandMessage. It differs in always
    /// clearing bHandled and returning 1, so the message still travels on to later handlers.
    /// </summary>
    internal static unsafe long OnMenuCommandFilter(CommandBarBase* bar, uint uMsg, ulong wParam, long lParam, 
        int* bHandled)
    {
        if(wParam==42UL||
            wParam==4107UL||
            wParam==4131UL)
            {
            aace(bar);
            }
        *bHandled=0;
        return 1L;
    }

    /// <summary>
    /// Draws a one-pixel border around lpRect with hBrush on the wrapped device context. The
    /// interior is not filled.
    /// </summary>
    internal static unsafe int DrawFrameRect(DeviceContextHandle* dc, tagRECT* lpRect, HBRUSH__* hBrush)
    {
        return FrameRect((HDC__*)*(long*)dc,lpRect,hBrush);
    }

    internal static unsafe HBITMAP__* SelectBitmap(DeviceContextHandle* dc, HBITMAP__* hBitmap)
    {
        return (HBITMAP__*)SelectObject((HDC__*)*(long*)dc,hBitmap);
    }

    /// <summary>
    /// Deletes the wrapped device context and clears the wrapper only if DeleteDC succeeds.
    /// </summary>
    internal static unsafe int DeleteDeviceContext(DeviceContextHandle* dc)
    {
        var handle=*(long*)dc;
        // An empty wrapper returns 0 without calling DeleteDC, so calling this twice is harmless.
        if(handle==0)
            {
            return 0;
            }
        var result=DeleteDC((HDC__*)handle);
        // On failure the handle stays in the wrapper, so the caller can try again or inspect it.
        if(result!=0)
            {
            *(long*)dc=0L;
            }
        return result;
    }

    /// <summary>
    /// Asks GetObjectW for 32 bytes into pBitMap. The return value is the number of bytes written,
    /// and 0 means failure.
    /// </summary>
    internal static unsafe int GetBitmapInfo(aih* bitmap, tagBITMAP* pBitMap)
    {
        return GetObjectW((void*)*(long*)bitmap,32,pBitMap);
    }

    /// <summary>
    /// Stores the new bitmap handle in the wrapper even when creation fails and returns null. Any
    /// handle held before is overwritten without being deleted.
    /// </summary>
    internal static unsafe HBITMAP__* CreateBitmapForDc(aih* bitmap, HDC__* hDC, int nWidth, int nHeight)
    {
        var created=CreateCompatibleBitmap(hDC,nWidth,nHeight);
        *(long*)bitmap=(long)created;
        return created;
    }

    internal static unsafe int SetBrushOrigin(DeviceContextHandle* dc, int x, int y, tagPOINT* lpPoint)
    {
        return SetBrushOrgEx((HDC__*)*(long*)dc,x,y,lpPoint);
    }

    /// <summary>
    /// Same store-and-return pattern as CreateBitmapForDc, using CreateBitmap with explicit planes,
    /// bit depth and an optional bits buffer.
    /// </summary>
    internal static unsafe HBITMAP__* CreateBitmapHandle(aju* bitmap, int nWidth, int nHeight, uint nPlanes, uint nBitsPerPixel, 
        void* lpBits)
    {
        var created=CreateBitmap(nWidth,nHeight,nPlanes,nBitsPerPixel,lpBits);
        *(long*)bitmap=(long)created;
        return created;
    }

    /// <summary>
    /// Returns what SetBkColor returns, which is the previous background colour.
    /// </summary>
    internal static unsafe uint SetBackgroundColor(DcHolder* dc, uint crColor)
    {
        return SetBkColor((HDC__*)*(long*)dc,crColor);
    }

    /// <summary>
    /// Returns the previous text colour from SetTextColor.
    /// </summary>
    internal static unsafe uint SetTextColorValue(DcHolder* dc, uint crColor)
    {
        return SetTextColor((HDC__*)*(long*)dc,crColor);
    }

    internal static unsafe int DrawControlFrame(DcHolder* dc, tagRECT* lpRect, uint nType, uint nState)
    {
        return DrawFrameControl((HDC__*)*(long*)dc,lpRect,nType,nState);
    }

    /// <summary>
    /// Win32 accepts a system colour index plus one in place of a brush handle. For example, index
    /// 5 is passed as brush value 6.
    /// </summary>
    internal static unsafe int FillRectWithColorIndex(DcHolder* dc, tagRECT* lpRect, int nColorIndex)
    {
        return FillRect((HDC__*)*(long*)dc,lpRect,(HBRUSH__*)
            (long)(nColorIndex+1));
    }

    /// <summary>
    /// Copies a block from hSrcDC into the wrapped context using the raster operation dwRop. Source
    /// and destination sizes are the same.
    /// </summary>
    internal static unsafe int CopyBits(DcHolder* dc, int x, int y, int nWidth, int nHeight, 
        HDC__* hSrcDC, int xSrc, int ySrc, uint dwRop)
    {
        return BitBlt((HDC__*)*(long*)dc,x,y,nWidth,nHeight,hSrcDC,xSrc,ySrc,dwRop);
    }

    /// <summary>
    /// Passes all arguments to aadb and returns its result unchanged.
    /// </summary>
    internal static unsafe long ForwardToDefaultHandler(CommandBarBase* bar, uint uMsg, ulong wParam, long lParam, 
        int* bHandled)
    {
        return aadb(bar,uMsg,wParam,lParam,bHandled);
    }

    /// <summary>
    /// True only when the first int of the item data equals 4883. Any other leading value is
    /// treated as not matching.
    /// </summary>
    internal static unsafe bool IsMenuItemDataMarker(CommandBarBase._MenuItemData* data)
    {
        return (byte)((*(int*)data==4883)?1:0)!=0;
    }

    /// <summary>
    /// True only when GetObjectW reports writing exactly the 92 bytes it was asked for. A short or
    /// failed read returns false.
    /// </summary>
    internal static unsafe bool IsLogFontValid(FontHandle* font, tagLOGFONTW* LogFont)
    {
        return (byte)((GetObjectW((void*)*(long*)font,92,LogFont)==92)?1:0)!=0;
    }

    /// <summary>
    /// Fills lptbbi for the button with command id nID. The caller must set the structure's size
    /// and mask fields beforehand.
    /// </summary>
    internal static unsafe int GetToolbarButtonInfo(ToolbarWindow* toolbar, int nID, TBBUTTONINFOW* lptbbi)
    {
        return (int)SendMessageW((HWND__*)*(long*)toolbar,1087U,(ulong)nID,(long)lptbbi);
    }

    /// <summary>
    /// The toolbar writes its size into lpPoint. The int return reports success.
    /// </summary>
    internal static unsafe int GetToolbarMaxSize(ToolbarWindow* toolbar, tagPOINT* lpPoint)
    {
        return (int)SendMessageW((HWND__*)*(long*)toolbar,1093U,0UL,(long)lpPoint);
    }

    /// <summary>
    /// Looks up the button by command id nItem and returns its state bits. The toolbar signals an
    /// unknown id with its own error value.
    /// </summary>
    internal static unsafe int GetToolbarItemState(ToolbarWindow* toolbar, int nItem)
    {
        return (int)SendMessageW((HWND__*)*(long*)toolbar,1096U,(ulong)nItem,0L);
    }

    /// <summary>
    /// Sends a message with both parameters zero and returns the result as an int.
    /// </summary>
    internal static unsafe int GetToolbarRowCount(ToolbarWindow* toolbar)
    {
        return (int)SendMessageW((HWND__*)*(long*)toolbar,1095U,0UL,0L);
    }

    /// <summary>
    /// bEnable is passed through as wParam without normalising, so any nonzero value counts as
    /// enabling.
    /// </summary>
    internal static unsafe int SetToolbarRedraw(ToolbarWindow* toolbar, int bEnable)
    {
        return (int)SendMessageW((HWND__*)*(long*)toolbar,1097U,(ulong)bEnable,0L);
    }

    /// <summary>
    /// The mask goes in wParam and the flags in lParam, so only the style bits set in dwMask are
    /// changed.
    /// </summary>
    internal static unsafe uint SetToolbarExtendedStyle(ToolbarWindow* toolbar, uint dwMask, uint dwFlags)
    {
        return (uint)SendMessageW((HWND__*)*(long*)toolbar,1094U,dwMask,
            dwFlags);
    }

    /// <summary>
    /// nIndex is a zero-based button index, not a command id. The rectangle is written into lpRect.
    /// </summary>
    internal static unsafe int GetToolbarItemRect(ToolbarWindow* toolbar, int nIndex, tagRECT* lpRect)
    {
        return (int)SendMessageW((HWND__*)*(long*)toolbar,1053U,(ulong)nIndex,(long)lpRect);
    }

    /// <summary>
    /// Returns 1 with bHandled cleared, so the message also reaches later handlers.
    /// </summary>
    internal static unsafe long HandleAsProcessed(CommandBarBase* bar, uint uMsg, ulong wParam, long lParam, 
        int* bHandled)
    {
        *bHandled=0;
        return 1L;
    }

    /// <summary>
    /// Marks the message handled only when wParam is 27. Every other key is left for later
    /// handlers, and 0 is always returned.
    /// </summary>
    internal static unsafe long HandleEscapeKey(CommandBarBase* bar, uint uMsg, ulong wParam, long lParam, 
        int* bHandled)
    {
        var isEscape=(int)((wParam==27UL)?1:0);
        *bHandled=isEscape;
        return 0L;
    }

    /// <summary>
    /// Has no body. The map and handle are not used.
    /// </summary>
    internal static unsafe void ReleaseWindowSlot(azy* map, HWND__* hWnd)
    {
    }

    /// <summary>
    /// Paints a rectangle with the brush currently selected into the context, combined by dwRop. No
    /// source context is involved.
    /// </summary>
    internal static unsafe int PaintPattern(DcHolder* dc, int x, int y, int nWidth, int nHeight, uint dwRop)
    {
        return PatBlt((HDC__*)*(long*)dc,x,y,nWidth,nHeight,dwRop);
    }

    /// <summary>
    /// Returns the brush that was selected before, so the caller can select it back after drawing.
    /// </summary>
    internal static unsafe HBRUSH__* SelectBrush(DcHolder* dc, HBRUSH__* hBrush)
    {
        return (HBRUSH__*)SelectObject((HDC__*)*(long*)dc,hBrush);
    }

    internal static unsafe HMENU__* GetMenuHandle(MenuWrapper* menu)
    {
        return (HMENU__*)*(long*)menu;
    }

    internal static unsafe int GetMenuItemInfo(MenuWrapper* menu, uint uItem, int bByPosition, tagMENUITEMINFOW* lpmii)
    {
        return GetMenuItemInfoW((HMENU__*)*(long*)menu,uItem,bByPosition,lpmii);
    }

    internal static unsafe int AppendMenuItem(MenuWrapper* menu, uint nFlags, ulong nIDNewItem, char* lpszNewItem)
    {
        return AppendMenuW((HMENU__*)*(long*)menu,nFlags,nIDNewItem,lpszNewItem);
    }

    /// <summary>
    /// Passes x through aaet together with y and uses the result as the horizontal position. y is
    /// passed on unchanged.
    /// </summary>
    internal static unsafe int ShowPopupMenu(MenuWrapper* menu, uint uFlags, int x, int y, HWND__* hWnd, 
        tagTPMPARAMS* lptpm)
    {
        // Only x is replaced. aaet receives y as context but does not change the vertical
        // position.
        var adjustedX=aaet(x,y);
        return TrackPopupMenuEx((HMENU__*)*(long*)menu,uFlags,adjustedX,y,hWnd,lptpm);
    }

    /// <summary>
    /// A RECT is two POINTs laid out in order, so mapping two points converts both corners in one
    /// call.
    /// </summary>
    internal static unsafe int MapRectToWindow(CWindow* window, HWND__* hWndTo, tagRECT* lpRect)
    {
        return MapWindowPoints((HWND__*)*(long*)window,hWndTo,(tagPOINT*)
            lpRect,2U);
    }

    /// <summary>
    /// Returns GetMenuItemCount for the wrapped handle, which is -1 on failure.
    /// </summary>
    internal static unsafe int CountMenuItems(MenuWrapper* menu)
    {
        return GetMenuItemCount((HMENU__*)*(long*)menu);
    }

    /// <summary>
    /// Sign-extends. For example, -1 becomes a pointer with all 64 bits set, unlike ULongToPtr.
    /// </summary>
    internal static unsafe void* LongToPtr(int l)
    {
        return (void*)(long)l;
    }

    /// <summary>
    /// Same colour-index-plus-one brush convention as FillRectWithColorIndex, applied to a
    /// DeviceContextHandle wrapper.
    /// </summary>
    internal static unsafe int FillRectIndexed(DeviceContextHandle* dc, tagRECT* lpRect, int nColorIndex)
    {
        return FillRect((HDC__*)*(long*)dc,lpRect,(HBRUSH__*)
            (long)(nColorIndex+1));
    }

    /// <summary>
    /// Converts nCount points in place from the wrapped window's coordinates to hWndTo's.
    /// </summary>
    internal static unsafe int MapPointsToWindow(CWindow* window, HWND__* hWndTo, tagPOINT* lpPoint, uint nCount)
    {
        return MapWindowPoints((HWND__*)*(long*)window,hWndTo,lpPoint,nCount);
    }

    /// <summary>
    /// Sign-extends the 32-bit value in the same way as LongToPtr.
    /// </summary>
    internal static unsafe void* LongToHandle(int h)
    {
        return (void*)(long)h;
    }

    /// <summary>
    /// Returns 128 only when the version is 6.0 or later and aafe() is also true, otherwise 108.
    /// </summary>
    internal static uint GetSizeForWindowsVersion()
    {
        var size=128U;
        // The version test runs first. On older systems aafe() is not called.
        if(!IsWindowsVersionOrGreater(6,0,0)||
            !aafe())
            {
            size=108U;
            }
        return size;
    }

    /// <summary>
    /// Has no body. The map and handle are not used.
    /// </summary>
    internal static unsafe void ReleaseWindowRef(bba* map, HWND__* hWnd)
    {
    }

    /// <summary>
    /// Keeps only the low 32 bits. For example, 0x1_0000_0002 becomes 2.
    /// </summary>
    internal static unsafe uint PtrToUlong(void* p)
    {
        return (uint)(nint)p;
    }

    /// <summary>
    /// Delegates entirely to qtn with no arguments.
    /// </summary>
    internal static unsafe void ReleaseResources()
    {
        qtn();
    }

    /// <summary>
    /// Returns a negative, zero or positive value by case-insensitive comparison of two
    /// null-terminated wide strings.
    /// </summary>
    internal static unsafe int CompareTextIgnoreCase(char* pszA, char* pszB)
    {
        return _wcsicmp(pszA,pszB);
    }

    /// <summary>
    /// Frees the BSTR held in the entry's first field. The field is not cleared afterwards, so it
    /// must not be freed again.
    /// </summary>
    internal static unsafe void FreeDispatchString(CComTypeInfoHolder.stringdispid* entry)
    {
        SysFreeString((char*)*(long*)entry);
    }

    internal static unsafe int SetToolbarButtonInfo(ToolbarWindow* toolbar, int nID, TBBUTTONINFOW* lptbbi)
    {
        return (int)SendMessageW((HWND__*)*(long*)toolbar,1088U,(ulong)nID,(long)lptbbi);
    }

    internal static unsafe int GetToolbarStyle(ToolbarWindow* toolbar)
    {
        return (int)SendMessageW((HWND__*)*(long*)toolbar,1048U,0UL,0L);
    }

    internal static unsafe MenuWrapper* AttachMenu(MenuWrapper* menu, HMENU__* hMenu)
    {
        *(long*)menu=(long)hMenu;
        return menu;
    }

    internal static unsafe int DestroyMenuHandle(MenuWrapper* menu)
    {
        var handle=*(long*)menu;
        if(handle==0)
            {
            return 0;
            }
        var result=DestroyMenu((HMENU__*)handle);
        if(result!=0)
            {
            *(long*)menu=0L;
            }
        return result;
    }

    internal static unsafe void ReleaseMenuRef(MenuWrapper* menu)
    {
    }

    internal static unsafe int SetMenuItemInfo(MenuWrapper* menu, uint uItem, int bByPosition, tagMENUITEMINFOW* lpmii)
    {
        return SetMenuItemInfoW((HMENU__*)*(long*)menu,uItem,bByPosition,lpmii);
    }

    internal static unsafe void ReleaseHostWindow(bkb* host, HWND__* hWnd)
    {
    }

    /// <summary>
    /// strncpy_s copies at most _Count characters into a buffer of _SizeInChars and always
    /// terminates it. Its error code is passed to ThrowOnErrorCode, and that result is returned.
    /// </summary>
    internal static unsafe int CopyStringSafe(sbyte* _Dest, ulong _SizeInChars, sbyte* _Source, ulong _Count)
    {
        return ThrowOnErrorCode(strncpy_s(_Dest,_SizeInChars,_Source,
            _Count));
    }

    /// <summary>
    /// Wide-character counterpart of CopyStringSafe. _SizeInChars counts wchar units, not bytes.
    /// </summary>
    internal static unsafe int CopyWideStringSafe(char* _Dest, ulong _SizeInChars, char* _Source, 
        ulong _Count)
    {
        return ThrowOnErrorCode(wcsncpy_s(_Dest,_SizeInChars,_Source,_Count));
    }

    /// <summary>
    /// A direct pass-through to SendMessageW for callers that already hold a raw window handle.
    /// </summary>
    internal static unsafe long SendWindowMessage(HWND__* hWnd, uint message, ulong wParam, long lParam)
    {
        return SendMessageW(hWnd,message,wParam,lParam);
    }

    /// <summary>
    /// Returns the string pointer without copying, so it stays valid only while the wrapper keeps
    /// it.
    /// </summary>
    internal static unsafe char* GetBstrPointer(ATL.CComBSTR* bstr)
    {
        return (char*)*(long*)bstr;
    }

    /// <summary>
    /// Returns the address of the wrapper's pointer field so an API can write a new BSTR into it.
    /// Any string already there is not freed.
    /// </summary>
    internal static unsafe char** GetBstrPointerAddress(ATL.CComBSTR* bstr)
    {
        return (char**)bstr;
    }

    /// <summary>
    /// Frees the string but leaves the pointer in place. Pair this with DetachBstr before the
    /// wrapper is reused.
    /// </summary>
    internal static unsafe void FreeBstr(ATL.CComBSTR* bstr)
    {
        SysFreeString((char*)*(long*)bstr);
    }

    /// <summary>
    /// Clears the pointer without freeing. Read the pointer with GetBstrPointer first if the string
    /// is still needed.
    /// </summary>
    internal static unsafe ATL.CComBSTR* DetachBstr(ATL.CComBSTR* bstr)
    {
        *(long*)bstr=0L;
        return bstr;
    }

    /// <summary>
    /// Returns the stored interface pointer without adding a reference.
    /// </summary>
    internal static unsafe IServiceProvider* GetServiceProvider(ATL.ben* holder)
    {
        return (IServiceProvider*)*(long*)holder;
    }

    /// <summary>
    /// Clears the stored pointer without releasing the interface.
    /// </summary>
    internal static unsafe ATL.ben* ResetServiceProvider(ATL.ben* holder)
    {
        *(long*)holder=0L;
        return holder;
    }

    /// <summary>
    /// Zeroes the holder's first field and returns the holder.
    /// </summary>
    internal static unsafe ATL.bkc* ClearHandle(ATL.bkc* holder)
    {
        *(long*)holder=0L;
        return holder;
    }

    internal static unsafe IServiceProvider* AsServiceProvider(IServiceProvider* provider)
    {
        return provider;
    }

    /// <summary>
    /// Compares the stored pointer values, so two handlers are equal only if they are the same
    /// object.
    /// </summary>
    internal static unsafe bool AreSameIdleHandler(WTL.CIdleHandler** t1, WTL.CIdleHandler** t2)
    {
        return (byte)((*t1==*t2)?1:0)!=0;
    }

    internal static unsafe bool AreSameMessageFilter(WTL.CMessageFilter** t1, WTL.CMessageFilter** t2)
    {
        return (byte)((*t1==*t2)?1:0)!=0;
    }

    /// <summary>
    /// The return values follow the CRT secure-copy convention: 0 on success, otherwise the errno
    /// value that was also set.
    /// </summary>
    internal static unsafe int CopyMemorySafe(void* _Destination, ulong _DestinationSize, void* _Source, 
        ulong _SourceSize)
    {
        // A zero-length copy succeeds before any pointer is checked, so null pointers with size 0
        // return 0.
        if(_SourceSize==0UL)
            {
            return 0;
            }
        // The destination is checked before the source, so when both are null the source check is
        // never reached.
        if(_Destination==null)
            {
            *_errno()=22;
            _invalid_parameter_noinfo();
            return 22;
            }
        if(_Source==null)
            {
            *_errno()=22;
            _invalid_parameter_noinfo();
            return 22;
            }
        // The destination must be at least as large as the source. For example, a destination of 8
        // bytes and a source of 10 returns 34 and copies nothing.
        if(_DestinationSize<_SourceSize)
            {
            *_errno()=34;
            _invalid_parameter_noinfo();
            return 34;
            }
        // memmove copies correctly even when the two ranges overlap.
        memmove(_Destination,_Source,_SourceSize);
        return 0;
    }

    /// <summary>
    /// The bool is turned into 0 or 1 before it is passed to aahu together with nID and
    /// bForceUpdate.
    /// </summary>
    internal static unsafe int SetUpdateCheckState(CUpdateUIBase* ui, int nID, bool bCheck, int bForceUpdate)
    {
        int value;
        if(!bCheck)
            {
            value=0;
            }
        else
            {
            value=1;
            }
        var check=value;
        return aahu(ui,nID,check,bForceUpdate);
    }

    internal static unsafe void* IdleHandlerToPointer(ulong size, WTL.CIdleHandler** p)
    {
        return p;
    }

    internal static unsafe void ReleaseIdleHandlerSlot(void* place, WTL.CIdleHandler** handler)
    {
    }

    /// <summary>
    /// Copies the 8-byte idle-handler pointer into the wrapper slot.
    /// </summary>
    internal static unsafe bbl.Wrapper* AssignIdleHandler(bbl.Wrapper* wrapper, WTL.CIdleHandler** value)
    {
        *(long*)wrapper=*(long*)value;
        return wrapper;
    }

    /// <summary>
    /// Same 8-byte stride, null test and exception-only release as SetMenuHandleAt, applied to
    /// idle-handler pointers.
    /// </summary>
    internal static unsafe void SetIdleHandlerAt(bbl* array, int nIndex, WTL.CIdleHandler** t)
    {
        var slot=(bbl.Wrapper*)(nIndex*8L+*(long*)array);
        var isThrown=false;
        try
        {
            if(slot!=null)
                {
                *(long*)slot=*(long*)t;
                }
            isThrown=true;
        }
        finally
        {
            if(!isThrown)
                {
                ReleaseIdleHandlerSlot((void*)slot,(WTL.CIdleHandler**)(*(long*)array+nIndex*8L));
                }
        }
    }

    internal static unsafe void* MessageFilterToPointer(ulong size, WTL.CMessageFilter** p)
    {
        return p;
    }

    internal static unsafe void ReleaseMessageFilterSlot(void* place, WTL.CMessageFilter** filter)
    {
    }

    /// <summary>
    /// Copies the 8-byte message-filter pointer into the wrapper slot.
    /// </summary>
    internal static unsafe bbk.Wrapper* AssignMessageFilter(bbk.Wrapper* wrapper, WTL.CMessageFilter** value)
    {
        *(long*)wrapper=*(long*)value;
        return wrapper;
    }

    /// <summary>
    /// Same pattern as SetIdleHandlerAt, applied to message-filter pointers. nIndex is not
    /// bounds-checked.
    /// </summary>
    internal static unsafe void SetMessageFilterAt(bbk* array, int nIndex, WTL.CMessageFilter** t)
    {
        var slot=(bbk.Wrapper*)(nIndex*8L+*(long*)array);
        var isThrown=false;
        try
        {
            if(slot!=null)
                {
                *(long*)slot=*(long*)t;
                }
            isThrown=true;
        }
        finally
        {
            if(!isThrown)
                {
                ReleaseMessageFilterSlot((void*)slot,(WTL.CMessageFilter**)(*(long*)array+nIndex*8L));
                }
        }
    }

    /// <summary>
    /// Attaches hMenu as the wrapped window's menu. The menu the window had before is not destroyed
    /// here.
    /// </summary>
    internal static unsafe int SetWindowMenu(CWindow* window, HMENU__* hMenu)
    {
        return SetMenu((HWND__*)*(long*)window,hMenu);
    }

    /// <summary>
    /// Reads four state bits from the first 16-bit field of pUIData and sends one toolbar message
    /// per bit for button nID. Each message carries a 0 or 1 in lParam.
    /// </summary>
    internal static unsafe void UpdateToolbarButtonStates(int nID, CUpdateUIBase._AtlUpdateUIData* pUIData, HWND__* hWndToolBar)
    {
        // Bit 8 is inverted before it is sent. For flags 0x0300, bit 8 is set, so 0 goes out here,
        // while bit 9 sends 1 and bits 10 and 11 send 0.
        var enable=(ushort)~*(ushort*)pUIData>>8&1;
        var id=(ulong)nID;
        SendMessageW(hWndToolBar,1025U,id,enable);
        // The remaining bits 9, 10 and 11 are sent as read, without inversion.
        var check=*(ushort*)pUIData>>9&1;
        SendMessageW(hWndToolBar,1026U,id,check);
        var indeterminate=*(ushort*)pUIData>>10&1;
        SendMessageW(hWndToolBar,1029U,id,indeterminate);
        var press=*(ushort*)pUIData>>11&1;
        SendMessageW(hWndToolBar,1027U,id,press);
    }

    /// <summary>
    /// Placement-new form: size and tag are ignored and the caller's storage address is returned.
    /// </summary>
    internal static unsafe void* PlacementAllocate(ulong size, void* _Where, 
        af.__clr_placement_new_t tag)
    {
        return _Where;
    }

    /// <summary>
    /// Reads a Match pointer from the first field of match2 and compares it with item, treated as a
    /// Match, using abni.
    /// </summary>
    internal static unsafe bool IsSameMatchIn3(OnAir.bw.__l3.bkr* item, qu* match2)
    {
        return abni((OnAir.Model.Match*)*(long*)match2,(OnAir.Model.Match*)item);
    }

    /// <summary>
    /// Treats item as a Match and assigns source into it with tux.
    /// </summary>
    internal static unsafe OnAir.bw.__l3.bkr* AssignMatchIn3(OnAir.bw.__l3.bkr* item, OnAir.Model.Match* source)
    {
        tux((OnAir.Model.Match*)item,source);
        return item;
    }

    internal static unsafe bool IsSameMatchIn7(OnAir.bw.__l7.bks* item, qu* match2)
    {
        return abni((OnAir.Model.Match*)*(long*)match2,(OnAir.Model.Match*)item);
    }

    internal static unsafe OnAir.bw.__l7.bks* AssignMatchIn7(OnAir.bw.__l7.bks* item, OnAir.Model.Match* source)
    {
        tux((OnAir.Model.Match*)item,source);
        return item;
    }

    internal static unsafe bool IsSameMatchIn11(OnAir.bw.__l11.bkt* item, qu* match2)
    {
        return abni((OnAir.Model.Match*)*(long*)match2,(OnAir.Model.Match*)item);
    }

    internal static unsafe OnAir.bw.__l11.bkt* AssignMatchIn11(OnAir.bw.__l11.bkt* item, OnAir.Model.Match* source)
    {
        tux((OnAir.Model.Match*)item,source);
        return item;
    }

    /// <summary>
    /// Runs ttk on item treated as a Match. Its storage is not freed.
    /// </summary>
    internal static unsafe void DestroyMatchIn3(OnAir.bw.__l3.bkr* item)
    {
        ttk((OnAir.Model.Match*)item);
    }

    internal static unsafe void DestroyMatchIn7(OnAir.bw.__l7.bks* item)
    {
        ttk((OnAir.Model.Match*)item);
    }

    internal static unsafe void DestroyMatchIn11(OnAir.bw.__l11.bkt* item)
    {
        ttk((OnAir.Model.Match*)item);
    }

    /// <summary>
    /// Copies with aexf. The variants for lists 3, 7 and 11 all use this routine.
    /// </summary>
    internal static unsafe OnAir.bw.__l3.bkr* CopyMatchIn3(OnAir.bw.__l3.bkr* item, OnAir.bw.__l3.bkr* source)
    {
        aexf((OnAir.Model.Match*)item,(OnAir.Model.Match*)source);
        return item;
    }

    internal static unsafe OnAir.bw.__l7.bks* CopyMatchIn7(OnAir.bw.__l7.bks* item, OnAir.bw.__l7.bks* source)
    {
        aexf((OnAir.Model.Match*)item,(OnAir.Model.Match*)source);
        return item;
    }

    internal static unsafe OnAir.bw.__l11.bkt* CopyMatchIn11(OnAir.bw.__l11.bkt* item, OnAir.bw.__l11.bkt* source)
    {
        aexf((OnAir.Model.Match*)item,(OnAir.Model.Match*)source);
        return item;
    }

    /// <summary>
    /// Same holder-dereferencing comparison as IsSameMatchIn3, applied to MediaGroup.
    /// </summary>
    internal static unsafe bool IsSameMediaGroupIn3(OnAir.bv.__l3.bku* item, qu* match)
    {
        return abni((OnAir.Model.MediaGroup*)*(long*)match,(OnAir.Model.MediaGroup*)item);
    }

    /// <summary>
    /// Assignment and copy of MediaGroup both go through tuy.
    /// </summary>
    internal static unsafe OnAir.bv.__l3.bku* AssignMediaGroupIn3(OnAir.bv.__l3.bku* item, OnAir.Model.MediaGroup* source)
    {
        tuy((OnAir.Model.MediaGroup*)item,source);
        return item;
    }

    internal static unsafe bool IsSameMediaGroupIn7(OnAir.bv.__l7.bkv* item, qu* match)
    {
        return abni((OnAir.Model.MediaGroup*)*(long*)match,(OnAir.Model.MediaGroup*)item);
    }

    internal static unsafe OnAir.bv.__l7.bkv* AssignMediaGroupIn7(OnAir.bv.__l7.bkv* item, OnAir.Model.MediaGroup* source)
    {
        tuy((OnAir.Model.MediaGroup*)item,source);
        return item;
    }

    internal static unsafe bool IsSameMediaGroupIn11(OnAir.bv.__l11.bkw* item, qu* match)
    {
        return abni((OnAir.Model.MediaGroup*)*(long*)match,(OnAir.Model.MediaGroup*)item);
    }

    internal static unsafe OnAir.bv.__l11.bkw* AssignMediaGroupIn11(OnAir.bv.__l11.bkw* item, OnAir.Model.MediaGroup* source)
    {
        tuy((OnAir.Model.MediaGroup*)item,source);
        return item;
    }

    /// <summary>
    /// Uses tuy, the same routine as AssignMediaGroupIn3.
    /// </summary>
    internal static unsafe OnAir.bv.__l3.bku* CopyMediaGroupIn3(OnAir.bv.__l3.bku* item, OnAir.bv.__l3.bku* source)
    {
        tuy((OnAir.Model.MediaGroup*)item,(OnAir.Model.MediaGroup*)source);
        return item;
    }

    internal static unsafe OnAir.bv.__l7.bkv* CopyMediaGroupIn7(OnAir.bv.__l7.bkv* item, OnAir.bv.__l7.bkv* source)
    {
        tuy((OnAir.Model.MediaGroup*)item,(OnAir.Model.MediaGroup*)source);
        return item;
    }

    internal static unsafe OnAir.bv.__l11.bkw* CopyMediaGroupIn11(OnAir.bv.__l11.bkw* item, OnAir.bv.__l11.bkw* source)
    {
        tuy((OnAir.Model.MediaGroup*)item,(OnAir.Model.MediaGroup*)source);
        return item;
    }

    /// <summary>
    /// Unlike the other IsSameMatch variants, item is passed to abni first and the holder's Match
    /// second.
    /// </summary>
    internal static unsafe bool IsSameMatchIn2(OnAir.bq.__l2.bkx* item, qu* v)
    {
        var other=(OnAir.Model.Match*)*(long*)v;
        return abni((OnAir.Model.Match*)item,other);
    }

    internal static unsafe OnAir.bq.__l2.bkx* AssignMatchIn2(OnAir.bq.__l2.bkx* item, OnAir.Model.Match* source)
    {
        tux((OnAir.Model.Match*)item,source);
        return item;
    }

    internal static unsafe void DestroyMatchIn2(OnAir.bq.__l2.bkx* item)
    {
        ttk((OnAir.Model.Match*)item);
    }

    /// <summary>
    /// Unlike the 3, 7 and 11 copies, this one uses tux, the same routine as AssignMatchIn2.
    /// </summary>
    internal static unsafe OnAir.bq.__l2.bkx* CopyMatchIn2(OnAir.bq.__l2.bkx* item, OnAir.bq.__l2.bkx* source)
    {
        tux((OnAir.Model.Match*)item,(OnAir.Model.Match*)source);
        return item;
    }

    /// <summary>
    /// Relies on the Pipeline pointer being usable as a Standard.Thread pointer and passes it to
    /// abnd.
    /// </summary>
    internal static unsafe void ShutdownPipeline(OnAir.Pipeline* pipeline)
    {
        abnd((Standard.Thread*)pipeline);
    }

    internal static unsafe bla* AsVectorProxy(TimerSlot* slot)
    {
        return (bla*)slot;
    }

    internal static unsafe void ReleaseVectorRange(TimerSlot* slot, void** first, void** last)
    {
    }

    /// <summary>
    /// Vector elements are 8 bytes. For example, position 5 resolves to base plus 40. No bounds
    /// check is made.
    /// </summary>
    internal static unsafe void** GetVectorElementAddress(TimerSlot* slot, ulong _Pos)
    {
        var result=(void**)((long)(_Pos*8UL)+*(long*)slot);
        return result;
    }

    internal static unsafe void ResetVectorIterator(TimerSlot* slot)
    {
        aanw(slot);
    }

    internal static unsafe blb* AsListProxy(ThreadSlot* slot)
    {
        return (blb*)slot;
    }

    internal static unsafe void ReleaseListRange(ThreadSlot* slot, qs* first, qs* last)
    {
    }

    /// <summary>
    /// Nodes are 16 bytes apart. For example, position 2 gives base plus 32. No bounds check is
    /// made.
    /// </summary>
    internal static unsafe qs* GetListNodeAddress(ThreadSlot* slot, ulong _Pos)
    {
        var result=(qs*)((long)(_Pos*16UL)+*(long*)slot);
        return result;
    }

    /// <summary>
    /// Returns the stored base pointer, which is the same address as position 0.
    /// </summary>
    internal static unsafe qs* GetListHead(ThreadSlot* slot)
    {
        return (qs*)*(long*)slot;
    }

    internal static unsafe void ResetListIterator(ThreadSlot* slot)
    {
        aany(slot);
    }

    internal static unsafe qu* GetTreeRoot(bkh* tree)
    {
        return (qu*)*(long*)tree;
    }

    /// <summary>
    /// Compares only the stored positions. Iterators from different containers are not detected.
    /// </summary>
    internal static unsafe bool IsNotEqualIterator(bkk* iterator, bkk* _Right)
    {
        return (byte)((*(long*)iterator!=*(long*)_Right)?1:0)!=0;
    }

    internal static unsafe bool IsEqualIterator(bkk* iterator, bkk* _Right)
    {
        return (byte)((*(long*)iterator==*(long*)_Right)?1:0)!=0;
    }

    /// <summary>
    /// True whenever the first 8 bytes are nonzero. A zero value means empty.
    /// </summary>
    internal static unsafe bool HasValue(qu* holder)
    {
        int num;
        if(*(long*)holder==0L)
            {
            num=0;
            }
        else
            {
            num=1;
            }
        return num!=0;
    }

    internal static unsafe void ReleaseDequeRange(FileCursor* cursor, qu* first, qu* last)
    {
    }

    internal static unsafe qu* GetDequeHead(FileCursor* cursor)
    {
        return (qu*)*(long*)cursor;
    }

    /// <summary>
    /// Uses the same 16-byte stride as AdvanceIterator, so position 3 is base plus 48.
    /// </summary>
    internal static unsafe qu* GetDequeElementAddress(FileCursor* cursor, ulong _Pos)
    {
        var result=(qu*)((long)(_Pos*16UL)+*(long*)cursor);
        return result;
    }

    internal static unsafe qu* GetDequeFront(FileCursor* cursor)
    {
        return (qu*)*(long*)cursor;
    }

    /// <summary>
    /// Copies the cursor's current pointer into target, which then points at the same element.
    /// </summary>
    internal static unsafe bkh* CopyDequeIterator(FileCursor* cursor, bkh* target)
    {
        *(long*)target=*(long*)cursor;
        return target;
    }

    internal static unsafe void* GetRawPointer(ayg* holder)
    {
        return (void*)*(long*)holder;
    }

    /// <summary>
    /// Sets the iterator position. The container argument is ignored.
    /// </summary>
    internal static unsafe bkh* AssignIteratorTarget(bkh* iterator, qu* target, _Container_base0* container)
    {
        *(long*)iterator=(long)target;
        return iterator;
    }

    /// <summary>
    /// Returns the address of the field 32 bytes into the node that the wrapper points to, so a
    /// caller can read or replace the pointer stored there.
    /// </summary>
    internal static unsafe ue** GetNodeHeadSlot(pn* node)
    {
        return (ue**)(*(long*)node+32L);
    }

    internal static unsafe bla* AsOrderedProxy(blc* container)
    {
        return (bla*)container;
    }

    internal static unsafe blb* AsSetProxy(bld* container)
    {
        return (blb*)container;
    }

    internal static unsafe void ReleaseIteratorRange(bkk* iterator, bkk* _Right)
    {
    }

    /// <summary>
    /// Moves forward one 16-byte element in place and returns the same iterator. It never checks
    /// for passing the end.
    /// </summary>
    internal static unsafe bkk* AdvanceIterator(bkk* iterator)
    {
        *(long*)iterator=*(long*)iterator+16L;
        return iterator;
    }

    internal static unsafe qu* GetIteratorTarget(bkk* iterator)
    {
        return (qu*)*(long*)iterator;
    }

    /// <summary>
    /// Sets the position directly. The vector pointer is not recorded.
    /// </summary>
    internal static unsafe bkk* SetIteratorTarget(bkk* iterator, qu* _Parg, _Container_base0* _Pvector)
    {
        *(long*)iterator=(long)_Parg;
        return iterator;
    }

    internal static unsafe OnAir.Model.Match* GetMatchPointer(qv* holder)
    {
        return (OnAir.Model.Match*)*(long*)holder;
    }

    internal static unsafe pn* SetNodeHead(pn* node, uu* _Pnode, uv* _Plist)
    {
        *(long*)node=(long)_Pnode;
        return node;
    }

    internal static unsafe void ReleaseVectorBounds(TimerSlot* slot, void** _First, void** _Last)
    {
    }

    internal static unsafe vu* AsAllocatorProxy(ud* allocator)
    {
        return (vu*)allocator;
    }

    /// <summary>
    /// Stores the result of aarq, called on the same object, back into the allocator's first field.
    /// </summary>
    internal static unsafe void ResetAllocator(ud* allocator)
    {
        *(long*)allocator=(long)aarq((vu*)allocator);
    }

    /// <summary>
    /// Returns allocator unchanged. _Al is ignored, so nothing is copied from it.
    /// </summary>
    internal static unsafe vu* WithAllocator(vu* allocator, vu* _Al)
    {
        return allocator;
    }
}
