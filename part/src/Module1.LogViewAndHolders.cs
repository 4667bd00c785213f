/*
 * Supplies the low-level pieces that container and owner types call into: counted array
 * allocation, matching sized frees, and single-owner holders for the scanner, pipeline loader and
 * network-information handler. Array allocators reject counts whose byte size would overflow a
 * ulong, send requests of 4096 bytes or more to rmj and smaller ones to @new, and return null for
 * zero. Each holder keeps one pointer in its first field, and its Replace, MoveAssign, Release and
 * Destroy methods rewrite that field so that one holder frees each object. Freeing always runs the
 * object's teardown call (ablv, vkm or ablq) before handing its bytes to delete. The rest are
 * checked memory copies, COM date storage, 16-bit character and sentinel helpers, pointer
 * comparisons and the mapping of open-mode bits to protection flags.
 */
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
    internal static unsafe std.awd* AllocateNodeArray(std.awh* self, ulong _Count)
    {
        // 384307168202282325 is the largest count whose product with 48 (18446744073709551600)
        // still fits in a ulong, so any larger count goes to rmw instead of reaching a multiply
        // that would wrap to a small size.
        if (_Count > 384307168202282325uL)
        {
            rmw();
        }

        ulong _Bytes;
        _Bytes = unchecked(_Count * 48uL);
        void* _Ptr;
        // Large requests take the rmj path and smaller non-zero ones take @new. Zero is kept as
        // its own case so an empty array needs no allocation at all.
        if (_Bytes >= 4096uL)
        {
            _Ptr = rmj(_Bytes);
        }
        else if (0uL != _Bytes)
        {
            _Ptr = @new(_Bytes);
        }
        else
        {
            _Ptr = null;
        }
        return (std.awd*)_Ptr;
    }

    /// <summary>
    /// Same sizing rules as AllocateNodeArray, for 48-byte map nodes. DeallocateMapNode48 and
    /// DeallocateMapNodeAlt release single nodes from here.
    /// </summary>
    internal static unsafe std.awt* AllocateMapNodeArray(std.awk* self, ulong _Count)
    {
        if (_Count > 384307168202282325uL)
        {
            rmw();
        }

        ulong _Bytes;
        _Bytes = unchecked(_Count * 48uL);
        void* _Ptr;
        if (_Bytes >= 4096uL)
        {
            _Ptr = rmj(_Bytes);
        }
        else if (0uL != _Bytes)
        {
            _Ptr = @new(_Bytes);
        }
        else
        {
            _Ptr = null;
        }
        return (std.awt*)_Ptr;
    }

    /// <summary>
    /// Forwards _First, _Last and _Dest to xqd, treating self as the log allocator, and drops xqd's
    /// result. CopyLogRangeTo is the variant that returns it.
    /// </summary>
    internal static unsafe void CopyLogRange(std.avv* self, CLogView.LogInfo* _First, CLogView.LogInfo* _Last,
                               CLogView.LogInfo* _Dest)
    {
        xqd(_First, _Last, _Dest, (std.awb*)self);
        return;
    }

    internal static unsafe CLogView.LogInfo* CopyLogRangeTo(std.avv* self, CLogView.LogInfo* _First, CLogView.LogInfo* _Last,
                                            CLogView.LogInfo* _Dest)
    {
        return xqd(_First, _Last, _Dest, (std.awb*)self);
    }

    /// <summary>
    /// Reports the same ceiling that AllocateLogInfoArray and ScaleLogInfoSize enforce, so a caller
    /// can check a count before asking for storage.
    /// </summary>
    internal static unsafe ulong GetLogMaxSize(std.avv* self)
    {
        return 192153584101141162uL;
    }

    internal static unsafe CLogView.LogInfo* AllocateLogInfoArray(std.awb* self, ulong _Count)
    {
        // 192153584101141162 times 96 is 18446744073709551552, the largest multiple of 96 within a
        // ulong, so this bound keeps the byte count from overflowing.
        if (_Count > 192153584101141162uL)
        {
            rmw();
        }

        ulong _Bytes;
        _Bytes = unchecked(_Count * 96uL);
        void* _Ptr;
        if (_Bytes >= 4096uL)
        {
            _Ptr = rmj(_Bytes);
        }
        else if (0uL != _Bytes)
        {
            _Ptr = @new(_Bytes);
        }
        else
        {
            _Ptr = null;
        }
        return (CLogView.LogInfo*)_Ptr;
    }

    internal static unsafe std.awb* PassThroughLogBase(std.awb* self)
    {
        return self;
    }

    internal static unsafe std.awb* CastToLogBase(std.avv* self)
    {
        return (std.awb*)self;
    }

    /// <summary>
    /// The tag only selects this overload. The copy itself is the same xqd call that CopyLogRange
    /// makes.
    /// </summary>
    internal static unsafe void CopyLogRangeWithTag(std.avv* self, CLogView.LogInfo* _First, CLogView.LogInfo* _Last,
                               CLogView.LogInfo* _Dest, std.lu tag)
    {
        xqd(_First, _Last, _Dest, (std.awb*)self);
        return;
    }

    internal static unsafe ulong GetLogMaxCount(std.awb* allocator)
    {
        return 192153584101141162uL;
    }

    internal static unsafe std.awb* CastToLogBaseView(std.awm* self)
    {
        return (std.awb*)self;
    }

    internal static unsafe uint* ReturnUIntPointer(uint* _Arg)
    {
        return _Arg;
    }

    internal static unsafe Dispatch.ei* ReturnDeiPointer(Dispatch.ei* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void* LogInfoToVoidPointer(CLogView.LogInfo* _It)
    {
        return (void*)_It;
    }

    internal static unsafe f.__l5.avu* ReturnAvuPointer(f.__l5.avu* _Arg)
    {
        return _Arg;
    }

    internal static unsafe bl.__l2.avl* ReturnAvlPointer(bl.__l2.avl* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Frees one node, passing sizeof(std.awd) to delete as the byte count of the sized release.
    /// </summary>
    internal static unsafe void DeallocateNode48(std.awh* _Al, std.awd* _Ptr)
    {

        {
            void* _PVoid;
            ulong _Bytes = unchecked((ulong)(sizeof(std.awd)));
            _PVoid = (void*)_Ptr;
            delete(_PVoid, _Bytes);
        }

        return;
    }

    internal static unsafe void DeallocateMapNode48(std.awk* _Al, std.awt* _Ptr)
    {

        {
            void* _PVoid;
            ulong _Bytes = unchecked((ulong)(sizeof(std.awt)));
            _PVoid = (void*)_Ptr;
            delete(_PVoid, _Bytes);
        }

        return;
    }

    internal static unsafe Standard.ca.__l2.awc* ReturnAwcPointer(Standard.ca.__l2.awc* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.awi* ReturnAwiPointer(std.awi* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.awl* ReturnAwlPointer(std.awl* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Copies the node pointer stored at source into _Obj. Source keeps its value, so afterwards
    /// both slots refer to the same node.
    /// </summary>
    internal static unsafe void AssignNodePointer(std.awd** _Obj, std.awd** source)
    {
        *_Obj = unchecked(*(std.awd**)source);
        return;
    }

    internal static unsafe void AssignMapNodePointer(std.awt** _Obj, std.awt** source)
    {
        *_Obj = unchecked(*(std.awt**)source);
        return;
    }

    internal static unsafe std.awe* ReturnAwePointer(std.awe* _Val)
    {
        return _Val;
    }

    internal static unsafe CLogView.LogInfo* DereferenceLogInfo(CLogView.LogInfo** _It)
    {
        return *_It;
    }

    /// <summary>
    /// Returns the byte size for _Count log records after the same bound check as
    /// AllocateLogInfoArray. Example: _Count 10 gives 960.
    /// </summary>
    internal static ulong ScaleLogInfoSize(ulong _Count)
    {
        if (_Count > 192153584101141162uL)
        {
            rmw();
        }

        return unchecked(_Count * 96uL);
    }

    /// <summary>
    /// Returns a null iterator whatever _Where holds.
    /// </summary>
    internal static unsafe std.vj* NullIteratorFromWhere(std.awy* self, void* _Where)
    {
        return unchecked((std.vj*)((std.vj*)null));
    }

    /// <summary>
    /// Frees the header's own sizeof(std.awz) bytes only when _Dealloc is true. With false, nothing
    /// happens and the storage stays with its owner.
    /// </summary>
    internal static unsafe void DestroyHeaderNode(std.awz* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
    {
        if (_Dealloc)
        {

            {
                void* _PVoid;
                ulong _Bytes = unchecked((ulong)(sizeof(std.awz)));
                _PVoid = (void*)self;
                delete(_PVoid, _Bytes);
            }
        }

        return;
    }

    /// <summary>
    /// xrq runs first, while self is still valid memory. Only after that, and only when _Dealloc is
    /// true, is the object's storage given to delete.
    /// </summary>
    internal static unsafe void DestroyTreeHeader(std.axa* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
    {
        xrq(self, 0U);
        if (_Dealloc)
        {

            {
                void* _PVoid;
                ulong _Bytes = unchecked((ulong)(sizeof(std.axa)));
                _PVoid = (void*)self;
                delete(_PVoid, _Bytes);
            }
        }

        return;
    }

    internal static unsafe CallableB* NullTreeIterator(std.axa* self, void* _Where)
    {
        return unchecked((CallableB*)((CallableB*)null));
    }

    internal static unsafe uint* ReturnUIntPointerTagged(uint* _Val, Dispatch.ei* tag)
    {
        return _Val;
    }

    /// <summary>
    /// Both values are read as int and cast to uint, so the comparison is unsigned. Example: a
    /// stored -1 counts as 4294967295 and is not less than 1.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool LessThanUInt(std.awi* self, uint* _Left, uint* _Right)
    {
        return unchecked((byte)((uint)(*(int*)_Left) < (uint)(*(int*)_Right) ? 1 : 0) != 0);
    }

    internal static unsafe std.awi* CastToAwi(std.avz* self)
    {
        return (std.awi*)self;
    }

    internal static unsafe std.awh* ReturnAwhPointer(std.awh* self)
    {
        return self;
    }

    internal static unsafe std.awk* ReturnAwkPointer(std.awk* self)
    {
        return self;
    }

    internal static unsafe void ReleaseAxgNode(std.axg* self)
    {
        xru((std.axc*)self);
        return;
    }

    internal static unsafe std.awi* CastToAwiFromAwr(std.awr* self)
    {
        return (std.awi*)self;
    }

    internal static unsafe ulong GetMaxAllocationCount384(std.avz* self)
    {
        return 384307168202282325uL;
    }

    internal static unsafe std.awh* CastToAwh(std.avz* self)
    {
        return (std.awh*)self;
    }

    internal static unsafe ulong GetMaxNodeCount(std.awh* allocator)
    {
        return 384307168202282325uL;
    }

    internal static unsafe std.awh* CastToAwhFromAwn(std.awn* self)
    {
        return (std.awh*)self;
    }

    internal static unsafe std.avw* ReturnAvwPointer(std.avw* _Arg)
    {
        return _Arg;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsAvuValid(f.__l5.avu* _Arg)
    {
        return unchecked(true);
    }

    internal static unsafe f.__l5.avu* ReturnAvuPointerCopy(f.__l5.avu* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Treats the guard's first pointer-sized field as the owned block. A zero address means
    /// nothing is held; otherwise the block is freed with a fixed size of 112 bytes.
    /// </summary>
    internal static unsafe void ReleaseGuardNode112(std.ci.__l2._Guard_type* self)
    {
        {
            ulong _Addr;
            _Addr = unchecked((ulong)(*(void**)self));
            if (0uL != _Addr)
            {

                {
                    void* _PVoid;
                    ulong _Bytes = 112uL;
                    _PVoid = (void*)_Addr;
                    delete(_PVoid, _Bytes);
                }
            }
        }

        return;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsAvlValid(bl.__l2.avl* _Arg)
    {
        return unchecked(true);
    }

    internal static unsafe bl.__l2.avl* ReturnAvlPointerCopy(bl.__l2.avl* _Arg)
    {
        return _Arg;
    }

    internal static unsafe uint* CastToUIntPointer(std.avx* _Val)
    {
        return unchecked((uint*)_Val);
    }

    /// <summary>
    /// Writes the value at _New_val into _Val and returns what _Val held before, so the caller
    /// receives the previous node pointer.
    /// </summary>
    internal static unsafe std.awd* ExchangeNodePointer(std.awd** _Val, std.awd** _New_val)
    {
        {
            std.awd* _Result;
            _Result = unchecked(*(std.awd**)_Val);
            *_Val = unchecked(*(std.awd**)_New_val);
            return _Result;
        }
    }

    internal static unsafe void ResetNodePointer(std.awd** _Obj)
    {
        return;
    }

    internal static unsafe std.awt* ExchangeMapNodePointer(std.awt** _Val, std.awt** _New_val)
    {
        {
            std.awt* _Result;
            _Result = unchecked(*(std.awt**)_Val);
            *_Val = unchecked(*(std.awt**)_New_val);
            return _Result;
        }
    }

    internal static unsafe void DeallocateMapNodeAlt(std.awk* _Al, std.awt* _Ptr)
    {

        {
            void* _PVoid;
            ulong _Bytes = unchecked((ulong)(sizeof(std.awt)));
            _PVoid = (void*)_Ptr;
            delete(_PVoid, _Bytes);
        }

        return;
    }

    internal static unsafe void ResetMapNodePointer(std.awt** _Obj)
    {
        return;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsAwcValid(Standard.ca.__l2.awc* _Arg)
    {
        return unchecked(true);
    }

    internal static unsafe Standard.ca.__l2.awc* ReturnAwcPointerCopy(Standard.ca.__l2.awc* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Same guard release as ReleaseGuardNode112, with a fixed 80-byte size. ReleaseGuardNodeCj80
    /// repeats it for another guard type.
    /// </summary>
    internal static unsafe void ReleaseGuardNode80(std.ck.__l2._Guard_type* self)
    {
        {
            ulong _Addr;
            _Addr = unchecked((ulong)(*(void**)self));
            if (0uL != _Addr)
            {

                {
                    void* _PVoid;
                    ulong _Bytes = 80uL;
                    _PVoid = (void*)_Addr;
                    delete(_PVoid, _Bytes);
                }
            }
        }

        return;
    }

    internal static unsafe std.awd** ReturnNodePointerPointer(std.awd** _Val)
    {
        return unchecked((std.awd**)_Val);
    }

    internal static unsafe void* NodePointerToVoid(std.awd** _It)
    {
        return unchecked((void*)((std.awd**)_It));
    }

    internal static unsafe std.awd** ReturnNodePointerPointerArg(std.awd** _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.awt** ReturnMapNodePointerPointer(std.awt** _Val)
    {
        return unchecked((std.awt**)_Val);
    }

    internal static unsafe void* MapNodePointerToVoid(std.awt** _It)
    {
        return unchecked((void*)((std.awt**)_It));
    }

    internal static unsafe std.awt** ReturnMapNodePointerPointerArg(std.awt** _Arg)
    {
        return _Arg;
    }

    internal static unsafe CLogView.LogInfo* ReturnLogInfoPointer2(CLogView.LogInfo* _Arg)
    {
        return _Arg;
    }

    internal static unsafe Standard.ca.__l2.awc* ReturnAwcPointerVal(Standard.ca.__l2.awc* _Val)
    {
        return unchecked((Standard.ca.__l2.awc*)_Val);
    }

    internal static unsafe void ReleaseGuardNodeCj80(std.cj.__l2._Guard_type* self)
    {
        {
            ulong _Addr;
            _Addr = unchecked((ulong)(*(void**)self));
            if (0uL != _Addr)
            {

                {
                    void* _PVoid;
                    ulong _Bytes = 80uL;
                    _PVoid = (void*)_Addr;
                    delete(_PVoid, _Bytes);
                }
            }
        }

        return;
    }

    internal static unsafe bl.__l2.avl* ReturnAvlPointerVal(bl.__l2.avl* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Dereferences each argument pointer and passes the values to xld in the same order.
    /// </summary>
    internal static unsafe void InvokeAvlWithArgs(bl.__l2.avl* _Func, int* eval, sbyte** format, int* value1, char** value2)
    {
        xld(_Func, *(int*)eval, *(sbyte**)format, *(int*)value1, *(char**)value2);
        return;
    }

    internal static unsafe f.__l5.avu* ReturnAvuPointerVal(f.__l5.avu* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Unlike the other guard releases, the byte count here comes from sizeof(std.axa) rather than
    /// a literal, so it follows that type's layout.
    /// </summary>
    internal static unsafe void ReleaseGuardNode112Cg(std.cg.__l2._Guard_type* self)
    {
        {
            ulong _Addr;
            _Addr = unchecked((ulong)(*(void**)self));
            if (0uL != _Addr)
            {

                {
                    void* _PVoid;
                    ulong _Bytes = unchecked((ulong)(sizeof(std.axa)));
                    _PVoid = (void*)_Addr;
                    delete(_PVoid, _Bytes);
                }
            }
        }

        return;
    }

    /// <summary>
    /// Like ExchangeNodePointer, except that the replacement arrives as an untyped pointer and is
    /// cast to a node pointer before it is stored.
    /// </summary>
    internal static unsafe std.awd* ExchangeNodePointerFromVoid(std.awd** _Val, void** _New_val)
    {
        {
            std.awd* _Result;
            _Result = unchecked(*(std.awd**)_Val);
            *_Val = unchecked((std.awd*)*(void**)_New_val);
            return _Result;
        }
    }

    internal static unsafe std.auu* ReturnAuuPointer(std.auu* self)
    {
        return self;
    }

    internal static unsafe std.awd** ReturnNodePointerPointerArg2(std.awd** _Arg)
    {
        return _Arg;
    }

    internal static unsafe void AssignNodePointerAlt(std.awd** _Obj, std.awd** source)
    {
        *_Obj = unchecked(*(std.awd**)source);
        return;
    }

    internal static unsafe std.awd** ReturnNodePointerPointerArg3(std.awd** _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.axi* ReturnAxiPointer(std.axi* _Val)
    {
        return _Val;
    }

    internal static unsafe void NoOpAxiRelease(std.awk* allocator, std.axi* _Ptr)
    {
        return;
    }

    internal static unsafe CLogView.LogInfo* ReturnLogInfoPointerArg(CLogView.LogInfo* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Passes a single destination and source record to aezc, whereas the range copies go through
    /// xqd.
    /// </summary>
    internal static unsafe void CopyLogRangeDirect(std.awb* allocator, CLogView.LogInfo* _Ptr, CLogView.LogInfo* source)
    {
        aezc(_Ptr, source);
        return;
    }

    internal static unsafe Standard.ca.__l2.awc* ReturnAwcPointerArg(Standard.ca.__l2.awc* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void InvokeAvlWithArgsAlt(bl.__l2.avl* _Obj, int* _Arg1, sbyte** format, int* value1, char** value2)
    {
        xld(_Obj, *(int*)_Arg1, *(sbyte**)format, *(int*)value1, *(char**)value2);
        return;
    }

    internal static unsafe bl.__l2.avl* ReturnAvlPointerArg(bl.__l2.avl* _Arg)
    {
        return _Arg;
    }

    internal static unsafe f.__l5.avu* ReturnAvuPointerArg(f.__l5.avu* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void* AvxToVoidPointer(std.avx* _It)
    {
        return unchecked((void*)_It);
    }

    /// <summary>
    /// The checks run in a fixed order. A zero _SourceSize returns 0 before any pointer is
    /// examined, so null pointers are accepted for empty copies. A null destination or null source
    /// then returns 22, and a destination smaller than the source returns 34; each of these first
    /// stores the code in errno and calls _invalid_parameter_noinfo.
    /// </summary>
    internal static unsafe int CopyMemorySafe5(void* _Destination, ulong _DestinationSize, void* _Source, ulong _SourceSize)
    {
        if (_SourceSize == 0)
        {
            return unchecked((int)(0));
        }
        if (_Destination == null)
        {
            *_errno() = unchecked((int)(22));
            _invalid_parameter_noinfo();

            return unchecked((int)(22));
        }
        if (_Source == null)
        {
            *_errno() = unchecked((int)(22));
            _invalid_parameter_noinfo();

            return unchecked((int)(22));
        }
        // Example: _DestinationSize 8 with _SourceSize 16 returns 34 and copies nothing, while 16
        // with 16 copies all 16 bytes and returns 0.
        if (_DestinationSize < _SourceSize)
        {
            *_errno() = unchecked((int)(34));
            _invalid_parameter_noinfo();

            return unchecked((int)(34));
        }

        // memmove copies correctly even when the source and destination ranges overlap.
        memmove(_Destination, _Source, _SourceSize);

        return unchecked((int)(0));
    }

    internal static unsafe void InvokeQtnCleanup()
    {
        qtn();
        return;
    }

    /// <summary>
    /// Stores the date as a double in the first eight bytes of self and returns self so calls can
    /// be chained. GetComDate reads the same field back.
    /// </summary>
    internal static unsafe CComDATE* SetComDate(CComDATE* self, double dtSrc)
    {
        *(double*)self = unchecked(dtSrc);
        return self;
    }

    internal static unsafe double GetComDate(CComDATE* self)
    {
        return unchecked(*(double*)self);
    }

    /// <summary>
    /// Allocates nothing and returns _Where unchanged, so the caller must already own at least size
    /// bytes at that address.
    /// </summary>
    internal static unsafe void* PlacementAllocate(ulong size, void* _Where, ai.__clr_placement_new_t tag)
    {
        return _Where;
    }

    /// <summary>
    /// Writes result into the first int field and returns self for chaining.
    /// </summary>
    internal static unsafe check_failed* SetCheckFailedResult(check_failed* self, int result)
    {
        *(int*)self = unchecked(result);
        return self;
    }

    internal static unsafe void ReleaseQpNode(std.qp* self)
    {
        yff((std.um*)self);
        return;
    }

    /// <summary>
    /// Compares addresses only, so two distinct objects with equal contents still give false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsSameObject(ObjectBase* self, Object* obj)
    {
        return unchecked((byte)((nint)obj == (nint)self ? 1 : 0) != 0);
    }

    internal static unsafe void* GetNullHandle()
    {
        return unchecked((void*)((void*)null));
    }

    internal static unsafe void CloseNativeHandle(void* value)
    {
        CloseHandle(value);
        return;
    }

    internal static unsafe void ReleaseAedNode(std.aed* self)
    {
        yhq((std.uj*)self, (std.vr*)self);
        return;
    }

    internal static unsafe void ReleaseTvNode(std.tv* self)
    {
        svi((ValueSlot*)self, (NodeAllocator3*)self);
        return;
    }

    internal static unsafe void ReleaseAxxNode(std.axx* self)
    {
        yhn((std.uv*)self, (std.vu*)self);
        return;
    }

    /// <summary>
    /// The status is whatever usb returns for description.
    /// </summary>
    internal static unsafe int GetUploadStatus(OnAir.UploaderViewModel* self, StringBase* description)
    {
        return unchecked(usb(description));
    }

    /// <summary>
    /// Reads the chunk's first pointer-sized field as a media group pointer. No ownership moves.
    /// </summary>
    internal static unsafe OnAir.Model.MediaGroup* GetMediaGroupFromAxy(PoolChunk* self)
    {
        return *(OnAir.Model.MediaGroup**)self;
    }

    internal static unsafe void ReleaseAxyNode(PoolChunk* self)
    {
        yee(self);
        return;
    }

    /// <summary>
    /// Reads the holder's first field as the handler pointer without taking ownership.
    /// </summary>
    internal static unsafe NetworkInformationHandler* GetNetworkHandlerFromAyd(std.ayd* self)
    {
        return *(NetworkInformationHandler**)self;
    }

    /// <summary>
    /// Reads the handler pointer from the holder's first field. When it is non-null, ablq tears the
    /// handler down and its sizeof(NetworkInformationHandler) bytes are freed; a null pointer does
    /// nothing.
    /// </summary>
    internal static unsafe void DestroyNetworkHandler(std.ayd* self)
    {

        {
            NetworkInformationHandler* _Ptr1;
            NetworkInformationHandler* _Addr =
                unchecked((NetworkInformationHandler*)(*(std.ayd**)self));
            if (_Addr != null)
            {
                _Ptr1 = _Addr;
                ablq(_Ptr1);

                {
                    void* _PVoid;
                    ulong _Bytes = unchecked((ulong)(sizeof(NetworkInformationHandler)));
                    _PVoid = (void*)_Ptr1;
                    delete(_PVoid, _Bytes);
                }
            }
        }

        return;
    }

    /// <summary>
    /// Returns the fixed code 2147500033 whatever the arguments are.
    /// </summary>
    internal static unsafe int ReturnNotImplemented(Standard.sg* self, uint* first, uint* second)
    {
        return unchecked((int)(2147500033));
    }

    /// <summary>
    /// The new pointer is stored before the old loader is torn down, so during vkm and delete the
    /// holder already refers to _Ptr and never to memory being freed. A null previous value skips
    /// the teardown.
    /// </summary>
    internal static unsafe void ReplacePipelineLoader(std.aye* self, OnAir.PipelineLoader* _Ptr)
    {
        OnAir.PipelineLoader* _Tmp;
        _Tmp = *(OnAir.PipelineLoader**)self;
        *(OnAir.PipelineLoader**)self = unchecked(_Ptr);

        if (_Tmp != null)
        {
            vkm(_Tmp);

            {
                void* _PVoid;
                ulong _Bytes = unchecked((ulong)(sizeof(OnAir.PipelineLoader)));
                _PVoid = (void*)_Tmp;
                delete(_PVoid, _Bytes);
            }
        }

        return;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasPipelineLoader(std.aye* self)
    {

        // True exactly when the held loader pointer is non-null.
        bool _Bool_expr0_tmp;
        if (*(OnAir.PipelineLoader**)self == null)
        {
            _Bool_expr0_tmp = false;
        }
        else
        {
            _Bool_expr0_tmp = true;
        }
        return unchecked(_Bool_expr0_tmp);
    }

    internal static unsafe OnAir.PipelineLoader* GetPipelineLoader(std.aye* self)
    {
        return *(OnAir.PipelineLoader**)self;
    }

    /// <summary>
    /// Runs vkm on the held loader and then frees its sizeof(OnAir.PipelineLoader) bytes. A null
    /// holder does nothing.
    /// </summary>
    internal static unsafe void DestroyPipelineLoader(std.aye* self)
    {

        {
            OnAir.PipelineLoader* _Ptr1;
            OnAir.PipelineLoader* _Addr = unchecked((OnAir.PipelineLoader*)(*(std.aye**)self));
            if (_Addr != null)
            {
                _Ptr1 = _Addr;
                vkm(_Ptr1);

                {
                    void* _PVoid;
                    ulong _Bytes = unchecked((ulong)(sizeof(OnAir.PipelineLoader)));
                    _PVoid = (void*)_Ptr1;
                    delete(_PVoid, _Bytes);
                }
            }
        }

        return;
    }

    /// <summary>
    /// Same ordering as ReplacePipelineLoader: the holder takes _Ptr first, then the old scanner
    /// goes through ablv and delete.
    /// </summary>
    internal static unsafe void ReplaceScanner(std.ayf* self, OnAir.Scanner* _Ptr)
    {
        OnAir.Scanner* _Tmp;
        _Tmp = *(OnAir.Scanner**)self;
        *(OnAir.Scanner**)self = unchecked(_Ptr);

        if (_Tmp != null)
        {
            ablv(_Tmp);

            {
                void* _PVoid;
                ulong _Bytes = unchecked((ulong)(sizeof(OnAir.Scanner)));
                _PVoid = (void*)_Tmp;
                delete(_PVoid, _Bytes);
            }
        }

        return;
    }

    internal static unsafe OnAir.Scanner* GetScanner(std.ayf* self)
    {
        return *(OnAir.Scanner**)self;
    }

    /// <summary>
    /// Runs ablv on the held scanner and then frees it. A null holder is skipped.
    /// </summary>
    internal static unsafe void DestroyScanner(std.ayf* self)
    {

        {
            OnAir.Scanner* _Ptr1;
            OnAir.Scanner* _Addr = unchecked((OnAir.Scanner*)(*(std.ayf**)self));
            if (_Addr != null)
            {
                _Ptr1 = _Addr;
                ablv(_Ptr1);

                {
                    void* _PVoid;
                    ulong _Bytes = unchecked((ulong)(sizeof(OnAir.Scanner)));
                    _PVoid = (void*)_Ptr1;
                    delete(_PVoid, _Bytes);
                }
            }
        }

        return;
    }

    internal static unsafe void ReleaseUdNode(std.ud* self)
    {
        yhn((std.uv*)self, (std.vu*)self);
        return;
    }

    /// <summary>
    /// This accessor and GetSessionManager read the same first field of self, each under a
    /// different pointer type.
    /// </summary>
    internal static unsafe ATL.ayh* GetAtlAyh(ATL.aes* self)
    {
        return *(ATL.ayh**)self;
    }

    internal static unsafe IDCPSessionManagerNative* GetSessionManager(ATL.aes* self)
    {
        return *(IDCPSessionManagerNative**)self;
    }

    /// <summary>
    /// Loads the pointer in self's first field and steps 32 bytes past it. On a 64-bit process, 32
    /// / sizeof(std.qr*) is 4 elements, so a base address A yields A + 32.
    /// </summary>
    internal static unsafe std.qr** GetPhHeadPointer(std.ph* self)
    {
        return *(std.qr***)self + 32L / unchecked((nint)(sizeof(std.qr*)));
    }

    internal static unsafe void ReleaseSpNode(std.sp* self)
    {
        yhq((std.uj*)self, (std.vr*)self);
        return;
    }

    internal static unsafe void ReleaseSsNode(SmallBlock* self)
    {
        yff((std.um*)self);
        return;
    }

    internal static unsafe char* ReturnCharPointer(char* _Val)
    {
        return _Val;
    }

    internal static unsafe NodePointerHolder** GetPmHeadPointer(std.pm* self)
    {
        // Same 32-byte offset from the first field as GetPhHeadPointer, applied to
        // NodePointerHolder slots.
        return *(NodePointerHolder***)self + 32L / unchecked((nint)(sizeof(NodePointerHolder*)));
    }

    internal static unsafe std.ayl* CastToAyl(std.ayk* self)
    {
        return (std.ayl*)self;
    }

    /// <summary>
    /// Destroys and frees the passed handler, not one held by self. A null _Ptr is ignored.
    /// </summary>
    internal static unsafe void DestroyAylHandler(std.ayl* self, NetworkInformationHandler* _Ptr)
    {
        if (_Ptr != null)
        {
            ablq(_Ptr);

            {
                void* _PVoid;
                ulong _Bytes = unchecked((ulong)(sizeof(NetworkInformationHandler)));
                _PVoid = (void*)_Ptr;
                delete(_PVoid, _Bytes);
            }
        }

        return;
    }

    internal static unsafe Standard.aym* ReturnAymPointer(Standard.aym* self, sbyte* text, int length)
    {
        return self;
    }

    internal static unsafe std.ayo* CastToAyo(std.ayn* self)
    {
        return (std.ayo*)self;
    }

    /// <summary>
    /// Tears down the passed loader with vkm and frees it. A null _Ptr is ignored.
    /// </summary>
    internal static unsafe void DestroyAyoLoader(std.ayo* self, OnAir.PipelineLoader* _Ptr)
    {
        if (_Ptr != null)
        {
            vkm(_Ptr);

            {
                void* _PVoid;
                ulong _Bytes = unchecked((ulong)(sizeof(OnAir.PipelineLoader)));
                _PVoid = (void*)_Ptr;
                delete(_PVoid, _Bytes);
            }
        }

        return;
    }

    internal static unsafe std.ayq* CastToAyq(std.ayp* self)
    {
        return (std.ayq*)self;
    }

    /// <summary>
    /// Tears down the passed scanner with ablv and frees it. A null _Ptr is ignored.
    /// </summary>
    internal static unsafe void DestroyAyqScanner(std.ayq* self, OnAir.Scanner* _Ptr)
    {
        if (_Ptr != null)
        {
            ablv(_Ptr);

            {
                void* _PVoid;
                ulong _Bytes = unchecked((ulong)(sizeof(OnAir.Scanner)));
                _PVoid = (void*)_Ptr;
                delete(_PVoid, _Bytes);
            }
        }

        return;
    }

    internal static unsafe std.uv* CastToUvFromUd(std.ud* self)
    {
        return (std.uv*)self;
    }

    internal static unsafe std.vu* CastToVuFromUd(std.ud* self)
    {
        return (std.vu*)self;
    }

    /// <summary>
    /// Keeps only the node pointer, stored in the first field. EqualPh and NotEqualPh later compare
    /// exactly that field.
    /// </summary>
    internal static unsafe std.ph* InitPhFromNode(std.ph* self, std.ui* _Pnode, std.uj* _Plist)
    {
        *(std.ui**)self = unchecked(_Pnode);
        return self;
    }

    internal static unsafe std.uj* CastToUjFromSp(std.sp* self)
    {
        return (std.uj*)self;
    }

    internal static unsafe std.vr* CastToVrFromSp(std.sp* self)
    {
        return (std.vr*)self;
    }

    internal static ushort GetUShortSentinel()
    {
        // 65535 is the value that NormalizeUShortSentinel maps to zero.
        return unchecked(65535);
    }

    /// <summary>
    /// Returns the stored value, except that 65535 becomes 0. Example: 42 stays 42, and 65535
    /// becomes 0.
    /// </summary>
    internal static unsafe ushort NormalizeUShortSentinel(ushort* _Meta)
    {

        {
            ushort _Mask;
            _Mask = *_Meta;
            ushort _Expr0_tmp;
            if (_Mask == 65535)
            {
                _Expr0_tmp = unchecked((ushort)(0));
            }
            else
            {
                _Expr0_tmp = _Mask;
            }

            return _Expr0_tmp;
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EqualUShort(ushort* _Left, ushort* _Right)
    {
        // Compares the 16-bit values themselves, not the addresses that hold them.
        return unchecked((byte)(*_Left == *_Right ? 1 : 0) != 0);
    }

    /// <summary>
    /// Reinterprets the character as its unsigned 16-bit code, so no sign extension occurs.
    /// </summary>
    internal static unsafe ushort ReadCharAsUShort(char* _Ch)
    {
        return unchecked(*(ushort*)_Ch);
    }

    [return: MarshalAs(UnmanagedType.U2)]
    internal static unsafe char ConvertUShortToChar(ushort* _Meta)
    {
        return unchecked((char)(*_Meta));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EqualChar(char* _Left, char* _Right)
    {
        // Compares the two characters as raw 16-bit code units, with no case or culture handling.
        return unchecked((byte)(*(ushort*)_Left == *(ushort*)_Right ? 1 : 0) != 0);
    }

    internal static unsafe _PSP** GetAduHead(HandleArray* self)
    {
        return *(_PSP***)self;
    }

    /// <summary>
    /// ablq always runs, and bit 0 of flags decides whether the storage is also freed. Example:
    /// flags 0 only tears down, while flags 1 tears down and frees. The original address is
    /// returned either way.
    /// </summary>
    internal static unsafe void* DisposeNetworkHandler(NetworkInformationHandler* self, uint flags)
    {
        ablq(self);
        if ((flags & 1u) != 0u)
        {

            delete(self, unchecked((ulong)(sizeof(NetworkInformationHandler))));
        }
        return unchecked((void*)self);
    }

    /// <summary>
    /// Same pattern as DisposeNetworkHandler, with vkm as the teardown and bit 0 of flags
    /// controlling the free.
    /// </summary>
    internal static unsafe void* DisposePipelineLoader(OnAir.PipelineLoader* self, uint flags)
    {
        vkm(self);
        if ((flags & 1u) != 0u)
        {

            delete(self, unchecked((ulong)(sizeof(OnAir.PipelineLoader))));
        }
        return unchecked((void*)self);
    }

    /// <summary>
    /// Same pattern, with ablv tearing the scanner down before the optional free.
    /// </summary>
    internal static unsafe void* DisposeScanner(OnAir.Scanner* self, uint flags)
    {
        ablv(self);
        if ((flags & 1u) != 0u)
        {

            delete(self, unchecked((ulong)(sizeof(OnAir.Scanner))));
        }
        return unchecked((void*)self);
    }

    /// <summary>
    /// Stores only the node pointer in the first field, which EqualPm and NotEqualPm compare.
    /// </summary>
    internal static unsafe std.pm* InitPmFromNode(std.pm* self, NodeBlock3* _Pnode, ValueSlot* _Plist)
    {
        *(NodeBlock3**)self = unchecked(_Pnode);
        return self;
    }

    internal static unsafe std.ays* CastToAys(PoolChunk* self)
    {
        return (std.ays*)self;
    }

    internal static unsafe void InitPzFromSyk(NodeList* self)
    {
        *(NodeAllocator3**)self = unchecked(syk((NodeAllocator3*)self));
        return;
    }

    internal static unsafe std.vu* CastToVuFromVx(std.vx* self)
    {
        return (std.vu*)self;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NotEqualPh(std.ph* self, std.ph* _Right)
    {
        // True when the two iterators hold different node pointers; the inner equality result is
        // inverted once.
        return unchecked((byte)(byte)(*(std.ui**)self == *(std.ui**)_Right ? 1 : 0) == 0 ? 1 : 0) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EqualPh(std.ph* self, std.ph* _Right)
    {
        return unchecked((byte)(*(std.ui**)self == *(std.ui**)_Right ? 1 : 0) != 0);
    }

    internal static unsafe std.vr* CastToVrFromVw(std.vw* self)
    {
        return (std.vr*)self;
    }

    internal static unsafe void InitSpFromYic(std.sp* self)
    {
        *(std.vr**)self = unchecked(yic((std.vr*)self));
        return;
    }

    /// <summary>
    /// Builds the result from _Mode bit by bit: bit 1 clear makes the starting value 4 instead of
    /// 0, bit 2 clear adds 2, bit 8 adds 8, and bit 4 adds 16. Example: _Mode 1 gives 2, _Mode 3
    /// gives 0, _Mode 2 gives 4, and _Mode 5 gives 18.
    /// </summary>
    internal static int ComputeFileOpenMode(int _Mode)
    {
        int _Openprot = 0;

        int _Expr0_tmp;
        if ((_Mode & 1) != 0)
        {
            _Expr0_tmp = _Openprot;
        }
        else
        {
            _Expr0_tmp = unchecked((int)(4));
        }
        _Openprot = unchecked((int)(_Expr0_tmp));

        if ((_Mode & 2) == 0)
        {
            _Openprot = unchecked((int)(_Openprot | 2));
        }

        if ((_Mode & 8) != 0)
        {
            _Openprot = unchecked((int)(_Openprot | 8));
        }
        if ((_Mode & 4) != 0)
        {
            _Openprot = unchecked((int)(_Openprot | 16));
        }
        return unchecked(_Openprot);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NotEqualPm(std.pm* self, std.pm* _Right)
    {
        return unchecked((byte)(byte)(*(NodeBlock3**)self == *(NodeBlock3**)_Right ? 1 : 0) == 0 ? 1 : 0) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EqualPm(std.pm* self, std.pm* _Right)
    {
        return unchecked((byte)(*(NodeBlock3**)self == *(NodeBlock3**)_Right ? 1 : 0) != 0);
    }

    internal static unsafe std.ays* CastToAysFromAyu(std.ayu* self)
    {
        return (std.ays*)self;
    }

    internal static unsafe void NoOpUjNode(std.uj* self, std.ui* _Ptr)
    {
        return;
    }

    /// <summary>
    /// Takes the scanner out of _Right and nulls _Right before ReplaceScanner runs, so exactly one
    /// holder ends up owning it. ReplaceScanner destroys self's previous scanner. Assigning a
    /// holder to itself changes nothing.
    /// </summary>
    internal static unsafe std.ayf* MoveAssignScanner(std.ayf* self, std.ayf* _Right)
    {
        if (self != _Right)
        {
            OnAir.Scanner* _T_val = *(OnAir.Scanner**)_Right;
            *(OnAir.Scanner**)_Right = unchecked(null);
            ReplaceScanner(self, _T_val);
        }
        return self;
    }

    /// <summary>
    /// Same transfer as MoveAssignScanner: the source is emptied before ReplacePipelineLoader
    /// destroys the target's old loader.
    /// </summary>
    internal static unsafe std.aye* MoveAssignPipelineLoader(std.aye* self, std.aye* _Right)
    {
        if (self != _Right)
        {
            OnAir.PipelineLoader* _T_val = *(OnAir.PipelineLoader**)_Right;
            *(OnAir.PipelineLoader**)_Right = unchecked(null);
            ReplacePipelineLoader(self, _T_val);
        }
        return self;
    }

    /// <summary>
    /// Same transfer for the network handler, ending in ReplaceNetworkHandler.
    /// </summary>
    internal static unsafe std.ayd* MoveAssignNetworkHandler(std.ayd* self, std.ayd* _Right)
    {
        if (self != _Right)
        {
            NetworkInformationHandler* _T_val =
                *(NetworkInformationHandler**)_Right;
            *(NetworkInformationHandler**)_Right = unchecked(null);
            ReplaceNetworkHandler(self, _T_val);
        }
        return self;
    }

    /// <summary>
    /// Clears the field without destroying the scanner it held.
    /// </summary>
    internal static unsafe std.ayf* ResetScannerPointer(std.ayf* self)
    {
        *(OnAir.Scanner**)self = unchecked(null);
        return self;
    }

    internal static unsafe std.aye* ResetPipelineLoaderPointer(std.aye* self)
    {
        *(OnAir.PipelineLoader**)self = unchecked(null);
        return self;
    }

    internal static unsafe std.ayd* ResetNetworkHandlerPointer(std.ayd* self)
    {
        *(NetworkInformationHandler**)self = unchecked(null);
        return self;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsPipelineLoaderNull(std.aye* _Left, void* _Right)
    {
        // True exactly when the held loader pointer is null; the second argument does not change
        // the answer.
        return unchecked((byte)(*(OnAir.PipelineLoader**)_Left == null ? 1 : 0) != 0);
    }

    internal static unsafe std.aye* AssignPipelineLoader(std.aye* self, OnAir.PipelineLoader* _Ptr)
    {
        *(OnAir.PipelineLoader**)self = unchecked(_Ptr);
        return self;
    }

    internal static unsafe std.aye* ReturnAyePointer(std.aye* _Arg)
    {
        return _Arg;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsScannerNotNull(std.ayf* _Left, void* _Right)
    {
        // True when the held scanner pointer is non-null, through a doubly inverted null test.
        return unchecked((byte)(byte)(*(OnAir.Scanner**)_Left == null ? 1 : 0) == 0 ? 1 : 0) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsPipelineLoaderNotNull(std.aye* _Left, void* _Right)
    {
        return unchecked((byte)(byte)(*(OnAir.PipelineLoader**)_Left == null ? 1 : 0) == 0 ? 1 : 0) != 0;
    }

    internal static unsafe std.ayf* AssignScanner(std.ayf* self, OnAir.Scanner* _Ptr)
    {
        *(OnAir.Scanner**)self = unchecked(_Ptr);
        return self;
    }

    internal static unsafe std.ayf* ReturnAyfPointer(std.ayf* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Writes the value at _New_val into _Val and returns the loader pointer _Val held before.
    /// </summary>
    internal static unsafe OnAir.PipelineLoader* ExchangePipelineLoader(OnAir.PipelineLoader** _Val, OnAir.PipelineLoader** _New_val)
    {
        {
            OnAir.PipelineLoader* _Result;
            _Result = unchecked(*(OnAir.PipelineLoader**)_Val);
            *_Val = unchecked(*(OnAir.PipelineLoader**)_New_val);
            return _Result;
        }
    }

    internal static unsafe OnAir.Scanner* ExchangeScanner(OnAir.Scanner** _Val, OnAir.Scanner** _New_val)
    {
        {
            OnAir.Scanner* _Result;
            _Result = unchecked(*(OnAir.Scanner**)_Val);
            *_Val = unchecked(*(OnAir.Scanner**)_New_val);
            return _Result;
        }
    }

    internal static unsafe std.ph* ReturnPhIterator(std.ph* _It)
    {
        return _It;
    }

    /// <summary>
    /// Compares the two stored char pointers by address and returns the slot holding the higher
    /// one. When the addresses are equal, _Left is returned.
    /// </summary>
    internal static unsafe char** MaxCharPointer(char** _Left, char** _Right)
    {
        char** _Expr0_tmp;
        if (*_Left >= *_Right)
        {
            _Expr0_tmp = _Left;
        }
        else
        {
            _Expr0_tmp = _Right;
        }
        return unchecked(_Expr0_tmp);
    }

    internal static unsafe std.sq* ReturnSqPointer(std.sq* _Val)
    {
        return unchecked((std.sq*)_Val);
    }

    internal static unsafe char* ReturnCharPointerVal(char* _Val)
    {
        return unchecked(_Val);
    }

    internal static unsafe std.pm* ReturnPmIterator(std.pm* _It)
    {
        return unchecked((std.pm*)((std.pm*)_It));
    }

    internal static unsafe std.uv* ReturnUvPointer(std.uv* _Val)
    {
        return unchecked((std.uv*)_Val);
    }

    internal static unsafe std.uj* ReturnUjPointer(std.uj* _Val)
    {
        return unchecked((std.uj*)_Val);
    }

    /// <summary>
    /// Frees one list node of sizeof(std.ui) bytes, the element type that AllocateUiNodeArray hands
    /// out.
    /// </summary>
    internal static unsafe void DeallocateVrNode40(std.vr* _Al, std.ui* _Ptr)
    {

        {
            void* _PVoid;
            ulong _Bytes = unchecked((ulong)(sizeof(std.ui)));
            _PVoid = (void*)_Ptr;
            delete(_PVoid, _Bytes);
        }

        return;
    }

    /// <summary>
    /// Frees with a literal 40-byte size rather than a sizeof.
    /// </summary>
    internal static unsafe void DeallocateVuNode40(std.vu* _Al, std.uu* _Ptr)
    {

        {
            void* _PVoid;
            ulong _Bytes = 40uL;
            _PVoid = (void*)_Ptr;
            delete(_PVoid, _Bytes);
        }

        return;
    }

    /// <summary>
    /// Stores only the node pointer in the first field, as InitPhFromNode does.
    /// </summary>
    internal static unsafe std.wu* InitWuFromNode(std.wu* self, std.ui* node, std.uj* list)
    {
        *(std.ui**)self = unchecked(node);
        return self;
    }

    internal static unsafe std.wv* InitWvFromNode(std.wv* self, NodeBlock3* node, ValueSlot* list)
    {
        *(NodeBlock3**)self = unchecked(node);
        return self;
    }

    /// <summary>
    /// Hands back the held facet and clears the field, so the holder no longer refers to it and the
    /// caller takes ownership.
    /// </summary>
    internal static unsafe std._Facet_base* ReleaseXiFacet(std.xi* self)
    {

        {
            std._Facet_base* _Tmp;
            _Tmp = *(std._Facet_base**)self;
            *(std._Facet_base**)self = unchecked(null);
            return _Tmp;
        }
    }

    internal static unsafe std.ays* ReturnAysPointer(std.ays* self)
    {
        return self;
    }

    /// <summary>
    /// Same store-then-destroy ordering as ReplaceScanner, with ablq as the teardown.
    /// </summary>
    internal static unsafe void ReplaceNetworkHandler(std.ayd* self, NetworkInformationHandler* _Ptr)
    {
        NetworkInformationHandler* _Tmp;
        _Tmp = *(NetworkInformationHandler**)self;
        *(NetworkInformationHandler**)self = unchecked(_Ptr);

        if (_Tmp != null)
        {
            ablq(_Tmp);

            {
                void* _PVoid;
                ulong _Bytes = unchecked((ulong)(sizeof(NetworkInformationHandler)));
                _PVoid = (void*)_Tmp;
                delete(_PVoid, _Bytes);
            }
        }

        return;
    }

    /// <summary>
    /// Detaches the handler without destroying it. The caller now owns the returned pointer, which
    /// DisposeNetworkHandler with flags 1 can tear down and free.
    /// </summary>
    internal static unsafe NetworkInformationHandler* ReleaseNetworkHandler(std.ayd* self)
    {

        {
            NetworkInformationHandler* _Tmp;
            _Tmp = *(NetworkInformationHandler**)self;
            *(NetworkInformationHandler**)self = unchecked(null);
            return _Tmp;
        }
    }

    /// <summary>
    /// Orders the two slots by the addresses they hold, not by anything those addresses point to.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool LessThanTz(NodeHead* self, NodePointerHolder** _Left, NodePointerHolder** _Right)
    {
        return unchecked((byte)(*(NodePointerHolder**)_Left < *(NodePointerHolder**)_Right ? 1 : 0) != 0);
    }

    internal static unsafe NodePointerHolder** ReturnTzPointerPointer(NodePointerHolder** _Val)
    {
        return unchecked((NodePointerHolder**)_Val);
    }

    /// <summary>
    /// Detaches the loader and leaves the holder empty; the returned pointer is now the caller's to
    /// release.
    /// </summary>
    internal static unsafe OnAir.PipelineLoader* ReleasePipelineLoader(std.aye* self)
    {

        {
            OnAir.PipelineLoader* _Tmp;
            _Tmp = *(OnAir.PipelineLoader**)self;
            *(OnAir.PipelineLoader**)self = unchecked(null);
            return _Tmp;
        }
    }

    /// <summary>
    /// Detaches the scanner and nulls the holder, passing ownership to the caller.
    /// </summary>
    internal static unsafe OnAir.Scanner* ReleaseScanner(std.ayf* self)
    {

        {
            OnAir.Scanner* _Tmp;
            _Tmp = *(OnAir.Scanner**)self;
            *(OnAir.Scanner**)self = unchecked(null);
            return _Tmp;
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool LessThanQr(std.xs* self, std.qr** _Left, std.qr** _Right)
    {
        // Orders the two slots by the stored std.qr addresses.
        return unchecked((byte)(*(std.qr**)_Left < *(std.qr**)_Right ? 1 : 0) != 0);
    }

    internal static unsafe std.uj* CastToUjFromSpAlt(std.sp* self)
    {
        return (std.uj*)self;
    }

    internal static unsafe std.xs* CastToXsFromSp(std.sp* self)
    {
        return (std.xs*)self;
    }

    internal static unsafe std.ui* AllocateUiNodeArray(std.vr* self, ulong _Count)
    {
        if (_Count > 461168601842738790uL)
        {
            rmw();
        }

        ulong _Bytes;
        _Bytes = unchecked(_Count * 40uL);
        void* _Ptr;
        if (_Bytes >= 4096uL)
        {
            _Ptr = rmj(_Bytes);
        }
        else if (0uL != _Bytes)
        {
            _Ptr = @new(_Bytes);
        }
        else
        {
            _Ptr = null;
        }
        return (std.ui*)_Ptr;
    }

    internal static unsafe std.qr** ReturnQrPointerPointer(std.qr** _Val)
    {
        return unchecked((std.qr**)_Val);
    }

    internal static unsafe std.xv* CastToXvFromXu(std.xu* self)
    {
        return (std.xv*)self;
    }

    internal static unsafe std.xs* CastToXsFromXz(std.xz* self)
    {
        return (std.xs*)self;
    }

    /// <summary>
    /// Stores the facet pointer in the first field; ReleaseXiFacet later takes it back out.
    /// </summary>
    internal static unsafe std.xi* InitXiFromFacet(std.xi* self, std._Facet_base* _Ptr)
    {
        *(std._Facet_base**)self = unchecked(_Ptr);
        return self;
    }

    internal static unsafe std.ayf* ReturnAyfPointerVal(std.ayf* _Val)
    {
        return unchecked((std.ayf*)_Val);
    }

    internal static unsafe std.ayq* ReturnAyqPointer(std.ayq* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.aye* ReturnAyePointerVal(std.aye* _Val)
    {
        return unchecked((std.aye*)_Val);
    }

    internal static unsafe std.ayo* ReturnAyoPointer(std.ayo* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.ayd* ReturnAydPointer(std.ayd* _Val)
    {
        return unchecked((std.ayd*)_Val);
    }

    internal static unsafe std.ayl* ReturnAylPointer(std.ayl* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Starts the holder empty by nulling its scanner field. The tag only selects this overload.
    /// </summary>
    internal static unsafe std.ayp* ZeroInitAyp(std.ayp* self, std._Zero_then_variadic_args_t tag)
    {
        *(OnAir.Scanner**)self = unchecked(null);
        return self;
    }
}
