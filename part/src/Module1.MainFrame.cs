internal partial class Module1
{
    /// <summary>
    /// Maps one hexadecimal character to its value 0 to 15 by subtracting 48 and switching on the
    /// offset. Offsets 0 to 9 are the digits, 17 to 22 are 'A' to 'F' and 49 to 54 are 'a' to 'f'.
    /// For example, 'C' (67) gives offset 19, so the result is 67 - 55 = 12, and 'c' (99) gives 99
    /// - 87 = 12. Any other character returns 0, which cannot be told apart from a real '0', so
    /// callers must check the character themselves if that matters.
    /// </summary>
    internal static byte ParseHexDigit([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)] char ch)
    {
        int num = ch - 48;
        switch (num)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
                return (byte)num;
            case 17:
            case 18:
            case 19:
            case 20:
            case 21:
            case 22:
                return (byte)(ch - 55);
            case 49:
            case 50:
            case 51:
            case 52:
            case 53:
            case 54:
                return (byte)(ch - 87);
        }
        // Reached for every character outside the three ranges, including characters below '0'
        // whose offset is negative.
        return 0;
    }

    internal unsafe static byte* ReadBytePointer(ATL.ProcessPointerHolder* self)
    {
        // Returns the stored pointer as it is, with no ownership transfer and no null check.
        return self->field_0;
    }

    internal unsafe static int CopyWideChars2(char* _Dest, ulong _SizeInChars, char* _Source, ulong _Count)
    {
        // Hands the wcsncpy_s error code to ThrowOnErrorCode, so a failed copy is handled there
        // rather than by the caller, and the return value is what that routine gives back.
        return ThrowOnErrorCode(wcsncpy_s(_Dest, _SizeInChars, _Source, _Count));
    }

    internal unsafe static HKEY__* GetRegistryKeyHandle(ATL.CRegKey* self)
    {
        return self->field_0;
    }

    internal static int ToHResult(uint nError)
    {
        // Values that are zero or negative as a signed int pass through unchanged, so success and
        // codes that already have the top bit set are kept. Positive values keep only their low 16
        // bits, combined with 0x80070000. For example, 5 becomes 0x80070005, and 0x12345 becomes
        // 0x80072345 because the 0x1 above bit 15 is dropped.
        uint num = (((int)nError <= 0) ? nError : ((nError & 0xFFFFu) | 0x80070000u));
        return (int)num;
    }

    internal unsafe static int ParseFailure(ATL.CRegParser* self, uint A_1)
    {
        // Ignores both the parser and the error value and always returns the same negative code,
        // so every parse failure reported through here looks identical to the caller.
        return -2147352567;
    }

    internal unsafe static int IsWhitespace(ATL.CRegParser* self, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)] char ch)
    {
        // Only tab (9), line feed (10), carriage return (13) and space (32) count; other Unicode
        // spaces return 0. The parser argument is not read.
        return (ch == 9 || ch == 10 || ch == 13 || ch == 32) ? 1 : 0;
    }

    internal unsafe static char* GetCharPointer(ATL.CharPointerHolder* self)
    {
        return self->field_0;
    }

    internal unsafe static int RegisterComModule(ATL.CComModule* self, char* lpszRes, int bRegister, ATL._ATL_REGMAP_ENTRY* pMapEntries)
    {
        // Reinterprets the COM module as its ATL module base and forwards all arguments unchanged,
        // so the result is exactly RegisterAtlModule's status.
        return RegisterAtlModule((ATL.CAtlModule*)self, lpszRes, bRegister, pMapEntries);
    }

    internal unsafe static void* PlacementAllocate(ulong __unnamed000, void* _Where, aa.__clr_placement_new_t __unnamed002)
    {
        // Placement form: it allocates nothing and returns the caller's buffer, and the requested
        // size is ignored. The caller must pass storage that is already large enough.
        return _Where;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool IsKeyLessIgnoreCase(Standard.StringKey* str1, Standard.StringKey* str2)
    {
        // The right key's characters are fetched first; the order has no effect because both calls
        // only read.
        char* ptr = GetStringKeyChars(str2);
        // Strict less-than with case ignored: "abc" against "ABC" is false in both directions, so
        // keys that differ only in case are treated as equivalent by any ordered container using
        // this comparer.
        return (byte)((_wcsicmp(GetStringKeyChars(str1), ptr) < 0) ? 1u : 0u) != 0;
    }

    internal unsafe static bk.__l11.IntHolder* AssignIntValue(bk.__l11.IntHolder* self, int* b)
    {
        // Copies the pointed-to integer, not the pointer, so later changes to *b do not reach the
        // holder.
        self->field_0 = *b;
        return self;
    }

    internal unsafe static std.NodeValuePointer* GetIteratorDataOffset(std.ContainerIterator* self)
    {
        // Reads the first 8 bytes of the iterator as a node address and adds 32, so the element
        // value sits 32 bytes after the start of the node. If the iterator holds 0x1000, the
        // result is 0x1020. A null node gives the bogus address 0x20.
        return (std.NodeValuePointer*)(*(long*)self + 32L);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool IsIteratorNotEqual(std.IteratorPointer* _Left, std.IteratorPointer* _Right)
    {
        // Compares only the stored node pointers, so two iterators are equal exactly when they
        // point at the same node, whatever container they came from.
        return (byte)((_Left->field_0 != _Right->field_0) ? 1u : 0u) != 0;
    }

    internal unsafe static void PushVectorValue(std.VectorBase* self, int* _Val)
    {
        // Passes the vector's first field as the insert position along with the value, and the
        // vector's own routine does the actual work.
        PushBackVectorValue(self, self->field_0, _Val);
    }

    internal unsafe static void AddAccessorValue(std.TreeNode* self, int* _Val)
    {
        InsertTreeNodeValue(self, _Val);
    }

    internal unsafe static std.ContainerIterator* MakeKeyedIterator(std.ListBase* self, std.ContainerIterator* result, Standard.StringKey* _Keyval)
    {
        // Looks up the key and stores the found node in the caller's iterator, then returns that
        // same iterator so calls can be chained.
        result->field_0 = FindListNode(self, _Keyval);
        return result;
    }

    internal unsafe static std.ContainerIterator* CopyListIterator(std.ListBase* self, std.ContainerIterator* result)
    {
        // Starts the iterator at the list's first stored node pointer.
        result->field_0 = self->field_0;
        return result;
    }

    internal unsafe static int ReplaceImageInList(WTL.ImageListHolder* self, int nImage, HBITMAP__* hBitmap, HBITMAP__* hBitmapMask)
    {
        // Replaces the image at index nImage in place with the new bitmap and mask. The return
        // value is ImageList_Replace's success flag.
        return ImageList_Replace(self->field_0, nImage, hBitmap, hBitmapMask);
    }

    internal unsafe static int RemoveLastImage(WTL.ImageListHolder* self)
    {
        // Passing -1 to ImageList_Remove removes every image in the list, not a single one.
        return ImageList_Remove(self->field_0, -1);
    }

    internal unsafe static int AddImageToList(WTL.ImageListHolder* self, HBITMAP__* hBitmap, HBITMAP__* hBitmapMask)
    {
        // ImageList_Add returns the index of the first added image, or -1 if the add failed.
        return ImageList_Add(self->field_0, hBitmap, hBitmapMask);
    }

    internal unsafe static int GetImageListCount(WTL.ImageListHolder* self)
    {
        // Returns the current image count straight from the list handle. Nothing is cached, so it
        // always reflects earlier adds and removes.
        return ImageList_GetImageCount(self->field_0);
    }

    internal unsafe static std.ContainerIterator* SetIteratorNode(std.ContainerIterator* self, std.NodeHandle* _Pnode, std.NodeAllocator* _Plist)
    {
        // The list argument is not stored or checked; the iterator holds only the node.
        self->field_0 = _Pnode;
        return self;
    }

    internal unsafe static std.IteratorPointer* SetIteratorPointer(std.IteratorPointer* self, std.NodeHandle* _Pnode, std.NodeAllocator* _Plist)
    {
        self->field_0 = _Pnode;
        return self;
    }

    internal unsafe static std.NodeValuePointer* IdentityNodeValue(std.NodeValuePointer* self)
    {
        return self;
    }

    internal unsafe static std.NodeValuePointer* GetIteratorValuePointer(std.ContainerIterator* self)
    {
        // Same node-plus-32 computation as the other value accessors, so every iterator type here
        // expects the value at offset 32 of its node.
        return (std.NodeValuePointer*)(*(long*)self + 32L);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool IsIteratorEqual(std.IteratorPointer* _Left, std.IteratorPointer* _Right)
    {
        // Equality rests on node identity alone, matching IsIteratorNotEqual, so the two functions
        // always give opposite answers for the same pair.
        return (byte)((_Left->field_0 == _Right->field_0) ? 1u : 0u) != 0;
    }

    internal unsafe static std.TreeIterator* InitTreeIterator(std.TreeIterator* self, std.NodeHandle* _Pnode, std.NodeAllocator* _Plist)
    {
        self->field_0 = _Pnode;
        return self;
    }

    /// <summary>
    /// Has an empty body, so calling it frees and changes nothing.
    /// </summary>
    internal unsafe static void DestroyListHead(std.ListHeadBase* self)
    {
    }

    internal unsafe static void ReleaseNodeMemory(std.NodeAllocator* self, std.NodeHandle* _Ptr)
    {
    }

    internal unsafe static std.NodeValuePointer* GetIteratorNodeData(std.IteratorPointer* self)
    {
        return (std.NodeValuePointer*)(*(long*)self + 32L);
    }

    internal unsafe static void DestroyListNode(std.ListHeadBase* self, std.SharedPointer* _Ptr)
    {
    }

    internal unsafe static std.ContainerIterator* AssignContainerIterator(std.ContainerIterator* self, std.ContainerRef* _Cont)
    {
        // Copies the container's first field, so the iterator starts at whatever node that field
        // points to.
        self->field_0 = _Cont->field_0;
        return self;
    }

    internal unsafe static std.NodeIterator* CopyNodeIterator(std.NodeIterator* self, std.ContainerIterator* _It)
    {
        // Copies the node pointer across iterator kinds. Both copy functions here do the same
        // single assignment.
        self->field_0 = _It->field_0;
        return self;
    }

    internal unsafe static std.NodeIterator* CopyNodePosition(std.NodeIterator* self, std.ContainerIterator* _It)
    {
        self->field_0 = _It->field_0;
        return self;
    }

    internal unsafe static void AssignSizedInt(std.SizeTracker* __unnamed000, int* _Ptr, int* _Val)
    {
        *_Ptr = *_Val;
    }

    internal unsafe static void FreeSetTree(std.SetBase* self)
    {
        // Treats the set as its node base and erases its tree through EraseSetTree.
        EraseSetTree((std.SetNodeBase*)self);
    }

    internal unsafe static std.NodeIterator* ResetNodeIterator(std.NodeIterator* self)
    {
        // Despite its name this advances the iterator one step through AdvanceTreeIterator and
        // returns it, so calling it twice moves two positions.
        AdvanceTreeIterator((std.TreeIterator*)self);
        return self;
    }

    internal unsafe static std.NodeValuePointer* GetNodeHeadOffset(std.NodeIterator* self)
    {
        return (std.NodeValuePointer*)(*(long*)self + 32L);
    }

    internal unsafe static std.NodeIterator* CopyToNodeIterator(std.ContainerIterator* _Right, std.NodeIterator* A_1)
    {
        // Argument order is reversed compared with the other copy helpers here: the source comes
        // first and the destination second.
        A_1->field_0 = _Right->field_0;
        return A_1;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool IsTreeNotEqual(std.TreeIterator* _Left, std.TreeIterator* _Right)
    {
        // Compares stored node pointers only, like the list iterator comparisons.
        return (byte)((_Left->field_0 != _Right->field_0) ? 1u : 0u) != 0;
    }

    internal unsafe static ulong GetVectorMaxSize(std.VectorBase* self)
    {
        // Returns a fixed constant whatever the vector holds, so the limit never depends on the
        // current size or capacity.
        return 768614336404564650uL;
    }

    internal unsafe static std.NodeAllocator* CastToListBase(std.ListBase* self)
    {
        // A pointer reinterpretation only. It assumes the list starts with its allocator, and no
        // conversion or check is made.
        return (std.NodeAllocator*)self;
    }

    internal unsafe static std.NodeIterator* SetNodeHead(std.NodeIterator* self, std.NodeHandle* _Pnode, std.NodeAllocator* _Plist)
    {
        self->field_0 = _Pnode;
        return self;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool IsTreeEqual(std.TreeIterator* _Left, std.TreeIterator* _Right)
    {
        return (byte)((_Left->field_0 == _Right->field_0) ? 1u : 0u) != 0;
    }

    internal unsafe static std.NodeValuePointer* GetTreeNodeValue(std.TreeIterator* self)
    {
        return (std.NodeValuePointer*)(*(long*)self + 32L);
    }

    internal unsafe static std.VectorImpl* CastToVectorImpl(std.VectorBase* self)
    {
        return (std.VectorImpl*)self;
    }

    internal unsafe static ulong GetVectorImplMaxSize(std.VectorImpl* self)
    {
        // The same fixed limit as GetVectorMaxSize, so the vector and its implementation always
        // report the same bound.
        return 768614336404564650uL;
    }

    internal unsafe static std.VectorImpl* CastToVectorHandle(std.VectorHandle* self)
    {
        return (std.VectorImpl*)self;
    }

    internal unsafe static Standard.StringKey* IdentityStringKey(Standard.StringKey* self)
    {
        return self;
    }

    internal unsafe static std.KeyPointer* IdentityKeyPointer(std.KeyPointer* self)
    {
        return self;
    }

    internal unsafe static std.DdSupport.RangeBlock* SetPointerFromInt(std.DdSupport.RangeBlock* self, int* b)
    {
        // Stores the address b itself as a number, not the integer it points to, unlike
        // AssignIntValue.
        self->field_0 = (long)b;
        return self;
    }

    internal unsafe static void DestroyIteratorRange(std.ContainerIterator* _First, std.ContainerIterator* _Last)
    {
    }

    internal unsafe static void AssignSharedPointer(std.SharedPointer** _Obj, std.SharedPointer** a)
    {
        *_Obj = *a;
    }

    internal unsafe static std.NodeAllocator* ReturnAllocator(std.NodeAllocator* self)
    {
        return self;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool IsQueueKeyLess(std.QueueBase* _Compare, Standard.StringKey* _Left, Standard.StringKey* _Right)
    {
        // The comparer object is not read; ordering is the case-insensitive key comparison, so any
        // queue using it sorts "b" and "B" as equivalent.
        return IsKeyLessIgnoreCase(_Left, _Right);
    }

    internal unsafe static std.QueueBase* CastToQueueBase(std.ListBase* self)
    {
        return (std.QueueBase*)self;
    }

    internal unsafe static std.QueueBase* CastToQueueHandle(std.QueueHandle* self)
    {
        return (std.QueueBase*)self;
    }

    internal unsafe static std.NodeIterator* ForwardNodeIterator(std.NodeIterator* self)
    {
        return self;
    }

    internal unsafe static void AssignVectorInt(std.VectorImpl* __unnamed000, int* _Ptr, int* _Val)
    {
        *_Ptr = *_Val;
    }

    internal unsafe static Standard.StringKey* ToStringKey(std.NodeValuePointer* _Val)
    {
        return (Standard.StringKey*)_Val;
    }

    internal unsafe static std.SharedPointer** ReturnSharedPointerRef(std.SharedPointer** self)
    {
        return self;
    }

    internal unsafe static void DestroyVectorSlot(std.VectorImpl* __unnamed000, std.SharedPointer** _Ptr)
    {
    }

    internal unsafe static std.SharedPointer* ExchangeSharedPointer(std.SharedPointer** _Val, std.SharedPointer** _New_val)
    {
        // Keeps the old pointer to return it, stores the new one, and leaves the source slot
        // unchanged, so both slots hold the new pointer afterwards.
        std.SharedPointer* result = *_Val;
        *_Val = *_New_val;
        return result;
    }

    internal unsafe static Standard.StringKey* ToStringKeyFromKey(std.KeyPointer* _Val)
    {
        return (Standard.StringKey*)_Val;
    }

    internal unsafe static void ClearSetEntry(std.SetEntry* self)
    {
        ClearSetEntryBase((std.SetEntryBase*)self);
    }

    internal unsafe static ulong GetListMaxNodeCount(std.ListBase* self)
    {
        // A fixed node limit, the same one GetMapMaxSize reports, independent of the list's
        // contents.
        return 230584300921369395uL;
    }

    internal unsafe static std.TreeMapBase* CastToMapBase(std.ListBase* self)
    {
        return (std.TreeMapBase*)self;
    }

    internal unsafe static ulong GetMapMaxSize(std.TreeMapBase* self)
    {
        return 230584300921369395uL;
    }

    internal unsafe static std.TreeMapBase* CastToTreeBase(std.TreeMapHandle* self)
    {
        return (std.TreeMapBase*)self;
    }

    internal unsafe static std.ContainerIterator* ReturnContainerIterator(std.ContainerIterator* self)
    {
        return self;
    }

    internal unsafe static std.NodeHandle* ExchangeNodeHandle(std.NodeHandle** _Val, void** _New_val)
    {
        // The new value arrives as a void** and is read as a node handle pointer. The old handle
        // is returned so the caller can dispose of it.
        std.NodeHandle* result = *_Val;
        *_Val = *(std.NodeHandle**)_New_val;
        return result;
    }

    internal unsafe static std.NodeHandle** ReturnNodeHandleRef(std.NodeHandle** self)
    {
        return self;
    }

    internal unsafe static void InsertMapNodeValue(std.TreeMapBase* __unnamed000, std.NodeValuePointer* _Ptr, std.KeyPointer* A_2)
    {
        // The map base is not read; construction of the node value is left entirely to
        // ConstructMapNodeValue.
        ConstructMapNodeValue(_Ptr, A_2);
    }

    internal unsafe static void AssignNodeHandle(std.NodeHandle** _Obj, std.NodeHandle** a)
    {
        *_Obj = *a;
    }

    internal unsafe static std.NodeHandle** ReturnNodeHandleRef2(std.NodeHandle** self)
    {
        return self;
    }

    internal unsafe static void* IteratorToVoidPointer(std.NodeValuePointer* _It)
    {
        return _It;
    }

    internal unsafe static void* PlacementAllocate(ulong __unnamed000, void* _Where, ba.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal unsafe static long OnLoginPageCreate(OnAir.LoginPage* pThis, ushort A_1, ushort A_2, HWND__* A_3, int* A_4)
    {
        // Create and destroy both just call RefreshLoginPage and return 0, so the page state is
        // refreshed at both ends of the window's life.
        RefreshLoginPage(pThis);
        return 0L;
    }

    internal unsafe static long OnLoginPageDestroy(OnAir.LoginPage* pThis, ushort A_1, ushort A_2, HWND__* A_3, int* A_4)
    {
        RefreshLoginPage(pThis);
        return 0L;
    }

    internal unsafe static int OnLoginPageClose(OnAir.LoginPage* pThis)
    {
        // Close is answered by calling ShowLoginPage with false and returning 0, with no teardown
        // done here.
        ShowLoginPage(pThis, false);
        return 0;
    }

    internal unsafe static WTL.TitleBarHolder* SetTitleText(WTL.TitleBarHolder* self, ATL._U_STRINGorID title)
    {
        // Sets the title through the window base and returns the same holder so calls can be
        // chained.
        SetWindowTitle((WTL.WindowBase*)self, title);
        return self;
    }

    internal unsafe static int SetEditKeepWithFocus(WTL.EditControlBase* self, char* lpstrText, int bKeepWithFocus)
    {
        // Sends message 5377 with the keep-with-focus flag as wParam and the text pointer as
        // lParam, then narrows the result to int.
        return (int)SendMessageW(self->field_0, 5377u, (ulong)bKeepWithFocus, lpstrText);
    }

    internal unsafe static HWND__* ReturnNullWindow(WTL.WindowBase* self, HWND__* A_1)
    {
        // Always returns null; neither argument is looked at.
        return null;
    }

    internal unsafe static int PreTranslateMessage(WTL.WindowBase* self, tagMSG* A_1)
    {
        // Returning 0 here means no message is ever translated or consumed by this window.
        return 0;
    }

    internal unsafe static int HandleNotify(WTL.WindowBase* self, tagNMOBJECTNOTIFY* A_1)
    {
        return 0;
    }

    internal unsafe static void OnIdleUpdate(WTL.WindowBase* self)
    {
    }

    internal unsafe static long GetNullResult(WTL.WindowBase* self)
    {
        return 0L;
    }

    internal unsafe static int ReturnZeroStatus(WTL.WindowBase* self)
    {
        return 0;
    }

    internal unsafe static int ReturnZeroCode(WTL.WindowBase* self)
    {
        return 0;
    }

    internal unsafe static void OnWindowNoop(WTL.WindowBase* self)
    {
    }

    internal unsafe static int ReturnZeroFlag(WTL.WindowBase* self)
    {
        return 0;
    }

    internal unsafe static void OnWindowReset(WTL.WindowBase* self)
    {
    }

    internal unsafe static void OnWindowRelease(WTL.WindowBase* self)
    {
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool IsWindowReady(WTL.WindowBase* self)
    {
        // Reports ready unconditionally; no window state is checked.
        return true;
    }

    internal unsafe static Dispatch.DelegateBase* IdentityDelegate(Dispatch.DelegateBase* self)
    {
        return self;
    }

    internal unsafe static OnAir.LoginPage** ReturnLoginPageRef(OnAir.LoginPage** self)
    {
        return self;
    }

    internal unsafe static std.ObjectFunction* IdentityObjectFunction(std.ObjectFunction* self)
    {
        return self;
    }

    internal unsafe static void DeleteFunctorBlock(std.FunctorBlock* self, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool _Dealloc)
    {
        // Memory is freed only when _Dealloc is true, and then as a 40-byte block. When it is
        // false nothing happens, so the caller still owns the storage.
        if (_Dealloc)
        {
            delete((void*)self, 40uL);
        }
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool IsObjectFunctionValid(std.ObjectFunction* self)
    {
        // Always true regardless of the function object's contents.
        return true;
    }

    internal unsafe static std.ObjectFunction* ReturnObjectFunction(std.ObjectFunction* self)
    {
        return self;
    }

    internal unsafe static std.ObjectFunction* ReturnObjectFunctionValue(std.ObjectFunction* self)
    {
        return self;
    }

    internal unsafe static void InvokeObjectFunction(std.ObjectFunction* _Func, Object** a, bool* b)
    {
        // Both invoke helpers forward the same three arguments to InvokeObjectFunctionCore, so
        // they behave identically.
        InvokeObjectFunctionCore(_Func, a, b);
    }

    internal unsafe static void InvokeObjectFunctionWithArg(std.ObjectFunction* _Obj, Object** _Arg1, bool* a)
    {
        InvokeObjectFunctionCore(_Obj, _Arg1, a);
    }

    internal unsafe static std.ObjectFunction* ReturnObjectFunctionRef(std.ObjectFunction* self)
    {
        return self;
    }

    internal unsafe static std.LoginPageRefHolder* AssignLoginPage(std.LoginPageRefHolder* self, OnAir.LoginPage** A_1)
    {
        // Stores the page pointer read through A_1, not A_1 itself, so the holder is not tied to
        // where the caller kept the pointer.
        self->field_0 = *A_1;
        return self;
    }

    internal unsafe static Dispatch.DelegateBase* CastToDelegateBase(std.ValueHolder* self)
    {
        return (Dispatch.DelegateBase*)self;
    }

    internal unsafe static OnAir.LoginPage** ReturnLoginPageTag(OnAir.LoginPage** _Tid, std.BoolCell* _Ut)
    {
        // Returns the first argument and ignores the second, which only selects this overload.
        return _Tid;
    }

    internal unsafe static std.TupleArgB* CastToTupleElement(std.TupleStorage* _Tuple)
    {
        return (std.TupleArgB*)_Tuple;
    }

    internal unsafe static OnAir.LoginPage** ReturnLoginPageTag2(OnAir.LoginPage** _Tid, std.BoolCell* A_1)
    {
        return _Tid;
    }

    internal unsafe static void ResetRuntime()
    {
        // Forwards to ResetRuntimeCore with nothing done before or after the call.
        ResetRuntimeCore();
    }

    internal unsafe static int SafeMemoryMove2(void* _Destination, ulong _DestinationSize, void* _Source, ulong _SourceSize)
    {
        // A zero-length move succeeds before any pointer check, so null pointers are accepted when
        // nothing is to be copied.
        if (_SourceSize == 0L)
        {
            return 0;
        }
        // A null destination sets errno to 22, reports an invalid parameter and returns 22.
        if (_Destination == null)
        {
            int* ptr2 = _errno();
            *ptr2 = 22;
            _invalid_parameter_noinfo();
            return 22;
        }
        // The source is checked only after the destination, so when both are null the result is
        // the same code 22.
        if (_Source == null)
        {
            int* ptr3 = _errno();
            *ptr3 = 22;
            _invalid_parameter_noinfo();
            return 22;
        }
        // The destination must hold at least _SourceSize bytes. For example, size 8 with a source
        // of 16 fails with errno 34 and copies nothing.
        if (_DestinationSize < _SourceSize)
        {
            int* ptr4 = _errno();
            *ptr4 = 34;
            _invalid_parameter_noinfo();
            return 34;
        }
        // memmove copes with overlapping buffers, so the source and destination may share memory.
        memmove(_Destination, _Source, _SourceSize);
        return 0;
    }

    internal unsafe static void* PlacementAllocate(ulong __unnamed000, void* _Where, ax.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal unsafe static int GetWindowPlacementInfo(WTL.CWindowPlacement* self, HWND__* hWnd)
    {
        // Reinterprets the placement wrapper as the Win32 placement struct. That struct's length
        // field must already be set for GetWindowPlacement to succeed.
        return GetWindowPlacement(hWnd, (tagWINDOWPLACEMENT*)self);
    }

    internal unsafe static WTL.CIdleHandler* ReturnIdleHandler(WTL.CIdleHandler* self)
    {
        return self;
    }

    internal unsafe static void OnMainFrameSourceChanged(OnAir.CMainFrame* pThis, Object* pSource)
    {
        // Any change of source refreshes the whole main frame; pSource is not read.
        UpdateMainFrame(pThis);
    }

    internal unsafe static long OnMainFrameSize(OnAir.CMainFrame* pThis, uint A_1, ulong wParam, long A_3, int* A_4)
    {
        // Only a size notification whose wParam equals 5 runs the size handler. All other values
        // return 0 with no action.
        if (wParam == 5)
        {
            HandleMainFrameSizeEvent(pThis);
        }
        return 0L;
    }

    internal unsafe static long OnMainFrameCreate(OnAir.CMainFrame* pThis, ushort A_1, ushort A_2, HWND__* A_3, int* A_4)
    {
        // Create and destroy do nothing and report 0.
        return 0L;
    }

    internal unsafe static long OnMainFrameDestroy(OnAir.CMainFrame* pThis, ushort A_1, ushort A_2, HWND__* A_3, int* A_4)
    {
        return 0L;
    }

    internal unsafe static void DestroyPointerWrapper(std.PointerWrapper* self)
    {
        // Treats the wrapper as the head of a node chain and destroys that chain.
        DestroyListNodeChain((std.ListNodePointer*)self);
    }

    internal unsafe static ATL.SmartPointerBase* ResetSmartPointer(ATL.SmartPointerBase* result)
    {
        // Clears the stored pointer without releasing it, so this is only correct on storage that
        // is not yet initialised.
        result->field_0 = 0L;
        return result;
    }

    internal unsafe static ATL.SmartPointerTarget* GetAddInInstallerTarget(ATL.AddInInstallerHolder* self)
    {
        return (ATL.SmartPointerTarget*)self->field_0;
    }

    internal unsafe static OnAir.PlugIn.IAddInInstaller** CastToAddInInstaller(ATL.AddInInstallerHolder* self)
    {
        // A cast in place: the holder's only field is the interface pointer, so its address serves
        // as an out-parameter for it.
        return (OnAir.PlugIn.IAddInInstaller**)self;
    }

    internal unsafe static std.MapBase* ClearMapBase(std.MapBase* self)
    {
        // Clears the map's nodes through its node base and returns the same map.
        ClearMapNodes((std.MapNodeBase*)self);
        return self;
    }

    internal unsafe static std.HandleBase* GetMapBaseOffset(std.MapBase* self)
    {
        // Same first-field-plus-32 addressing as the iterator value accessors.
        return (std.HandleBase*)(*(long*)self + 32L);
    }

    internal unsafe static ATL.ClassFactoryHolder* ResetClassFactoryHolder(ATL.ClassFactoryHolder* result)
    {
        result->field_0 = 0L;
        return result;
    }

    internal unsafe static ATL.LabelExtractorTarget* GetLabelExtractorTarget(ATL.LabelExtractorHolder* self)
    {
        return (ATL.LabelExtractorTarget*)self->field_0;
    }

    internal unsafe static OnAir.PlugIn.ILabelExtractor** CastToLabelExtractor(ATL.LabelExtractorHolder* self)
    {
        return (OnAir.PlugIn.ILabelExtractor**)self;
    }

    internal unsafe static ATL.ResetHolder* ResetHolderValue(ATL.ResetHolder* result)
    {
        result->field_0 = 0L;
        return result;
    }

    internal unsafe static ATL.ClassFactoryTarget* GetClassFactoryTarget(ATL.ClassFactoryOwner* self)
    {
        return self->field_0;
    }

    internal unsafe static IClassFactory** CastToClassFactory(ATL.ClassFactoryOwner* self)
    {
        // The holder's address is handed out as an interface slot that a creation call can fill.
        return (IClassFactory**)self;
    }

    internal unsafe static void DestroyListNodePointer(std.ListNodePointer* self)
    {
        DestroyListNodeChain(self);
    }

    internal unsafe static int LoadCommandBarImage(WTL.CommandBarBase* self, ATL._U_STRINGorID image)
    {
        // Loads the images using fixed defaults: false, zero and null values for the remaining
        // parameters.
        return LoadCommandBarImages(self, image, false, 0u, 0L, 0);
    }

    internal unsafe static int CompareWithString(ATL.StringBase* self, char* psz)
    {
        // A null string is not allowed. ThrowComError is called with a fixed code before _wcsicmp
        // can read the string.
        if (psz == null)
        {
            ThrowComError(-2147467259);
        }
        // Case-insensitive: the result is negative, zero or positive, and "Abc" against "abc"
        // gives zero.
        return _wcsicmp(self->field_0, psz);
    }

    internal unsafe static ATL.CacheHolderA* ResetCacheHolderA(ATL.CacheHolderA* result)
    {
        // Both cache holder variants reset through the same ResetCache routine.
        ResetCache((ATL.CacheBase*)result);
        return result;
    }

    internal unsafe static ATL.CacheHolderB* ResetCacheHolderB(ATL.CacheHolderB* result)
    {
        ResetCache((ATL.CacheBase*)result);
        return result;
    }

    internal unsafe static void SwapAddInInstallers(ATL.AddInInstallerHolder* self, ATL.AddInInstallerHolder* other)
    {
        // Swaps the raw interface pointers through a temporary. No reference-count calls are made,
        // so each object keeps its count.
        OnAir.PlugIn.IAddInInstaller* field_ = self->field_0;
        self->field_0 = other->field_0;
        other->field_0 = field_;
    }

    internal unsafe static ATL.AddInInstallerHolder* ResetAddInInstaller(ATL.AddInInstallerHolder* result)
    {
        // Zeroes the interface pointer without releasing it, which only suits fresh storage.
        result->field_0 = null;
        return result;
    }

    internal unsafe static ATL.LabelExtractorHolder* ResetLabelExtractor(ATL.LabelExtractorHolder* result)
    {
        result->field_0 = null;
        return result;
    }

    internal unsafe static ATL.ClassFactoryOwner* ResetClassFactoryOwner(ATL.ClassFactoryOwner* result)
    {
        result->field_0 = null;
        return result;
    }

    internal unsafe static std.HandleBase* GetMapNodeOffset(std.MapNodeBase* self)
    {
        // Node value at offset 32, as for the map base.
        return (std.HandleBase*)(*(long*)self + 32L);
    }

    internal unsafe static long ReturnCommandOne(WTL.CommandTargetA* self, uint A_1, ulong A_2, long A_3, int* A_4)
    {
        // Both command handlers ignore all their inputs and return 1.
        return 1L;
    }

    internal unsafe static char* ReturnNullChars()
    {
        return null;
    }

    internal unsafe static long ReturnCommandTwo(WTL.CommandTargetB* pThis, uint A_1, ulong A_2, long A_3, int* A_4)
    {
        return 1L;
    }

    internal unsafe static char* ReturnNullCharsTwo()
    {
        return null;
    }

    internal unsafe static char* ReturnNullCharsThree()
    {
        return null;
    }

    internal unsafe static char* ReturnNullCharsFour()
    {
        return null;
    }

    internal unsafe static char* ReturnNullCharsFive()
    {
        return null;
    }

    internal unsafe static char* ReturnNullCharsSix()
    {
        return null;
    }

    internal unsafe static void EndDeferredWindowPosOne(WTL.DeferredWindowPosOne.CDeferWindowPos* self)
    {
        // Applies all positions queued since the matching Begin call; the handle must come from
        // BeginDeferredWindowPosOne.
        EndDeferWindowPos(self->field_0);
    }

    internal unsafe static WTL.DeferredWindowPosOne.CDeferWindowPos* BeginDeferredWindowPosOne(WTL.DeferredWindowPosOne.CDeferWindowPos* result, int nWindows)
    {
        // nWindows is a sizing hint for the queue. The returned handle is stored without a check,
        // and End must later consume it.
        result->field_0 = BeginDeferWindowPos(nWindows);
        return result;
    }

    internal unsafe static void EndDeferredWindowPosTwo(WTL.DeferredWindowPosTwo.CDeferWindowPos* self)
    {
        EndDeferWindowPos(self->field_0);
    }

    internal unsafe static WTL.DeferredWindowPosTwo.CDeferWindowPos* BeginDeferredWindowPosTwo(WTL.DeferredWindowPosTwo.CDeferWindowPos* result, int nWindows)
    {
        result->field_0 = BeginDeferWindowPos(nWindows);
        return result;
    }

    internal unsafe static long OnDeferredPosActivate(WTL.DeferredWindowPosTwo* pThis, uint A_1, ulong A_2, long A_3, int* A_4)
    {
        // Marks the control active and returns 0; bHandled is left as the caller set it.
        SetDeferredPosActiveTwo(pThis, true);
        return 0L;
    }

    internal unsafe static long OnDeferredPosCaptureRelease(WTL.DeferredWindowPosTwo* pThis, uint __unnamed000, ulong __unnamed001, long __unnamed002, int* bHandled)
    {
        // Releases mouse capture, then sets bHandled to 0 so other handlers in the chain still see
        // the message.
        ReleaseCapture();
        *bHandled = 0;
        return 1L;
    }

    internal unsafe static long OnDeferredPosDeactivate(WTL.DeferredWindowPosTwo* pThis, uint __unnamed000, ulong __unnamed001, long __unnamed002, int* bHandled)
    {
        // Marks the control inactive and, like the capture handler, leaves the message unhandled
        // for later handlers.
        SetDeferredPosActiveTwo(pThis, false);
        *bHandled = 0;
        return 1L;
    }

    internal unsafe static void OnDeferredPosRect(WTL.DeferredWindowPosTwo* pCtrl, tagRECT* pRect)
    {
        // Passes true as the third argument on every rectangle update.
        UpdateDeferredPosRectTwo(pCtrl, pRect, true);
    }

    internal unsafe static long OnDeferredPosActivateOne(WTL.DeferredWindowPosOne* pThis, uint A_1, ulong A_2, long A_3, int* A_4)
    {
        SetDeferredPosActiveOne(pThis, true);
        return 0L;
    }

    internal unsafe static long OnDeferredPosCaptureReleaseOne(WTL.DeferredWindowPosOne* pThis, uint __unnamed000, ulong __unnamed001, long __unnamed002, int* bHandled)
    {
        ReleaseCapture();
        *bHandled = 0;
        return 1L;
    }

    internal unsafe static long OnDeferredPosDeactivateOne(WTL.DeferredWindowPosOne* pThis, uint __unnamed000, ulong __unnamed001, long __unnamed002, int* bHandled)
    {
        SetDeferredPosActiveOne(pThis, false);
        *bHandled = 0;
        return 1L;
    }

    internal unsafe static void OnDeferredPosRectOne(WTL.DeferredWindowPosOne* self, tagRECT* pRect)
    {
        // Mirrors the other variant: each rectangle update is passed on with true.
        UpdateDeferredPosRectOne(self, pRect, true);
    }

    internal unsafe static char* ReturnNullCharsSeven()
    {
        return null;
    }

    internal static uint ReturnExStyle(uint dwExStyle)
    {
        // Returns the extended style unchanged, so zero stays zero.
        return dwExStyle;
    }

    internal static uint DefaultStyleOrValue(uint dwStyle)
    {
        uint result;
        // Zero selects a fixed default style and any non-zero value passes through; for example, 0
        // gives 1442840576 and 8 stays 8.
        if (dwStyle != 0)
        {
            result = dwStyle;
        }
        else
        {
            result = 1442840576u;
        }
        return result;
    }

    internal unsafe static int RemoveMenuItem(WTL.MenuWrapper* self, uint nPosition, uint nFlags)
    {
        // Acts on the wrapped menu handle; nFlags tells RemoveMenu whether nPosition is a position
        // or a command ID.
        return RemoveMenu(self->field_0, nPosition, nFlags);
    }

    internal unsafe static void SetWrapperItemAt(ATL.WrapperArray* self, int nIndex, HBITMAP__** t)
    {
        // The slot address is the array base plus 8 bytes per index, so index 3 lands 24 bytes in.
        // No bounds check is made.
        ATL.WrapperArray.Wrapper* wrapper = (ATL.WrapperArray.Wrapper*)(*(long*)self + nIndex * 8L);
        bool constructed = false;
        try
        {
            // A null slot is skipped, but the call still counts as constructed.
            if (wrapper != null)
            {
                *(HBITMAP__**)wrapper = *t;
            }
            // Set only after the write, so if the assignment throws, the finally block calls the
            // free helper for that slot.
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                // FreePointerSlot has an empty body, so this path releases nothing.
                FreePointerSlot((void*)wrapper, (HBITMAP__**)(*(long*)self + nIndex * 8L));
            }
        }
    }

    internal unsafe static ATL.WrapperArray.Wrapper* AssignWrapperItem(ATL.WrapperArray.Wrapper* result, HBITMAP__** _t)
    {
        *(HBITMAP__**)result = *_t;
        return result;
    }

    internal unsafe static void** CastToVoidPointerPointer(IClassFactory** pp)
    {
        return (void**)pp;
    }

    internal unsafe static std.PointerWrapper* ReturnPointerWrapper(std.PointerWrapper* self)
    {
        return self;
    }

    internal unsafe static void* AllocatePointerSlot(ulong self, HBITMAP__** p)
    {
        // Returns the given slot and ignores the size; nothing is allocated.
        return p;
    }

    internal unsafe static void FreePointerSlot(void* self, HBITMAP__** p)
    {
    }

    internal unsafe static Dispatch.DelegateHolder* ReturnDelegateHolder(Dispatch.DelegateHolder* self)
    {
        return self;
    }

    internal unsafe static OnAir.CMainFrame** ReturnMainFrameRef(OnAir.CMainFrame** self)
    {
        return self;
    }

    internal unsafe static std.HandlerFunction* ReturnHandlerFunction(std.HandlerFunction* self)
    {
        return self;
    }

    internal unsafe static ATL.UploaderHolder* ReturnUploaderHolder(ATL.UploaderHolder* self)
    {
        return self;
    }

    internal unsafe static ATL.UploaderTarget* ReturnUploaderTarget(ATL.UploaderTarget* self)
    {
        return self;
    }

    internal unsafe static OnAir.UploaderViewModel* ReturnUploaderViewModel(OnAir.UploaderViewModel* self)
    {
        return self;
    }

    internal unsafe static void** CastToVoidPointerInstaller(OnAir.PlugIn.IAddInInstaller** pp)
    {
        return (void**)pp;
    }

    internal unsafe static ATL.ClassFactoryHolder* ReturnClassFactoryHolder(ATL.ClassFactoryHolder* self)
    {
        return self;
    }

    internal unsafe static OnAir.AddInLabelExtractor* ReturnAddInLabelExtractor(OnAir.AddInLabelExtractor* self)
    {
        return self;
    }

    internal unsafe static OnAir.bs.__l14.ViewModelHolder* ReturnViewModelHolder(OnAir.bs.__l14.ViewModelHolder* self)
    {
        return self;
    }

    internal unsafe static std.ConstPointer* ReturnConstPointer(std.ConstPointer* self)
    {
        return self;
    }

    internal unsafe static void DeleteDeleterBlock(std.DeleterBlock* self, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool _Dealloc)
    {
        if (_Dealloc)
        {
            // Same rule as DeleteFunctorBlock: a 40-byte block is freed only when _Dealloc is
            // true.
            delete((void*)self, 40uL);
        }
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool IsHandlerFunctionValid(std.HandlerFunction* self)
    {
        return true;
    }

    internal unsafe static std.HandlerFunction* ReturnHandlerFunctionRef(std.HandlerFunction* self)
    {
        return self;
    }

    internal unsafe static void InvokeUploaderUpdate(OnAir.UploaderViewModel* self, ATL.UploaderHolder* A_1, ATL.UploaderTarget* A_2)
    {
        // Both holders are dereferenced and passed by value, so UpdateUploader receives copies of
        // their contents.
        UpdateUploader(self, *A_1, *A_2);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool IsViewModelHolderValid(OnAir.bs.__l14.ViewModelHolder* self)
    {
        return true;
    }

    internal unsafe static OnAir.bs.__l14.ViewModelHolder* ReturnViewModelHolderRef(OnAir.bs.__l14.ViewModelHolder* self)
    {
        return self;
    }

    internal unsafe static OnAir.bs.__l14.ViewModelHolder* ReturnViewModelHolderValue(OnAir.bs.__l14.ViewModelHolder* self)
    {
        return self;
    }

    internal unsafe static OnAir.PlugIn.LabelExtractorFactory.Options* ReturnLabelExtractorOptions(OnAir.PlugIn.LabelExtractorFactory.Options* self)
    {
        return self;
    }

    internal unsafe static std.HandlerFunction* ReturnHandlerFunctionValue(std.HandlerFunction* self)
    {
        return self;
    }

    internal unsafe static void InvokeHandlerFunction(std.HandlerFunction* _Func, Object** a)
    {
        // Both handler invoke helpers forward to InvokeHandlerFunctionCore with the same
        // arguments.
        InvokeHandlerFunctionCore(_Func, a);
    }

    internal unsafe static std.AllocatorFacade* ReturnAllocatorFacade(std.AllocatorFacade* self)
    {
        return self;
    }

    internal unsafe static OnAir.PlugIn.ILabelExtractor* GetLabelExtractorInterface(ATL.LabelExtractorHolder* self)
    {
        // Returns the stored extractor interface without adding a reference.
        return self->field_0;
    }

    internal unsafe static void* CastToVoidUploaderViewModel(OnAir.UploaderViewModel* _Ptr)
    {
        return _Ptr;
    }

    internal unsafe static void* CastToVoidLabelExtractor(OnAir.AddInLabelExtractor* _Ptr)
    {
        return _Ptr;
    }

    internal unsafe static OnAir.bs.__l14.ViewModelHolder* ReturnViewModelHolderPointer(OnAir.bs.__l14.ViewModelHolder* self)
    {
        return self;
    }

    internal unsafe static void InvokeHandlerFunctionAlt(std.HandlerFunction* _Obj, Object** _Arg1)
    {
        InvokeHandlerFunctionCore(_Obj, _Arg1);
    }

    internal unsafe static std.HandlerFunction* ReturnHandlerFunctionPointer(std.HandlerFunction* self)
    {
        return self;
    }

    internal unsafe static void SwapObjectPointers(Object** zLeft, Object** zRight)
    {
        // A standard three-step swap through a temporary. No ownership changes.
        Object* obj = *zLeft;
        *zLeft = *zRight;
        *zRight = obj;
    }

    internal unsafe static std.ObjectRefHolder* AssignMainFrameHolder(std.ObjectRefHolder* result, OnAir.CMainFrame** A_1)
    {
        // Stores the frame pointer read through A_1.
        result->field_0 = *A_1;
        return result;
    }

    internal unsafe static Object** ReturnObjectPointerRef(Object** self)
    {
        return self;
    }

    internal unsafe static Dispatch.DelegateHolder* CastToDelegateHolder(std.ArrayIterator* self)
    {
        return (Dispatch.DelegateHolder*)self;
    }

    internal unsafe static OnAir.CMainFrame** ReturnMainFrameTag(OnAir.CMainFrame** _Tid, std.ObjectCell* A_1)
    {
        return _Tid;
    }

    internal unsafe static std.TupleArgA* CastToTupleImpl(std.TupleBase* _Tuple)
    {
        return (std.TupleArgA*)_Tuple;
    }

    internal unsafe static OnAir.CMainFrame** ReturnMainFrameTag2(OnAir.CMainFrame** _Tid, std.ObjectCell* A_1)
    {
        return _Tid;
    }

    internal unsafe static void* AllocateUintSlot(ulong __unnamed000, uint* p)
    {
        // Returns p as the place to construct into; no memory is obtained.
        return p;
    }

    internal unsafe static void FreeUintSlot(void* self, uint* p)
    {
    }

    internal unsafe static ATL.MessageHookBase.HookIntHolder* AssignHookInt(ATL.MessageHookBase.HookIntHolder* result, uint* _t)
    {
        *(uint*)result = *_t;
        return result;
    }

    internal unsafe static void* AllocateHookDataSlot(ulong __unnamed000, WTL.CCommandBarCtrlBase._MsgHookData** p)
    {
        return p;
    }

    internal unsafe static void FreeHookDataSlot(void* self, WTL.CCommandBarCtrlBase._MsgHookData** p)
    {
    }

    internal unsafe static ATL.MessageHookBase.HookPointerHolder* AssignHookPointer(ATL.MessageHookBase.HookPointerHolder* result, WTL.CCommandBarCtrlBase._MsgHookData** _t)
    {
        *(WTL.CCommandBarCtrlBase._MsgHookData**)result = *_t;
        return result;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool AreKeysEqual(uint* k1, uint* k2)
    {
        // Keys are equal only when the two integers match exactly.
        return (byte)((*k1 == *k2) ? 1u : 0u) != 0;
    }

    internal unsafe static void DestroyMessageHook(ATL.MessageHookBase* self)
    {
        ReleaseMessageHook(self);
    }

    internal unsafe static void* DestroyMessageHookFree(ATL.MessageHookBase* self, uint flags)
    {
        // The hook is always released first. The 24-byte block is freed only when bit 0 of flags is
        // set, so 1 frees it while 0 or 2 do not.
        ReleaseMessageHook(self);
        if ((flags & 1u) != 0)
        {
            delete((void*)self, 24uL);
        }
        // self is returned whether or not it was freed, so after a freeing call the pointer must
        // not be dereferenced.
        return self;
    }

    internal unsafe static long OnCommandBarCommand(WTL.CommandBarBase* pThis, uint __unnamed000, ulong wParam, long __unnamed002, int* __unnamed003)
    {
        // wParam is narrowed to int, keeping only its low 32 bits, and passed as the command with
        // false as the last argument.
        HandleCommandBarCommand(pThis, (int)wParam, false);
        return 0L;
    }
}
