/*
 * Thin helpers that the rest of the program calls instead of touching native structures directly;
 * most read, write or cast the first pointer-sized field of the structure they receive, so a
 * handle or buffer pointer is assumed to sit at offset zero. The date and variant helpers use the
 * double -657435.0 as an invalid marker and test validity against an inclusive range. The allocate
 * helpers share one pattern: send counts whose byte size would pass 64 bits to rmw, use rmj for
 * blocks of 4096 bytes or more, use @new for smaller non-empty blocks, and return null for zero
 * bytes. The window, combo box, toolbar and image list wrappers forward to Win32 with the handle
 * read from the first field, and deferred positioning must run as begin, any number of defers,
 * then end. The message handler stubs return fixed results and never write the handled flag.
 */
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Has an empty body and ignores both arguments, so calling it leaves the container unchanged.
    /// </summary>
    internal static unsafe void ResetContainerBase(std._Container_base0* self, std._Fake_allocator* allocator)
    {
    }

    /// <summary>
    /// Fills the date from a variant through ryb and returns the same object so calls can be
    /// chained.
    /// </summary>
    internal static unsafe CComDATE* SetDateFromVariant(CComDATE* self, tagVARIANT* varSrc)
    {
        // Stores -657435.0 first, one below the lowest value IsValidDate accepts, so the object
        // reads as invalid before ryb runs with the variant.
        self->m_dt = -657435.0;
        ryb(self, varSrc);
        return self;
    }

    /// <summary>
    /// Compares two variants in three steps. When both carry type code 1 they are equal without
    /// further work, and differing type codes are unequal. Otherwise rye decides, called with flags
    /// 1024 and 0. Example: type codes 8 and 3 return false before rye is ever called.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool VariantEquals(ATL.CComVariant* self, tagVARIANT* varSrc)
    {
        ushort type = self->vt;
        if (type == 1 && varSrc->vt == 1)
        {
            return true;
        }
        if (type != varSrc->vt)
        {
            return false;
        }
        // rye receives the object both as self and as its variant view, and only a result of
        // exactly 1 counts as equal; every other result yields false.
        return rye(self, (tagVARIANT*)self, varSrc, 1024u, 0u) == 1;
    }

    /// <summary>
    /// Returns the exact negation of VariantEquals, so two variants with mismatched type codes
    /// return true here.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool VariantNotEquals(ATL.CComVariant* self, tagVARIANT* varSrc)
    {
        return !VariantEquals(self, varSrc);
    }

    internal static unsafe ATL.CComVariant* SetVariantFromString(ATL.CComVariant* self, char* lpszSrc)
    {
        // Sets the type code to 0 before ryh fills the variant from the string, then returns the
        // object for chaining.
        self->vt = 0;
        ryh(self, lpszSrc);
        return self;
    }

    internal static unsafe void ClearVariant2(ATL.CComVariant* self)
    {
        // VariantClear signals failure with a negative HRESULT. Only then is qua called with that
        // code; success codes, including positive ones, pass silently.
        int hr = VariantClear((tagVARIANT*)self);
        if (hr < 0)
        {
            qua(hr);
        }
    }

    /// <summary>
    /// Returns the VariantCopy HRESULT unchanged, so callers must check it themselves because
    /// nothing here reacts to a failure.
    /// </summary>
    internal static unsafe int CopyVariant(ATL.CComVariant* self, tagVARIANT* pSrc)
    {
        return VariantCopy((tagVARIANT*)self, pSrc);
    }

    /// <summary>
    /// Runs an inclusive range test on the pointed-to double: -657434.0 and 2958465.0 are
    /// themselves valid, while the marker -657435.0 used elsewhere fails. The pointer is read
    /// unconditionally, so it must not be null.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsValidOleDate(double* dt)
    {
        int valid;
        double value = *dt;
        if (value >= -657434.0 && value <= 2958465.0)
        {
            valid = 1;
        }
        else
        {
            valid = 0;
        }
        return valid != 0;
    }

    /// <summary>
    /// Applies the same inclusive range test as IsValidOleDate to m_dt, so an object reset by
    /// SetInvalidDate or InitInvalidDate returns false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsValidDate(CComDATE* self)
    {
        int valid;
        double value = self->m_dt;
        if (value >= -657434.0 && value <= 2958465.0)
        {
            valid = 1;
        }
        else
        {
            valid = 0;
        }
        return valid != 0;
    }

    /// <summary>
    /// Parses the text straight into m_dt by passing the object itself as the output double, which
    /// places the result in the object's first eight bytes. It returns true only when parsing
    /// succeeds and the result lies inside the valid range.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ParseDateString(CComDATE* self, char* lpszDate, uint dwFlags, uint lcid)
    {
        int valid = 0;
        // A negative HRESULT means parsing failed, and the marker is then stored so the object
        // reads as invalid whatever the call left behind.
        if (VarDateFromStr(lpszDate, lcid, dwFlags, (double*)self) < 0)
        {
            self->m_dt = -657435.0;
        }
        else
        {
            // A successful parse that falls outside the range stays stored in m_dt, but the method
            // still returns false.
            double value = self->m_dt;
            if (value >= -657434.0 && value <= 2958465.0)
            {
                valid = 1;
            }
        }
        return valid != 0;
    }

    /// <summary>
    /// Marks the date invalid with the same below-range marker that the other date helpers test
    /// against.
    /// </summary>
    internal static unsafe void SetInvalidDate(CComDATE* self)
    {
        self->m_dt = -657435.0;
    }

    /// <summary>
    /// Does the same as SetInvalidDate but returns the object, so it can serve as an initializer.
    /// </summary>
    internal static unsafe CComDATE* InitInvalidDate(CComDATE* self)
    {
        self->m_dt = -657435.0;
        return self;
    }

    internal static unsafe std.AllocatorRef* AsBaseRef(std.AllocatorRef* self)
    {
        return self;
    }

    /// <summary>
    /// Zeroes the first eight bytes of the value, then returns the same pointer.
    /// </summary>
    internal static unsafe std.SetBase2._Bxty* ResetBxtyValue(std.SetBase2._Bxty* self)
    {
        *(long*)self = 0L;
        return self;
    }

    /// <summary>
    /// Copies _Count wide characters at two bytes each. It uses memmove, so overlapping source and
    /// destination ranges are handled, and it returns the destination. Example: _Count 5 moves 10
    /// bytes.
    /// </summary>
    internal static unsafe char* CopyChars(char* _First1, char* _First2, ulong _Count)
    {
        memmove(_First1, _First2, _Count * 2);
        return _First1;
    }

    /// <summary>
    /// Returns (2^64 - 1) / 2 rounded down, the largest char count whose two-byte-per-char size
    /// still fits in 64 bits.
    /// </summary>
    internal static unsafe ulong MaxElementCount(std.AllocatorRef* allocator)
    {
        return 0x7FFFFFFFFFFFFFFF;
    }

    internal static unsafe std.AllocatorRef* CastLbToJa(std.MapBase2* self)
    {
        return (std.AllocatorRef*)self;
    }

    internal static unsafe std.AllocatorRef* CastHtToJa(std.ElementValue* self)
    {
        return (std.AllocatorRef*)self;
    }

    /// <summary>
    /// Returns whichever pointer refers to the larger value; on a tie the left pointer wins because
    /// the test is &gt;=.
    /// </summary>
    internal static unsafe ulong* MaxOfUlongPointers(ulong* _Left, ulong* _Right)
    {
        ulong* result;
        if (*_Left >= *_Right)
        {
            result = _Left;
        }
        else
        {
            result = _Right;
        }
        return result;
    }

    /// <summary>
    /// Returns a fixed limit for this element type that is one below the char limit in
    /// MaxElementCount.
    /// </summary>
    internal static unsafe ulong MaxCountHt(std.ElementValue* self)
    {
        return 0x7FFFFFFFFFFFFFFE;
    }

    /// <summary>
    /// Converts a char count to bytes at two per char. Counts above 0x7FFFFFFFFFFFFFFF, whose
    /// doubling would pass 64 bits, go to rmw before the multiplication.
    /// </summary>
    internal static ulong ScaledByteCount(ulong _Count)
    {
        if (_Count > 0x7FFFFFFFFFFFFFFF)
        {
            rmw();
        }
        return _Count * 2;
    }

    internal static unsafe char* AllocateChars(std.AllocatorRef* self, ulong _Count)
    {
        if (_Count > 0x7FFFFFFFFFFFFFFF)
        {
            rmw();
        }
        ulong byteCount = _Count * 2;
        void* memory;
        if (byteCount >= 4096L)
        {
            memory = rmj(byteCount);
        }
        else if (byteCount != 0L)
        {
            memory = @new(byteCount);
        }
        else
        {
            memory = null;
        }
        return (char*)memory;
    }

    internal static unsafe void* IteratorToVoid(char** _It)
    {
        return (void*)_It;
    }

    internal static unsafe char** IdentityCharPointerRef(char** _Val)
    {
        return _Val;
    }

    internal static unsafe char** IdentityCharPointerArg(char** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Copies the pointer value itself, not the characters it points to.
    /// </summary>
    internal static unsafe void AssignCharPointer(char** _Obj, char** source)
    {
        *_Obj = *source;
    }

    internal static unsafe char* IdentityChar(char* _Ptr)
    {
        return _Ptr;
    }

    /// <summary>
    /// Creates a Direct2D factory with no factory options, writes the interface pointer for riid
    /// into *factory, and returns the HRESULT unchanged.
    /// </summary>
    internal static unsafe int CreateD2DFactory(D2D1_FACTORY_TYPE factoryType, _GUID* riid, void** factory)
    {
        return D2D1CreateFactory(factoryType, riid, null, factory);
    }

    /// <summary>
    /// Calls sac on the control and returns 0 whatever the message or parameters are.
    /// </summary>
    internal static unsafe long HandleBarGraphMessage(CBarGraphCtrl* self, uint message, ulong wParam, long lParam, int* handled)
    {
        sac(self);
        return 0L;
    }

    /// <summary>
    /// Reports 1 for any message without touching the control.
    /// </summary>
    internal static unsafe long ReturnOneForBarGraphMessage(CBarGraphCtrl* self, uint message, ulong wParam, long lParam, int* handled)
    {
        return 1L;
    }

    /// <summary>
    /// Clears the stored pointer by zeroing the first eight bytes, without releasing what it
    /// pointed to.
    /// </summary>
    internal static unsafe ATL.mz* ClearMz(ATL.mz* self)
    {
        *(long*)self = 0L;
        return self;
    }

    /// <summary>
    /// Reads the pointer held in the first field of nb as an nc pointer.
    /// </summary>
    internal static unsafe ATL.nc* GetNbValue(ATL.nb* self)
    {
        return *(ATL.nc**)self;
    }

    /// <summary>
    /// Reinterprets the nb object as the address of its stored ID2D1GeometrySink pointer, so
    /// writing through the result replaces that pointer in place.
    /// </summary>
    internal static unsafe ID2D1GeometrySink** CastNbToGeometrySink(ATL.nb* self)
    {
        return (ID2D1GeometrySink**)self;
    }

    internal static unsafe std.nd* CastMyToNd(std.my* self)
    {
        return (std.nd*)self;
    }

    /// <summary>
    /// Has an empty body, so the range between first and last is left unchanged.
    /// </summary>
    internal static unsafe void FillPointRange(std.my* self, D2D_POINT_2F* first, D2D_POINT_2F* last)
    {
    }

    /// <summary>
    /// Indexes from the buffer start held in the first field, stepping 8 bytes per point (two
    /// floats). _Pos must lie inside the buffer because it is not checked. Example: _Pos 3 returns
    /// the start plus 24 bytes.
    /// </summary>
    internal static unsafe D2D_POINT_2F* GetPointAtPosition(std.my* self, ulong _Pos)
    {
        return (D2D_POINT_2F*)(*(byte**)self + _Pos * 8);
    }

    /// <summary>
    /// Hands the point storage to scv.
    /// </summary>
    internal static unsafe void ReleasePointStorage(std.my* self)
    {
        scv(self);
    }

    /// <summary>
    /// Passes the list to scw through its ng view and returns the same pointer.
    /// </summary>
    internal static unsafe std.ne* DestroyNodeList(std.ne* self)
    {
        scw((std.ng*)self);
        return self;
    }

    /// <summary>
    /// Reads the node pointer held in the first field and returns the address 32 bytes past it, the
    /// same offset GetNodeValueStorage uses for ng.
    /// </summary>
    internal static unsafe std.nf* GetNodeListHead(std.ne* self)
    {
        return (std.nf*)(*(byte**)self + 32);
    }

    /// <summary>
    /// Gives the slot that holds the brush pointer, for writing; GetSolidBrushValue reads the
    /// pointer out of that same slot.
    /// </summary>
    internal static unsafe ID2D1SolidColorBrush** CastNjToSolidBrush(ATL.nj* self)
    {
        return (ID2D1SolidColorBrush**)self;
    }

    internal static unsafe ID2D1SolidColorBrush* GetSolidBrushValue(ATL.nj* self)
    {
        return *(ID2D1SolidColorBrush**)self;
    }

    internal static unsafe ATL.nl* GetNkValue(ATL.nk* self)
    {
        return *(ATL.nl**)self;
    }

    /// <summary>
    /// Gives the slot that holds the path geometry pointer so it can be filled in place;
    /// GetPathGeometryValue reads it back.
    /// </summary>
    internal static unsafe ID2D1PathGeometry** CastNkToPathGeometry(ATL.nk* self)
    {
        return (ID2D1PathGeometry**)self;
    }

    internal static unsafe ID2D1PathGeometry* GetPathGeometryValue(ATL.nk* self)
    {
        return *(ID2D1PathGeometry**)self;
    }

    internal static unsafe std.SizeTracker* CastNaToNm(std.TreeNode* self)
    {
        return (std.SizeTracker*)self;
    }

    /// <summary>
    /// Has an empty body, so the ints between first and last are left unchanged.
    /// </summary>
    internal static unsafe void FillIntRange(std.TreeNode* self, int* first, int* last)
    {
    }

    /// <summary>
    /// Returns the int pointer held in the first field, which GetIntAtPosition also uses as the
    /// buffer start.
    /// </summary>
    internal static unsafe int* GetIntBufferStart(std.TreeNode* self)
    {
        return *(int**)self;
    }

    /// <summary>
    /// Copies the first eight bytes of self into iterator, so the iterator starts at the buffer
    /// start, then returns the iterator.
    /// </summary>
    internal static unsafe std.nn* CopyIntBufferRef(std.TreeNode* self, std.nn* iterator)
    {
        *(long*)iterator = *(long*)self;
        return iterator;
    }

    /// <summary>
    /// Returns true when the pointer stored in np is zero; GetRenderTargetValue reads that same
    /// slot as a render target.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsNpNull(ATL.np* self)
    {
        return *(long*)self == 0L;
    }

    internal static unsafe ATL.nq* GetNqFromNp(ATL.np* self)
    {
        return *(ATL.nq**)self;
    }

    /// <summary>
    /// Returns the address of the stored render target pointer, so the slot can be filled in place.
    /// </summary>
    internal static unsafe ID2D1HwndRenderTarget** CastNpToRenderTarget(ATL.np* self)
    {
        return (ID2D1HwndRenderTarget**)self;
    }

    internal static unsafe ID2D1HwndRenderTarget* GetRenderTargetValue(ATL.np* self)
    {
        return *(ID2D1HwndRenderTarget**)self;
    }

    /// <summary>
    /// Reinterprets nr as the slot that holds a DirectWrite factory pointer.
    /// </summary>
    internal static unsafe IDWriteFactory** CastNrToDWriteFactory(ATL.nr* self)
    {
        return (IDWriteFactory**)self;
    }

    internal static unsafe ATL.nt* GetNtFromNs(ATL.ns* self)
    {
        return *(ATL.nt**)self;
    }

    /// <summary>
    /// Returns the slot that holds the Direct2D factory pointer; GetNtFromNs reads the same first
    /// field typed as nt.
    /// </summary>
    internal static unsafe ID2D1Factory** CastNsToD2DFactory(ATL.ns* self)
    {
        return (ID2D1Factory**)self;
    }

    /// <summary>
    /// Stores only node in the first field and returns self; list is accepted but never kept.
    /// </summary>
    internal static unsafe std.ne* InitNodeList(std.ne* self, std.nu* node, std.nv* list)
    {
        *(std.nu**)self = node;
        return self;
    }

    /// <summary>
    /// Stores pointer as the iterator position; the container argument is ignored.
    /// </summary>
    internal static unsafe std.nn* InitIntIterator(std.nn* self, int* pointer, std._Container_base0* container)
    {
        *(int**)self = pointer;
        return self;
    }

    /// <summary>
    /// Stores _Parg in the first field; _Pvector is not used.
    /// </summary>
    internal static unsafe std.mt* InitIntParg(std.mt* self, int* _Parg, std._Container_base0* _Pvector)
    {
        *(int**)self = _Parg;
        return self;
    }

    /// <summary>
    /// Zeroes the stored pointer without releasing anything, leaving IsNpNull-style checks on this
    /// slot reading empty.
    /// </summary>
    internal static unsafe ATL.nb* ResetNbValue(ATL.nb* self)
    {
        *(long*)self = 0L;
        return self;
    }

    internal static unsafe std.nd* CastNwToNd(std.nw* self)
    {
        return (std.nd*)self;
    }

    /// <summary>
    /// Adds the same 32-byte offset as GetNodeListHead to the node pointer held in the first field.
    /// </summary>
    internal static unsafe std.nf* GetNodeValueStorage(std.ng* self)
    {
        return (std.nf*)(*(byte**)self + 32);
    }

    /// <summary>
    /// Keeps _Pnode only; _Plist is not stored.
    /// </summary>
    internal static unsafe std.ng* InitNodeLink(std.ng* self, std.nu* _Pnode, std.nv* _Plist)
    {
        *(std.nu**)self = _Pnode;
        return self;
    }

    internal static unsafe std.nv* CastNiToNv(std.ni* self)
    {
        return (std.nv*)self;
    }

    internal static unsafe std.SizeTracker* CastNxToNm(std.nx* self)
    {
        return (std.SizeTracker*)self;
    }

    internal static unsafe void ClearPointRange(std.my* self, D2D_POINT_2F* _First, D2D_POINT_2F* _Last)
    {
    }

    internal static unsafe D2D_POINT_2F* IdentityPointArg(D2D_POINT_2F* _Arg)
    {
        return _Arg;
    }

    internal static unsafe D2D_POINT_2F* IdentityPointPtr(D2D_POINT_2F* _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe int* IdentityIntArg(int* _Arg)
    {
        return _Arg;
    }

    internal static unsafe int* IdentityIntPtr(int* _Ptr)
    {
        return _Ptr;
    }

    /// <summary>
    /// Copies one int from value into _Ptr; the allocator argument is not used.
    /// </summary>
    internal static unsafe void AssignIntValue(std.SizeTracker* allocator, int* _Ptr, int* value)
    {
        *_Ptr = *value;
    }

    /// <summary>
    /// Compares the pointed-to ints and returns a pointer, not a value; on equal values the left
    /// pointer wins.
    /// </summary>
    internal static unsafe int* MaxOfIntPointers(int* _Left, int* _Right)
    {
        int* result;
        if (*_Left >= *_Right)
        {
            result = _Left;
        }
        else
        {
            result = _Right;
        }
        return result;
    }

    internal static unsafe int* IdentityIntArgAlt(int* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void AssignIntValueAlt(std.SizeTracker* allocator, int* _Ptr, int* value)
    {
        *_Ptr = *value;
    }

    internal static unsafe std.ob* IdentityObRef(std.ob* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Leaves the slot untouched; the allocator and pointer are both unused.
    /// </summary>
    internal static unsafe void DestroyIntSlot(std.SizeTracker* allocator, int* _Ptr)
    {
    }

    internal static unsafe std.nv* IdentityNvRef(std.nv* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Has an empty body, so nothing is done to the points between _First and _Last.
    /// </summary>
    internal static unsafe void DestroyPointRange(D2D_POINT_2F* _First, D2D_POINT_2F* _Last, std.nd* _Al)
    {
    }

    /// <summary>
    /// Forwards to sgf with self viewed as the nd allocator and drops sgf's result;
    /// CopyPointsToDest makes the same call but returns that result.
    /// </summary>
    internal static unsafe void UninitCopyPoints(std.my* self, D2D_POINT_2F* _First, D2D_POINT_2F* _Last, D2D_POINT_2F* _Dest)
    {
        sgf(_First, _Last, _Dest, (std.nd*)self);
    }

    internal static unsafe D2D_POINT_2F* CopyPointsToDest(std.my* self, D2D_POINT_2F* _First, D2D_POINT_2F* _Last, D2D_POINT_2F* _Dest)
    {
        return sgf(_First, _Last, _Dest, (std.nd*)self);
    }

    /// <summary>
    /// Returns (2^64 - 1) / 8 rounded down, the largest point count whose 8-byte-per-point size
    /// fits in 64 bits; MaxPointCountFromNd returns the same value.
    /// </summary>
    internal static unsafe ulong MaxPointCount(std.my* self)
    {
        return 2305843009213693951ul;
    }

    internal static unsafe D2D_POINT_2F* AllocatePoints(std.nd* self, ulong _Count)
    {
        if (_Count > 2305843009213693951ul)
        {
            rmw();
        }
        ulong byteCount = _Count * 8;
        void* memory;
        if (byteCount >= 4096L)
        {
            memory = rmj(byteCount);
        }
        else if (byteCount != 0L)
        {
            memory = @new(byteCount);
        }
        else
        {
            memory = null;
        }
        return (D2D_POINT_2F*)memory;
    }

    internal static unsafe std.nd* IdentityNdRef(std.nd* self)
    {
        return self;
    }

    internal static unsafe std.of* CastNiToOf(std.ni* self)
    {
        return (std.of*)self;
    }

    /// <summary>
    /// Has an empty body, so the ints between _First and _Last are not touched.
    /// </summary>
    internal static unsafe void ClearIntRange(std.TreeNode* self, int* _First, int* _Last)
    {
    }

    /// <summary>
    /// Forwards to sgi with self viewed as SizeTracker and discards the returned end pointer;
    /// CopyIntsToDest returns it.
    /// </summary>
    internal static unsafe void UninitCopyInts(std.TreeNode* self, int* _First, int* _Last, int* _Dest)
    {
        sgi(_First, _Last, _Dest, (std.SizeTracker*)self);
    }

    internal static unsafe int* CopyIntsToDest(std.TreeNode* self, int* _First, int* _Last, int* _Dest)
    {
        return sgi(_First, _Last, _Dest, (std.SizeTracker*)self);
    }

    /// <summary>
    /// Returns (2^64 - 1) / 4 rounded down, the largest int count whose four-byte-per-int size fits
    /// in 64 bits.
    /// </summary>
    internal static unsafe ulong MaxIntCount(std.TreeNode* self)
    {
        return 4611686018427387903ul;
    }

    internal static unsafe int* AllocateInts(std.SizeTracker* self, ulong _Count)
    {
        if (_Count > 4611686018427387903ul)
        {
            rmw();
        }
        ulong byteCount = _Count * 4;
        void* memory;
        if (byteCount >= 4096L)
        {
            memory = rmj(byteCount);
        }
        else if (byteCount != 0L)
        {
            memory = @new(byteCount);
        }
        else
        {
            memory = null;
        }
        return (int*)memory;
    }

    /// <summary>
    /// Passes the container to sfc through its od view.
    /// </summary>
    internal static unsafe void ClearOgContainer(std.og* self)
    {
        sfc((std.od*)self);
    }

    internal static unsafe std.nd* CastMyToNdAlt(std.my* self)
    {
        return (std.nd*)self;
    }

    /// <summary>
    /// Ignores tag and makes the same sgf call as UninitCopyPoints.
    /// </summary>
    internal static unsafe void CopyPointsWithAllocator(std.my* self, D2D_POINT_2F* _First, D2D_POINT_2F* _Last, D2D_POINT_2F* _Dest, std.lu tag)
    {
        sgf(_First, _Last, _Dest, (std.nd*)self);
    }

    internal static unsafe ulong MaxPointCountFromNd(std.nd* allocator)
    {
        return 2305843009213693951ul;
    }

    internal static unsafe std.of* CastOhToOf(std.oh* self)
    {
        return (std.of*)self;
    }

    /// <summary>
    /// Returns (2^64 - 1) / 136 rounded down, matching the 136-byte element size that AllocateNu
    /// uses; MaxOfCount returns the same limit.
    /// </summary>
    internal static unsafe ulong MaxNodeCount(std.ni* self)
    {
        return 135637824071393761ul;
    }

    internal static unsafe std.SizeTracker* CastNaToNmAlt(std.TreeNode* self)
    {
        return (std.SizeTracker*)self;
    }

    /// <summary>
    /// Ignores tag and makes the same sgi call as UninitCopyInts.
    /// </summary>
    internal static unsafe void CopyIntsWithAllocator(std.TreeNode* self, int* _First, int* _Last, int* _Dest, std.lu tag)
    {
        sgi(_First, _Last, _Dest, (std.SizeTracker*)self);
    }

    internal static unsafe ulong MaxIntCountFromNm(std.SizeTracker* allocator)
    {
        return 4611686018427387903ul;
    }

    internal static unsafe std.nd* CastNwToNdAlt(std.nw* self)
    {
        return (std.nd*)self;
    }

    internal static unsafe std.of* CastNiToOfAlt(std.ni* self)
    {
        return (std.of*)self;
    }

    internal static unsafe ulong MaxOfCount(std.of* allocator)
    {
        return 135637824071393761ul;
    }

    internal static unsafe std.SizeTracker* CastNxToNmAlt(std.nx* self)
    {
        return (std.SizeTracker*)self;
    }

    internal static unsafe std.of* CastOhToOfAlt(std.oh* self)
    {
        return (std.of*)self;
    }

    internal static unsafe void* PointIteratorToVoid(D2D_POINT_2F* _It)
    {
        return (void*)_It;
    }

    internal static unsafe void* IntIteratorToVoid(int* _It)
    {
        return (void*)_It;
    }

    internal static unsafe int* IdentityIntArgSecond(int* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Stores value in the first field of ok, where GetIntFromOk reads it back.
    /// </summary>
    internal static unsafe std.ok* InitOkWithInt(std.ok* self, int* value)
    {
        *(int**)self = value;
        return self;
    }

    internal static unsafe int* GetIntFromPointerRef(int** _Val)
    {
        return *_Val;
    }

    internal static unsafe int* IdentityIntArgThird(int* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void ClearNuSlot(std.nu** _Obj)
    {
    }

    internal static unsafe std.nf* IdentityNfRef(std.nf* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Replaces the pointer in *_Val with the one in *_New_val and returns the previous value, so
    /// the caller gets the old node pointer back.
    /// </summary>
    internal static unsafe std.nu* ExchangeNuPointer(std.nu** _Val, void** _New_val)
    {
        std.nu* previous = *_Val;
        *_Val = (std.nu*)*_New_val;
        return previous;
    }

    internal static unsafe D2D_POINT_2F* GetPointFromRef(D2D_POINT_2F** _It)
    {
        return *_It;
    }

    internal static unsafe void DestroyIntRange(int* _First, int* _Last, std.SizeTracker* _Al)
    {
    }

    internal static unsafe int* GetIntFromRef(int** _It)
    {
        return *_It;
    }

    internal static unsafe void ResetOo(std.oo* self)
    {
    }

    internal static unsafe void ResetOp(std.op* self)
    {
    }

    /// <summary>
    /// Uses a strict comparison, so equal ints return false; self is not used.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsIntLess(std.oq* self, int* _Left, int* _Right)
    {
        return *_Left < *_Right;
    }

    internal static unsafe std.nv* CastNiToNvAlt(std.ni* self)
    {
        return (std.nv*)self;
    }

    internal static unsafe std.oq* CastNiToOq(std.ni* self)
    {
        return (std.oq*)self;
    }

    /// <summary>
    /// Hands the int buffer to she.
    /// </summary>
    internal static unsafe void ClearIntBuffer(std.TreeNode* self)
    {
        she(self);
    }

    internal static unsafe std.oq* CastOsToOq(std.os* self)
    {
        return (std.oq*)self;
    }

    internal static unsafe std.nu* AllocateNu(std.of* self, ulong _Count)
    {
        if (_Count > 135637824071393761ul)
        {
            rmw();
        }
        ulong byteCount = _Count * 136;
        void* memory;
        if (byteCount >= 4096L)
        {
            memory = rmj(byteCount);
        }
        else if (byteCount != 0L)
        {
            memory = @new(byteCount);
        }
        else
        {
            memory = null;
        }
        return (std.nu*)memory;
    }

    /// <summary>
    /// Reinterprets the value storage address as an int pointer.
    /// </summary>
    internal static unsafe int* CastNfToInt(std.nf* _Val)
    {
        return (int*)_Val;
    }

    internal static unsafe std.nu** IdentityNuRef(std.nu** _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.ok* InitOkFromThisArg(std.ok* self, int* _This_arg)
    {
        *(int**)self = _This_arg;
        return self;
    }

    internal static unsafe std.ok* IdentityOkRef(std.ok* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void AssignNuPointer(std.nu** _Obj, std.nu** source)
    {
        *_Obj = *source;
    }

    internal static unsafe std.nu** IdentityNuRefAlt(std.nu** _Arg)
    {
        return _Arg;
    }

    internal static unsafe D2D_POINT_2F* IdentityPointArgAlt(D2D_POINT_2F* _Arg)
    {
        return _Arg;
    }

    internal static unsafe D2D_POINT_2F* GetPointFromRefAlt(D2D_POINT_2F** _Val)
    {
        return *_Val;
    }

    internal static unsafe std.nv* IdentityNvArg(std.nv* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Returns the byte size of _Count elements at 136 bytes each, after sending counts above the
    /// fitting limit to rmw. This is the same size AllocateNu computes.
    /// </summary>
    internal static ulong MaxNuCount(ulong _Count)
    {
        if (_Count > 135637824071393761ul)
        {
            rmw();
        }
        return _Count * 136;
    }

    /// <summary>
    /// Ignores the tag argument and stores _This_arg as InitOkFromThisArg does.
    /// </summary>
    internal static unsafe std.ok* InitOkExactArgs(std.ok* self, std._Exact_args_t tag, int* _This_arg)
    {
        *(int**)self = _This_arg;
        return self;
    }

    internal static unsafe void* NfIteratorToVoid(std.nf* _It)
    {
        return (void*)_It;
    }

    internal static unsafe std.nu** IdentityNuPointerVal(std.nu** _Val)
    {
        return _Val;
    }

    internal static unsafe void* NuIteratorToVoid(std.nu** _It)
    {
        return (void*)_It;
    }

    internal static unsafe std.nu** IdentityNuPointerArg(std.nu** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Stores _Arg in the first field of ou and returns it.
    /// </summary>
    internal static unsafe std.ou* InitOuWithInt(std.ou* self, int* _Arg)
    {
        *(int**)self = _Arg;
        return self;
    }

    /// <summary>
    /// Reads back the int pointer that the InitOk helpers stored in the tuple's first field.
    /// </summary>
    internal static unsafe int* GetIntFromOk(std.ok* _Tuple)
    {
        return *(int**)_Tuple;
    }

    /// <summary>
    /// Each Reset helper here zeroes the first eight bytes, clearing the stored pointer without
    /// releasing what it pointed to.
    /// </summary>
    internal static unsafe ATL.om* ResetOm(ATL.om* self)
    {
        *(long*)self = 0L;
        return self;
    }

    internal static unsafe ATL.ol* ResetOl(ATL.ol* self)
    {
        *(long*)self = 0L;
        return self;
    }

    internal static unsafe ATL.nj* ResetNj(ATL.nj* self)
    {
        *(long*)self = 0L;
        return self;
    }

    internal static unsafe ATL.nk* ResetNk(ATL.nk* self)
    {
        *(long*)self = 0L;
        return self;
    }

    internal static unsafe std.ok* IdentityOkArg(std.ok* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.SizeTracker* IdentityNmRef(std.SizeTracker* self)
    {
        return self;
    }

    /// <summary>
    /// Ignores size and returns _Where, so the object is constructed in memory the caller already
    /// holds.
    /// </summary>
    internal static unsafe void* PlacementAllocate(ulong size, void* _Where, m.__clr_placement_new_t tag)
    {
        return _Where;
    }

    /// <summary>
    /// Passes the HWND from the first field of the CWindow, along with lpRect, straight to
    /// ValidateRect and returns its BOOL.
    /// </summary>
    internal static unsafe int ValidateWindowRect(ATL.CWindow* self, tagRECT* lpRect)
    {
        return ValidateRect(*(HWND__**)self, lpRect);
    }

    /// <summary>
    /// A null rectangle makes InvalidateRect cover the whole client area, and bErase chooses
    /// whether the background is erased when that area is repainted.
    /// </summary>
    internal static unsafe int InvalidateWindowRect(ATL.CWindow* self, int bErase)
    {
        return InvalidateRect(*(HWND__**)self, null, bErase);
    }

    /// <summary>
    /// Hands the hyperlink to spb through its sd view.
    /// </summary>
    internal static unsafe void ResetAeroHyperLink(CAeroHyperLink* self)
    {
        spb((WTL.sd*)self);
    }

    /// <summary>
    /// Stores the handle from BeginDeferWindowPos, sized for nWindows, in the first field.
    /// DeferWindowPosition and EndDeferPos read the handle from there, so this call must come
    /// first.
    /// </summary>
    internal static unsafe CDeferWindowPos* BeginDeferPos(CDeferWindowPos* self, int nWindows)
    {
        *(HDWP__**)self = BeginDeferWindowPos(nWindows);
        return self;
    }

    /// <summary>
    /// Applies every queued move in one step. The stored handle is not cleared afterwards, so a new
    /// batch needs BeginDeferPos again.
    /// </summary>
    internal static unsafe void EndDeferPos(CDeferWindowPos* self)
    {
        EndDeferWindowPos(*(HDWP__**)self);
    }

    /// <summary>
    /// Reorders the arguments because DeferWindowPos takes the insert-after window third. It stores
    /// the handle DeferWindowPos returns, since later defers and EndDeferPos must use that returned
    /// handle rather than the earlier one.
    /// </summary>
    internal static unsafe void DeferWindowPosition(CDeferWindowPos* self, HWND__* hWnd, int rcLeft, int rcTop, int rcWidth, int rcHeight, uint nFlags, HWND__* hWndInsertAfter)
    {
        *(HDWP__**)self = DeferWindowPos(*(HDWP__**)self, hWnd, hWndInsertAfter, rcLeft, rcTop, rcWidth, rcHeight, nFlags);
    }

    /// <summary>
    /// Assigns through sot on the PointerCell views of both panes and returns self so assignments
    /// can be chained; AssignPaneFromPaneAlt does the same through aevw.
    /// </summary>
    internal static unsafe WTLDOCK.CLayoutMgrBaseImpl.CPane* AssignPaneFromPane(WTLDOCK.CLayoutMgrBaseImpl.CPane* self, WTLDOCK.CLayoutMgrBaseImpl.CPane* other)
    {
        sot((std.PointerCell*)self, (std.PointerCell*)other);
        return self;
    }

    /// <summary>
    /// Passes the container to sqb through its rz view.
    /// </summary>
    internal static unsafe void ClearRlContainer(std.rl* self)
    {
        sqb((std.rz*)self);
    }

    internal static unsafe void ClearQrContainer(std.qr* self)
    {
        srj((std.so*)self);
    }

    /// <summary>
    /// Calls snh with false and reports 0 whatever snh does.
    /// </summary>
    internal static unsafe int LoadConfigPage(OnAir.ConfigPage* self)
    {
        snh(self, false);
        return 0;
    }

    /// <summary>
    /// Refreshes the page through smq, the same call that both source notifications make.
    /// </summary>
    internal static unsafe void RefreshConfigPage(OnAir.ConfigPage* self)
    {
        smq(self);
    }

    internal static unsafe void NoOpConfigPage(OnAir.ConfigPage* self)
    {
    }

    internal static unsafe void ApplyConfigPage(OnAir.ConfigPage* self)
    {
        smx(self);
    }

    /// <summary>
    /// Ignores pSource and advance, so every source change triggers the same smq refresh.
    /// </summary>
    internal static unsafe void OnConfigSourceChanged(OnAir.ConfigPage* self, Object* pSource, [MarshalAs(UnmanagedType.U1)] bool advance)
    {
        smq(self);
    }

    /// <summary>
    /// Runs sms before smq, so smq sees the page after sms has acted on it.
    /// </summary>
    internal static unsafe void ResetConfigPageSource(OnAir.ConfigPage* self, Object* pSource)
    {
        sms(self);
        smq(self);
    }

    /// <summary>
    /// Ignores pSource and advance and calls smq just as OnConfigSourceChanged does.
    /// </summary>
    internal static unsafe void OnConfigSourceUpdated(OnAir.ConfigPage* self, Object* pSource, [MarshalAs(UnmanagedType.U1)] bool advance)
    {
        smq(self);
    }

    internal static unsafe std.NodePointerCell* GetRqFromRp(std.StreamHandle* self)
    {
        return *(std.NodePointerCell**)self;
    }

    internal static unsafe void ClearRpContainer(std.StreamHandle* self)
    {
        sqa(self);
    }

    /// <summary>
    /// Returns 0 without calling ImageList_Destroy when no image list is held; otherwise it returns
    /// ImageList_Destroy's result.
    /// </summary>
    internal static unsafe int DestroyImageList(WTL.rx* self)
    {
        int result;
        _IMAGELIST* imageList = *(_IMAGELIST**)self;
        if (imageList == null)
        {
            return 0;
        }
        result = ImageList_Destroy(imageList);
        // Clears the handle only when destruction succeeds, so after a failure the wrapper still
        // holds it and a later call will try again.
        if (result != 0)
        {
            *(long*)self = 0L;
        }
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsImageListNull(WTL.rx* self)
    {
        return *(long*)self == 0L;
    }

    internal static unsafe _IMAGELIST* GetImageListHandle(WTL.rx* self)
    {
        return *(_IMAGELIST**)self;
    }

    /// <summary>
    /// Follows the same logic as DestroyImageList, including keeping the handle after a failed
    /// destroy, but discards the result.
    /// </summary>
    internal static unsafe void ReleaseImageList(WTL.rx* self)
    {
        _IMAGELIST* imageList = *(_IMAGELIST**)self;
        if (imageList != null && ImageList_Destroy(imageList) != 0)
        {
            *(long*)self = 0L;
        }
    }

    /// <summary>
    /// Overwrites the stored handle without destroying the previous one.
    /// </summary>
    internal static unsafe WTL.rx* SetImageListHandle(WTL.rx* self, _IMAGELIST* hImageList)
    {
        *(_IMAGELIST**)self = hImageList;
        return self;
    }

    internal static unsafe WTL.WindowHandleHolder* SetWindowHandle(WTL.WindowHandleHolder* self, HWND__* hWnd)
    {
        *(HWND__**)self = hWnd;
        return self;
    }

    internal static unsafe void ClearRzContainer(std.rz* self)
    {
        sqb(self);
    }

    /// <summary>
    /// Forwards the title to sqd through the rn view and returns self.
    /// </summary>
    internal static unsafe WTL.rj* SetTitleString(WTL.rj* self, ATL._U_STRINGorID title)
    {
        sqd((WTL.rn*)self, title);
        return self;
    }

    internal static unsafe void NoOpWindowHandle(ATL.sa* self, HWND__* hWnd)
    {
    }

    /// <summary>
    /// Indexes from the buffer start held in the first field, stepping 4 bytes per int without
    /// bounds checking. Example: _Pos 5 returns the start plus 20 bytes.
    /// </summary>
    internal static unsafe int* GetIntAtPosition(std.TreeNode* self, ulong _Pos)
    {
        return (int*)(*(byte**)self + _Pos * 4);
    }

    internal static unsafe std.ElementAllocator2* CastRdToSc(std.SignalGate* self)
    {
        return (std.ElementAllocator2*)self;
    }

    internal static unsafe void NoOpRangeRb(std.SignalGate* self, std.ElementPointer* first, std.ElementPointer* last)
    {
    }

    /// <summary>
    /// Reads the first field as an ElementPointer pointer.
    /// </summary>
    internal static unsafe std.ElementPointer* GetRbFromRd(std.SignalGate* self)
    {
        return *(std.ElementPointer**)self;
    }

    /// <summary>
    /// Hands the container to sqg.
    /// </summary>
    internal static unsafe void ClearRdContainer(std.SignalGate* self)
    {
        sqg(self);
    }

    /// <summary>
    /// Reads the pane pointer stored in the first field of re.
    /// </summary>
    internal static unsafe WTLDOCK.CLayoutMgrBaseImpl.Pane* GetPaneFromRe(std.re* self)
    {
        return *(WTLDOCK.CLayoutMgrBaseImpl.Pane**)self;
    }

    internal static unsafe ATL.UploaderTarget* ResetRm(ATL.UploaderTarget* self)
    {
        *(long*)self = 0L;
        return self;
    }

    internal static unsafe ATL.si* GetSiFromSh(ATL.sh* self)
    {
        return *(ATL.si**)self;
    }

    /// <summary>
    /// Reads the same first-field pointer as GetSiFromSh but types it as Standard.IUIHandler.
    /// </summary>
    internal static unsafe Standard.IUIHandler* GetUIHandlerFromSh(ATL.sh* self)
    {
        return *(Standard.IUIHandler**)self;
    }

    internal static unsafe void ClearSjContainer(std.sj* self)
    {
        srh(self);
    }

    internal static unsafe void ClearSoContainer(std.so* self)
    {
        srj(self);
    }

    /// <summary>
    /// Sends message 0x453 to the HWND in the first field, passing lpSize as lParam with wParam 0,
    /// and returns the result truncated to int.
    /// </summary>
    internal static unsafe int GetListBoxSize(WTL.ToolbarWindow* self, tagSIZE* lpSize)
    {
        return (int)SendMessageW(*(HWND__**)self, 0x453, 0L, (long)lpSize);
    }

    /// <summary>
    /// Passes dwStyle as lParam with wParam 0 and returns the message result cast to uint.
    /// </summary>
    internal static unsafe uint SetListBoxStyle(WTL.ToolbarWindow* self, uint dwStyle)
    {
        return (uint)SendMessageW(*(HWND__**)self, 0x454, 0L, dwStyle);
    }

    /// <summary>
    /// Sends the string pointer as lParam and returns the message result truncated to int.
    /// </summary>
    internal static unsafe int AddComboString(WTL.WindowHandleCell* self, char* lpszString)
    {
        return (int)SendMessageW(*(HWND__**)self, 0x143, 0L, (long)lpszString);
    }

    /// <summary>
    /// Sends its message with both parameters zero and discards the result.
    /// </summary>
    internal static unsafe void ResetComboBox(WTL.WindowHandleCell* self)
    {
        SendMessageW(*(HWND__**)self, 0x14B, 0L, 0L);
    }

    /// <summary>
    /// Carries the index in wParam and the item data in lParam; a negative nIndex is sign-extended
    /// into a large unsigned wParam by the cast.
    /// </summary>
    internal static unsafe int SetComboItemData(WTL.WindowHandleCell* self, int nIndex, ulong dwItemData)
    {
        return (int)SendMessageW(*(HWND__**)self, 0x151, (ulong)nIndex, (long)dwItemData);
    }

    /// <summary>
    /// Sends the index in wParam and returns the full 64-bit message result as the item data.
    /// </summary>
    internal static unsafe ulong GetComboItemData(WTL.WindowHandleCell* self, int nIndex)
    {
        return (ulong)SendMessageW(*(HWND__**)self, 0x150, (ulong)nIndex, 0L);
    }

    /// <summary>
    /// Sends nSelect in wParam and returns the message result truncated to int.
    /// </summary>
    internal static unsafe int SetComboSelection(WTL.WindowHandleCell* self, int nSelect)
    {
        return (int)SendMessageW(*(HWND__**)self, 0x14E, (ulong)nSelect, 0L);
    }

    /// <summary>
    /// Takes no arguments beyond the handle and returns the message result as int.
    /// </summary>
    internal static unsafe int GetComboCount(WTL.WindowHandleCell* self)
    {
        return (int)SendMessageW(*(HWND__**)self, 0x147, 0L, 0L);
    }

    /// <summary>
    /// Returns the message result truncated to int, using the same handle field as the other combo
    /// helpers.
    /// </summary>
    internal static unsafe int GetComboSelection(WTL.WindowHandleCell* self)
    {
        return (int)SendMessageW(*(HWND__**)self, 0x146, 0L, 0L);
    }

    /// <summary>
    /// Replaces the HWND that every combo helper above reads from the first field.
    /// </summary>
    internal static unsafe WTL.WindowHandleCell* SetComboWindow(WTL.WindowHandleCell* self, HWND__* hWnd)
    {
        *(HWND__**)self = hWnd;
        return self;
    }

    internal static unsafe WTLDOCK.CLayoutMgrBaseImpl.CPane* AssignPaneFromPaneAlt(WTLDOCK.CLayoutMgrBaseImpl.CPane* self, WTLDOCK.CLayoutMgrBaseImpl.CPane* other)
    {
        aevw((std.PointerCell*)self, (std.PointerCell*)other);
        return self;
    }

    /// <summary>
    /// Passes self to thc through the CacheBase view and returns it.
    /// </summary>
    internal static unsafe ATL.tu* ResetTuFromAcg(ATL.tu* self)
    {
        thc((ATL.CacheBase*)self);
        return self;
    }

    internal static unsafe std.ElementAllocator2* CastUaToSc(std.SharedAllocatorA* self)
    {
        return (std.ElementAllocator2*)self;
    }

    /// <summary>
    /// Returns 0 for any message and does nothing else.
    /// </summary>
    internal static unsafe long HandleSdMessage(WTL.sd* self, uint message, ulong wParam, long lParam, int* handled)
    {
        return 0L;
    }

    /// <summary>
    /// Returns 128 for every message regardless of its parameters.
    /// </summary>
    internal static unsafe long ReturnOneHundredTwentyEight(WTL.sd* self, uint message, ulong wParam, long lParam, int* handled)
    {
        return 128L;
    }

    /// <summary>
    /// Only wParam values 13 and 32 trigger sst; all other values are ignored, and 0 is returned
    /// either way.
    /// </summary>
    internal static unsafe long HandleKeyPressForSd(WTL.sd* self, uint message, ulong wParam, long lParam, int* handled)
    {
        if (wParam == 13L || wParam == 32L)
        {
            sst(self);
        }
        return 0L;
    }

    /// <summary>
    /// Returns 1 for any message without acting on it.
    /// </summary>
    internal static unsafe long ReturnOneForSd(WTL.sd* self, uint message, ulong wParam, long lParam, int* handled)
    {
        return 1L;
    }

    /// <summary>
    /// Calls ssr for the control and returns 0.
    /// </summary>
    internal static unsafe long HandleSdCommand(WTL.sd* self, uint message, ulong wParam, long lParam, int* handled)
    {
        ssr(self);
        return 0L;
    }

    /// <summary>
    /// Passes the same list to svi twice, once viewed as a ValueSlot and once as a NodeAllocator3.
    /// </summary>
    internal static unsafe void ClearPzContainer(std.NodeList* self)
    {
        svi((std.ValueSlot*)self, (std.NodeAllocator3*)self);
    }

    internal static unsafe ATL.sh* ResetSh(ATL.sh* self)
    {
        *(long*)self = 0L;
        return self;
    }

    /// <summary>
    /// Returns self and ignores the allocator argument.
    /// </summary>
    internal static unsafe std.RawStorage* IdentityUpWithAllocator(std.RawStorage* self, std.RawStorage* _Al)
    {
        return self;
    }

    internal static unsafe WTL.ur* SetUrWindow(WTL.ur* self, HWND__* hWnd)
    {
        *(HWND__**)self = hWnd;
        return self;
    }

    /// <summary>
    /// Sends message 0x455 with both parameters zero and returns the result cast to uint.
    /// </summary>
    internal static unsafe uint GetListBoxCount(WTL.ToolbarWindow* self)
    {
        return (uint)SendMessageW(*(HWND__**)self, 0x455, 0L, 0L);
    }

    /// <summary>
    /// Fetches the string manager from qtn first, then passes it to qsi together with the nLength
    /// characters at pch.
    /// </summary>
    internal static unsafe ATL.StringBase* InitStringFromChars(ATL.StringBase* self, char* pch, int nLength)
    {
        ATL.IAtlStringMgr* stringManager = qtn();
        qsi((ATL.StringBufferHandle*)self, pch, nLength, stringManager);
        return self;
    }

    internal static unsafe std.va* CastRpToVa(std.StreamHandle* self)
    {
        return (std.va*)self;
    }

    /// <summary>
    /// Returns null whatever hWnd is passed.
    /// </summary>
    internal static unsafe HWND__* GetNullWindow(WTL.rn* self, HWND__* hWnd)
    {
        return null;
    }

    /// <summary>
    /// The rn hooks from here on are fixed-result stubs: message and notification hooks report 0
    /// and never inspect their arguments.
    /// </summary>
    internal static unsafe int ReturnZeroForMsg(WTL.rn* self, tagMSG* msg)
    {
        return 0;
    }

    internal static unsafe int ReturnZeroForNotify(WTL.rn* self, tagNMOBJECTNOTIFY* notify)
    {
        return 0;
    }

    internal static unsafe void NoOpRn(WTL.rn* self)
    {
    }

    internal static unsafe int ReturnZeroRnB(WTL.rn* self)
    {
        return 0;
    }

    internal static unsafe int ReturnZeroRnC(WTL.rn* self)
    {
        return 0;
    }

    internal static unsafe int ReturnZeroRnD(WTL.rn* self)
    {
        return 0;
    }

    internal static unsafe void NoOpRnSecond(WTL.rn* self)
    {
    }

    internal static unsafe int ReturnZeroRnF(WTL.rn* self)
    {
        return 0;
    }

    internal static unsafe std.ValueSlot* CastPzToUz(std.NodeList* self)
    {
        return (std.ValueSlot*)self;
    }

    internal static unsafe std.NodeAllocator3* CastPzToVg(std.NodeList* self)
    {
        return (std.NodeAllocator3*)self;
    }

    internal static unsafe std.NodeAllocator3* CastPzToVgAlt(std.NodeList* self)
    {
        return (std.NodeAllocator3*)self;
    }

    internal static unsafe std.NodeAllocator3* IdentityVgWithAllocator(std.NodeAllocator3* self, std.NodeAllocator3* _Al)
    {
        return self;
    }

    internal static unsafe std.va* CastVpToVa(std.vp* self)
    {
        return (std.va*)self;
    }

    internal static unsafe void NoOpRnThird(WTL.rn* self)
    {
    }

    internal static unsafe void NoOpRnFourth(WTL.rn* self)
    {
    }

    /// <summary>
    /// Reports true unconditionally.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ReturnTrueRn(WTL.rn* self)
    {
        return true;
    }

    internal static unsafe std.NodeAllocator3* CastVqToVg(std.vq* self)
    {
        return (std.NodeAllocator3*)self;
    }

    internal static unsafe std.NodeAllocator3* CastVqToVgAlt(std.vq* self)
    {
        return (std.NodeAllocator3*)self;
    }

    internal static unsafe std.ValueSlot* CastPzToUzAlt(std.NodeList* self)
    {
        return (std.ValueSlot*)self;
    }

    /// <summary>
    /// Does nothing with _Ptr; it is neither stored nor released.
    /// </summary>
    internal static unsafe void NoOpUzAssign(std.ValueSlot* self, std.NodeBlock3* _Ptr)
    {
    }

    /// <summary>
    /// Reads the first field of the PointerCell as a Pane pointer, the slot that the pane
    /// assignment helpers write through their PointerCell views.
    /// </summary>
    internal static unsafe WTLDOCK.CLayoutMgrBaseImpl.Pane* GetPaneFromRa(std.PointerCell* self)
    {
        return *(WTLDOCK.CLayoutMgrBaseImpl.Pane**)self;
    }

    internal static unsafe std.ElementPointer* IdentityRbArg(std.ElementPointer* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.ElementPointer* IdentityRbPtr(std.ElementPointer* _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe std.PointerCell* IdentityRaArg(std.PointerCell* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Reads the first field of the ElementPointer as a PaneBase pointer.
    /// </summary>
    internal static unsafe WTLDOCK.CLayoutMgrBaseImpl.PaneBase* GetPaneBaseFromRb(std.ElementPointer* self)
    {
        return *(WTLDOCK.CLayoutMgrBaseImpl.PaneBase**)self;
    }
}
