/*
 * Helpers that move data between raw native memory and managed objects. Most of them treat the
 * first eight bytes at a pointer as one slot: Reset methods zero it, Read methods load it as a
 * pointer, and Get...Ptr methods return the slot's own address so a callee can fill it.
 * Store/Get/Free triples keep managed callbacks and objects alive through a GCHandle whose value
 * lives in such a slot, so Store must run before any Get, and Free ends the pairing. Alongside
 * these sit checked arithmetic that returns an error code, size-tiered allocation, bounds-checked
 * copying, string resource lookup, wide-character formatting, and a create/delete pair for 64-byte
 * conversion profile blocks.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Hands _This to __ExceptionPtrDestroy. The memory at _This is not freed by this method.
    /// </summary>
    internal static unsafe void DestroyExceptionPtr(std.exception_ptr* _This)
    {
        __ExceptionPtrDestroy((void*)_This);
    }

    /// <summary>
    /// Copies _Rhs into _This through __ExceptionPtrCopy and returns _This, so the call can be
    /// chained like an assignment.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.exception_ptr* CopyExceptionPtr(std.exception_ptr* _This, std.exception_ptr* _Rhs)
    {
        __ExceptionPtrCopy((void*)_This, (void*)_Rhs);
        return _This;
    }

    /// <summary>
    /// Copies only the first eight bytes of _Right into _This and returns _This for chaining.
    /// </summary>
    internal static unsafe std._Iterator_base12* CopyIteratorBase(std._Iterator_base12* _This, std._Iterator_base12* _Right)
    {
        (*(long*)_This) = (*(long*)_Right);
        return _This;
    }

    /// <summary>
    /// Returns _This without reading source, so the target keeps its current contents.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.eh* AssignHandler(std.eh* _This, std.eh* source)
    {
        return _This;
    }

    /// <summary>
    /// Values whose signed form is zero or negative pass through unchanged, so 0 stays 0 and codes
    /// that already have the top bit set are not wrapped again. Positive values keep their low 16
    /// bits and are combined with the fixed upper word. For example, x = 5 gives 5 | 2147942400 =
    /// 2147942405, which is returned as the int -2147024891. x = 65541 loses its upper bits and
    /// gives the same result.
    /// </summary>
    internal static int HRESULT_FROM_WIN32(uint x)
    {
        uint res;
        if ((int)x <= 0)
        {
            res = x;
        }
        else
        {
            res = x & 65535 | 2147942400u;
        }
        return (int)res;
    }

    /// <summary>
    /// No memory is allocated. The caller-supplied address comes back as is, and the size and tag
    /// arguments are ignored. The other PlacementNew overloads below behave the same way.
    /// </summary>
    internal static unsafe void* PlacementNew(ulong size, void* _Where, ak.__clr_placement_new_t placement)
    {
        return _Where;
    }

    internal static long MaxSignedSize()
    {
        return long.MaxValue;
    }

    internal static ulong PassThroughLength(ulong _Len)
    {
        return _Len;
    }

    /// <summary>
    /// Has no body, so _This is left untouched; the same holds for the other empty Release helpers.
    /// </summary>
    internal static unsafe void ReleaseContainerBase(std._Container_base0* _This)
    {
    }

    internal static unsafe void ReleaseContainerBaseWithAllocator(std._Container_base0* _This, std._Fake_allocator* allocator)
    {
    }

    internal static unsafe int CreateConversionProfile(char* szPath, [MarshalAs(UnmanagedType.U1)] bool readOnly, IXMLDOMDocument* pXml, Renmevik.Component.MiriRia.Impl.IConversionProfile** ppInstance)
    {
        var _t = (Renmevik.Component.MiriRia.Impl.ConversionProfile*)@new(64uL);
        bool constructed = false;
        var profile = default(Renmevik.Component.MiriRia.Impl.ConversionProfile*);
        try
        {
            // A null block from @new skips eng; profile stays null and is still reported through
            // ppInstance.
            if (_t != IntPtr.Zero.ToPointer())
            {
                profile = eng(_t, szPath, readOnly, pXml);
            }
            else
            {
                profile = null;
            }
            // constructed turns true only after eng returns. If eng throws, the flag stays false
            // and the finally block frees the block; the exception then propagates and ppInstance
            // is never written.
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                // The size 64 must match the size allocated above and the size freed in
                // DeleteConversionProfile.
                delete(_t, 64uL);
            }
        }
        (*(long*)ppInstance) = (long)profile;
        return 0;
    }

    /// <summary>
    /// Returns 0 and leaves szBuffer as it is; GetProfileDescription below does the same.
    /// </summary>
    internal static unsafe int GetProfileString(Renmevik.Component.MiriRia.Impl.ConversionProfile* _This, char* szBuffer, uint bufferLength)
    {
        return 0;
    }

    internal static unsafe int GetProfileDescription(Renmevik.Component.MiriRia.Impl.ConversionProfile* _This, char* szBuffer, uint bufferLength)
    {
        return 0;
    }

    /// <summary>
    /// Runs enk on the profile, then frees the 64-byte block only when bit 0 of flags is set. With
    /// flags = 1 the profile is destroyed and freed; with flags = 0 only enk runs and the memory
    /// stays with the caller. _This is returned either way, and after a free it is the address of
    /// released memory.
    /// </summary>
    internal static unsafe void* DeleteConversionProfile(Renmevik.Component.MiriRia.Impl.ConversionProfile* _This, uint flags)
    {
        enk(_This);
        if ((flags & 1) != 0)
        {
            delete(_This, 64uL);
        }
        return _This;
    }

    /// <summary>
    /// Zeroes the first eight bytes so the slot holds a null pointer, and returns _This for
    /// chaining. Every Reset... and ResetSlot... helper below follows this same pattern for its own
    /// slot type.
    /// </summary>
    internal static unsafe ATL.gt* ResetFirstSlot(ATL.gt* _This)
    {
        (*(long*)_This) = (long)0;
        return _This;
    }

    /// <summary>
    /// Loads the eight-byte value stored at _This and returns it as a pointer. No null check or
    /// reference counting is done.
    /// </summary>
    internal static unsafe ATL.gv* ReadSlotValue(ATL.gu* _This)
    {
        return (ATL.gv*)*(long*)_This;
    }

    /// <summary>
    /// Returns the slot's own address rather than its contents, so a call can write a node list
    /// pointer straight into it. ReadSlotValue, by contrast, returns what is stored there.
    /// </summary>
    internal static unsafe IXMLDOMNodeList** GetNodeListSlot(ATL.gu* _This)
    {
        return (IXMLDOMNodeList**)_This;
    }

    internal static unsafe ATL.gs* ResetSecondSlot(ATL.gs* _This)
    {
        (*(long*)_This) = (long)0;
        return _This;
    }

    internal static unsafe ATL.gx* ReadElementSlot(ATL.gw* _This)
    {
        return (ATL.gx*)*(long*)_This;
    }

    internal static unsafe IXMLDOMElement** GetElementSlotPtr(ATL.gw* _This)
    {
        return (IXMLDOMElement**)_This;
    }

    internal static unsafe IXMLDOMElement* ReadElementPointer(ATL.gw* _This)
    {
        return (IXMLDOMElement*)*(long*)_This;
    }

    internal static unsafe ATL.gr* ResetThirdSlot(ATL.gr* _This)
    {
        (*(long*)_This) = (long)0;
        return _This;
    }

    internal static unsafe ATL.gz* ReadNodeSlot(ATL.gy* _This)
    {
        return (ATL.gz*)*(long*)_This;
    }

    internal static unsafe IXMLDOMNode** GetNodeSlotPtr(ATL.gy* _This)
    {
        return (IXMLDOMNode**)_This;
    }

    internal static unsafe IXMLDOMNode* ReadNodePointer(ATL.gy* _This)
    {
        return (IXMLDOMNode*)*(long*)_This;
    }

    internal static unsafe ATL.gq* ResetQuadSlot(ATL.gq* _This)
    {
        (*(long*)_This) = (long)0;
        return _This;
    }

    internal static unsafe ATL.gp* ResetPairSlot(ATL.gp* _This)
    {
        (*(long*)_This) = (long)0;
        return _This;
    }

    internal static unsafe ATL.hc* ReadFirstDocSlot(ATL.hb* _This)
    {
        return (ATL.hc*)*(long*)_This;
    }

    /// <summary>
    /// Returns the stored value as a document pointer. GetDocumentPtr returns the slot's address
    /// for filling it.
    /// </summary>
    internal static unsafe IXMLDOMDocument* ReadDocumentPointer(ATL.hb* _This)
    {
        return (IXMLDOMDocument*)*(long*)_This;
    }

    /// <summary>
    /// The header record sits 24 bytes before the character pointer stored in the slot, and that
    /// header address is what etv receives. For example, a stored pointer of 1048 gives a header at
    /// 1024.
    /// </summary>
    internal static unsafe void FreeStringData(ATL.hd* _This)
    {
        etv((ATL.CStringData*)(*(long*)_This - 24L));
    }

    /// <summary>
    /// Gets a manager pointer from etq first, then passes it to eqi together with _This
    /// reinterpreted as ATL.he.
    /// </summary>
    internal static unsafe ATL.hd* InitStringBuffer(ATL.hd* _This)
    {
        var _t = etq();
        eqi((ATL.he*)_This, _t);
        return _This;
    }

    internal static unsafe char* ReadStringBuffer(ATL.he* _This)
    {
        return (char*)*(long*)_This;
    }

    internal static unsafe void ReleaseEx(std.ex* _This)
    {
    }

    internal static unsafe void ReleaseFb(std.fb* _This)
    {
    }

    internal static unsafe ATL.IAtlStringMgr* GetStringManager()
    {
        return etq();
    }

    internal static unsafe ATL.gu* ResetNodeListSlot(ATL.gu* _This)
    {
        (*(long*)_This) = (long)0;
        return _This;
    }

    internal static unsafe ATL.gw* ResetElementSlot(ATL.gw* _This)
    {
        (*(long*)_This) = (long)0;
        return _This;
    }

    internal static unsafe ATL.gy* ResetNodeSlot(ATL.gy* _This)
    {
        (*(long*)_This) = (long)0;
        return _This;
    }

    internal static unsafe ATL.ha* ResetStringSlot(ATL.ha* _This)
    {
        (*(long*)_This) = (long)0;
        return _This;
    }

    internal static unsafe ATL.hb* ResetDocumentSlot(ATL.hb* _This)
    {
        (*(long*)_This) = (long)0;
        return _This;
    }

    /// <summary>
    /// Reinterprets the pointer without any offset, so the same address is returned under the other
    /// type.
    /// </summary>
    internal static unsafe std.fd* CastToStringView(std.ej* _This)
    {
        return (std.fd*)_This;
    }

    internal static unsafe void ReleaseBxty(std.fb._Bxty* _Ptr)
    {
    }

    /// <summary>
    /// Takes the same 24-byte step back to the header as FreeStringData before calling etv.
    /// </summary>
    internal static unsafe void FreeStringHandle(ATL.he* _This)
    {
        etv((ATL.CStringData*)(*(long*)_This - 24L));
    }

    /// <summary>
    /// Compares the pointed-to values as unsigned 64-bit numbers and returns the pointer to the
    /// larger one, with _Left winning a tie. Examples: *_Left = 3 and *_Right = 3 give _Left;
    /// *_Left = 2 and *_Right = 9 give _Right.
    /// </summary>
    internal static unsafe ulong* MaxPointerValue(ulong* _Left, ulong* _Right)
    {
        ulong* result;
        if ((ulong)(*(long*)_Left) >= (ulong)(*(long*)_Right))
        {
            result = _Left;
        }
        else
        {
            result = _Right;
        }
        return result;
    }

    internal static unsafe std.fd* CastExToFd(std.ex* _This)
    {
        return (std.fd*)_This;
    }

    /// <summary>
    /// Copies one 16-bit character unit from _Right to _Left.
    /// </summary>
    internal static unsafe void CopyChar(char* _Left, char* _Right)
    {
        (*(short*)_Left) = (*(short*)_Right);
    }

    /// <summary>
    /// _Count is in characters, so it is doubled to get the byte count for memmove, which handles
    /// overlapping ranges. For example, 5 characters move 10 bytes.
    /// </summary>
    internal static unsafe char* MoveChars(char* _First1, char* _First2, ulong _Count)
    {
        memmove(_First1, _First2, _Count * 2uL);
        return _First1;
    }

    /// <summary>
    /// If esl returns null for nID, the method returns 0 without calling eqr. Otherwise it returns
    /// the result of eqr for _This.
    /// </summary>
    internal static unsafe int LoadStringById(ATL.hd* _This, uint nID)
    {
        var _t = esl(nID, 0u);
        if (_t == IntPtr.Zero.ToPointer())
        {
            return 0;
        }
        return eqr(_This, _t, nID);
    }

    internal static unsafe HINSTANCE__* GetResourceInstance(uint nID)
    {
        return esl(nID, 0u);
    }

    /// <summary>
    /// Both character counts become byte counts before SafeMemoryCopy, so its size check works in
    /// bytes. For example, nDestLen 10 and nChars 12 give 20 and 24 bytes, SafeMemoryCopy returns
    /// 34 and nothing is copied. Its return value is discarded here.
    /// </summary>
    internal static unsafe void CopyStringChars(char* pchDest, ulong nDestLen, char* pchSrc, int nChars)
    {
        SafeMemoryCopy(pchDest, nDestLen * 2uL, pchSrc, (ulong)nChars * 2uL);
    }

    internal static unsafe char* ReadStringPointer(ATL.he* _This)
    {
        return (char*)*(long*)_This;
    }

    internal static unsafe void ReleaseCharPointer(char** _Obj)
    {
    }

    internal static unsafe char* PassThroughChar(char* _Ptr)
    {
        return _Ptr;
    }

    /// <summary>
    /// Returns one less than long.MaxValue, whereas MaxFdCount returns long.MaxValue itself.
    /// </summary>
    internal static unsafe ulong MaxStringLength(std.ej* _This)
    {
        return 9223372036854775806uL;
    }

    internal static unsafe char* AllocateStringBuffer(std.fd* _This, ulong _Count)
    {
        if (_Count > 9223372036854775807uL)
        {
            emw();
        }
        ulong num = _Count * 2uL;
        void* _t;
        // The boundary is inclusive: exactly 4096 bytes (2048 characters) goes to ery.
        if (num >= 4096uL)
        {
            _t = ery(num);
        }
        else if (num != 0L)
        {
            _t = @new(num);
        }
        else
        {
            _t = IntPtr.Zero.ToPointer();
        }
        return (char*)_t;
    }

    internal static unsafe std.fd* IdentityFd(std.fd* _This)
    {
        return _This;
    }

    internal static unsafe std.fd* CastToFdView(std.ej* _This)
    {
        return (std.fd*)_This;
    }

    internal static unsafe std.fb._Bxty* ResetBxty(std.fb._Bxty* _This)
    {
        (*(long*)_This) = (long)0;
        return _This;
    }

    internal static unsafe ulong MaxFdCount(std.fd* _This)
    {
        return 9223372036854775807uL;
    }

    internal static unsafe std.fd* CastExToFdView(std.ex* _This)
    {
        return (std.fd*)_This;
    }

    /// <summary>
    /// Copies the eight-byte pointer value from _Val into _Obj.
    /// </summary>
    internal static unsafe void AssignCharPointer(char** _Obj, char** _Val)
    {
        (*(long*)_Obj) = (*(long*)_Val);
    }

    internal static unsafe char** IdentityCharPointer(char** _Val)
    {
        return _Val;
    }

    internal static unsafe void* CastCharIterToVoid(char** _It)
    {
        return _It;
    }

    /// <summary>
    /// Mirrors MaxPointerValue but returns the pointer to the smaller value. Because the test is
    /// *_Right &gt;= *_Left, a tie also returns _Left.
    /// </summary>
    internal static unsafe ulong* MinPointerValue(ulong* _Left, ulong* _Right)
    {
        ulong* result;
        if ((ulong)(*(long*)_Right) >= (ulong)(*(long*)_Left))
        {
            result = _Left;
        }
        else
        {
            result = _Right;
        }
        return result;
    }

    internal static unsafe void* AllocateBuffer(ulong _Bytes)
    {
        if (_Bytes >= 4096uL)
        {
            return ery(_Bytes);
        }
        if (_Bytes != 0L)
        {
            return @new(_Bytes);
        }
        return IntPtr.Zero.ToPointer();
    }

    /// <summary>
    /// Converts a character count to bytes under the same limit as AllocateStringBuffer. For
    /// example, 100 gives 200, and counts above long.MaxValue first reach emw.
    /// </summary>
    internal static ulong ByteCountFor(ulong _Count)
    {
        if (_Count > 9223372036854775807uL)
        {
            emw();
        }
        return _Count * 2uL;
    }

    internal static unsafe char** IdentityCharArg(char** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Reads the current printf options, ORs them with 4, and passes a null locale argument. A
    /// negative result from __stdio_common_vswprintf_s is reported as -1; a non-negative count
    /// passes through unchanged.
    /// </summary>
    internal static unsafe int FormatWideToBuffer(char* pszBuffer, ulong nLength, char* pszFormat, sbyte* args)
    {
        int num = __stdio_common_vswprintf_s((ulong)(*(long*)__local_stdio_printf_options() | 4L), pszBuffer, nLength, pszFormat, (sbyte*)IntPtr.Zero.ToPointer(), args);
        int result;
        if (num >= 0)
        {
            result = num;
        }
        else
        {
            result = -1;
        }
        return result;
    }

    /// <summary>
    /// Passes a null buffer of length 0, with the options ORed with 6, so no characters are stored
    /// anywhere. A non-negative result from the call is returned; a negative one becomes -1.
    /// </summary>
    internal static unsafe int FormatWideVarArgs(char* pszFormat, sbyte* args)
    {
        int num = __stdio_common_vswprintf((ulong)(*(long*)__local_stdio_printf_options() | 6L), (char*)IntPtr.Zero.ToPointer(), 0uL, pszFormat, (sbyte*)IntPtr.Zero.ToPointer(), args);
        int result;
        if (num >= 0)
        {
            result = num;
        }
        else
        {
            result = -1;
        }
        return result;
    }

    internal static unsafe void* PlacementNew(ulong _Size, void* _Where)
    {
        return _Where;
    }

    /// <summary>
    /// The checks run in a fixed order. A zero _SourceSize returns 0 before any pointer is checked,
    /// so null pointers are accepted when there is nothing to copy. Next, a null destination and
    /// then a null source each set errno to 22, call _invalid_parameter_noinfo and return 22. A
    /// destination smaller than the source does the same with 34. Only then does memmove copy
    /// _SourceSize bytes.
    /// </summary>
    internal static unsafe int SafeMemoryCopy(void* _Destination, ulong _DestinationSize, void* _Source, ulong _SourceSize)
    {
        if (_SourceSize == 0L)
        {
            return 0;
        }

        if (_Destination == IntPtr.Zero.ToPointer())
        {
            (*_errno()) = 22;
            _invalid_parameter_noinfo();
            return 22;
        }

        if (_Source == IntPtr.Zero.ToPointer())
        {
            (*_errno()) = 22;
            _invalid_parameter_noinfo();
            return 22;
        }

        if (_DestinationSize < _SourceSize)
        {
            (*_errno()) = 34;
            _invalid_parameter_noinfo();
            return 34;
        }
        memmove(_Destination, _Source, _SourceSize);
        return 0;
    }

    /// <summary>
    /// Routes an error number as follows. 0 and 80 come back unchanged with no call; 12 passes one
    /// fixed code to euq and returns. 22 and 34 go straight to the two euq calls after the switch,
    /// while any other value first calls euq with its own code and then reaches those two calls as
    /// well.
    /// </summary>
    internal static int CheckErrorCode(int nError)
    {
        switch (nError)
        {
            case 0:
            case 80:
            {
                return nError;
            }
            case 12:
            {
                euq(-2147024882);
                return nError;
            }
            case 22:
            case 34:
            {
                break;
            }
            default:
            {
                euq(-2147467259);
                break;
            }
        }
        euq(-2147024809);
        euq(-2147024882);
        return nError;
    }

    /// <summary>
    /// Runs wmemcpy_s and sends its error number through CheckErrorCode, whose result is dropped.
    /// </summary>
    internal static unsafe void SafeWideCopy(char* _S1, ulong _N1, char* _S2, ulong _N)
    {
        CheckErrorCode(wmemcpy_s(_S1,_N1, _S2,_N));
    }

    /// <summary>
    /// Returns nLength as given; pszSrc is not read.
    /// </summary>
    internal static unsafe int CountStringChars(char* pszSrc, int nLength)
    {
        return nLength;
    }

    /// <summary>
    /// The resource name is (id &gt;&gt; 4) + 1, cut to 16 bits, so IDs 32 to 47 all look up the
    /// same block. For example, ID 37 gives 37 &gt;&gt; 4 = 2, plus 1 = 3. The type argument is 6.
    /// A failed lookup returns null; otherwise esk receives the found resource and the original id.
    /// </summary>
    internal static unsafe ATL.ATLSTRINGRESOURCEIMAGE* LoadStringResourceImage(HINSTANCE__* hInstance, uint id)
    {
        var _t = FindResourceW(hInstance, (ulong)(uint)(ushort)((id >> 4)+1u), 6L);
        if (_t == IntPtr.Zero.ToPointer())
        {
            return null;
        }
        return esk(hInstance, _t, id);
    }

    /// <summary>
    /// Uses the same block arithmetic through FindResourceExW, where wLanguage selects the language
    /// and the type comes before the name in the argument list.
    /// </summary>
    internal static unsafe ATL.ATLSTRINGRESOURCEIMAGE* LoadStringResourceImage(HINSTANCE__* hInstance, uint id, ushort wLanguage)
    {
        var _t = FindResourceExW(hInstance, 6L, (ulong)(uint)(ushort)((id >> 4) + 1u), wLanguage);
        if (_t == IntPtr.Zero.ToPointer())
        {
            return null;
        }
        return esk(hInstance, _t, id);
    }

    /// <summary>
    /// Stores pMgr in the first eight bytes of _This.
    /// </summary>
    internal static unsafe void SetNilStringManager(ATL.CNilStringData* _This, ATL.IAtlStringMgr* pMgr)
    {
        (*(long*)_This) = (long)pMgr;
    }

    /// <summary>
    /// A zero tLeft is handled first, both because the product is 0 and because the overflow test
    /// divides by tLeft. Overflow is detected by ulong.MaxValue / tLeft &lt; tRight. For example,
    /// with tLeft = tRight = 2^32 the quotient is 2^32 - 1, which is smaller, so the error code is
    /// returned and *ptResult is not written.
    /// </summary>
    internal static unsafe int MultiplyChecked(ulong* ptResult, ulong tLeft, ulong tRight)
    {
        if (tLeft == 0L)
        {
            (*(long*)ptResult) = (long)0;
            return 0;
        }
        if (ulong.MaxValue / tLeft < tRight)
        {
            return -2147024362;
        }
        (*(long*)ptResult) = (long)(tLeft * tRight);
        return 0;
    }

    /// <summary>
    /// ulong.MaxValue - tLeft is the largest addend that still fits, so the test itself cannot
    /// overflow. For example, with tLeft = ulong.MaxValue - 10, tRight = 11 fails and tRight = 10
    /// succeeds. On failure *ptResult is not written.
    /// </summary>
    internal static unsafe int AddChecked(ulong* ptResult, ulong tLeft, ulong tRight)
    {
        if (ulong.MaxValue - tLeft < tRight)
        {
            return -2147024362;
        }
        (*(long*)ptResult) = (long)(tLeft + tRight);
        return 0;
    }

    /// <summary>
    /// Applies the same test against int.MaxValue. For example, tLeft = 2147483640 allows tRight up
    /// to 7, and tRight = 8 returns the error code.
    /// </summary>
    internal static unsafe int AddCheckedInt(int* ptResult, int tLeft, int tRight)
    {
        if (int.MaxValue - tLeft < tRight)
        {
            return -2147024362;
        }
        (*ptResult) = tLeft + tRight;
        return 0;
    }

    /// <summary>
    /// Rounds n up to a multiple of nAlign by adding nAlign - 1 and masking off the low bits; the
    /// mask is correct only when nAlign is a power of two. Examples: n = 13 with nAlign = 8 gives
    /// 20 &amp; ~7 = 16, and n = 16 stays 16.
    /// </summary>
    internal static int AlignUp(int n, uint nAlign)
    {
        return (int)((long)n + (long)nAlign - 1 & (long)(~((int)nAlign - 1)));
    }

    /// <summary>
    /// Multiplies in 64 bits so the true product is available, then rejects anything above
    /// uint.MaxValue. For example, 70000 * 70000 = 4900000000 returns the error code without
    /// writing, while 60000 * 60000 = 3600000000 fits.
    /// </summary>
    internal static unsafe int MultiplyCheckedUInt(uint* piResult, uint iLeft, uint iRight)
    {
        ulong num = (ulong)iLeft * (ulong)iRight;
        if (num > 4294967295u)
        {
            return -2147024362;
        }
        (*(int*)piResult) = (int)num;
        return 0;
    }

    /// <summary>
    /// Applies the AddChecked pattern to uint: uint.MaxValue - tLeft is the largest tRight allowed.
    /// </summary>
    internal static unsafe int AddCheckedUInt(uint* ptResult, uint tLeft, uint tRight)
    {
        if (uint.MaxValue - tLeft < tRight)
        {
            return -2147024362;
        }
        (*(int*)ptResult) = (int)(tLeft + tRight);
        return 0;
    }

    internal static unsafe ATL.IAtlStringMgr* CastToStringMgrInterface(ATL.CAtlStringMgr* _This)
    {
        return (ATL.IAtlStringMgr*)_This;
    }

    internal static unsafe void* CastInitializerToVoid(ATL.ATLImplementationDetails.CAtlStringMgrStaticInitializer* _This)
    {
        return _This;
    }

    /// <summary>
    /// Calls etq for its effect and discards the result; InitializeStringMgr does the same.
    /// </summary>
    internal static unsafe ATL.ATLImplementationDetails.CAtlStringMgrStaticInitializer* EnsureStringMgrInitialized(ATL.ATLImplementationDetails.CAtlStringMgrStaticInitializer* _This)
    {
        etq();
        return _This;
    }

    internal static unsafe void InitializeStringMgr()
    {
        etq();
    }

    /// <summary>
    /// Does the same byte conversion as CopyStringChars, but the copy goes through ett.
    /// </summary>
    internal static unsafe void CopyWideChars(char* pchDest, ulong nDestLen, char* pchSrc, int nChars)
    {
        ett(pchDest, nDestLen * 2uL, pchSrc, (ulong)nChars * 2uL);
    }

    /// <summary>
    /// Returns the header address 24 bytes before the stored character pointer, the same address
    /// FreeStringData passes to etv.
    /// </summary>
    internal static unsafe ATL.CStringData* GetStringData(ATL.he* _This)
    {
        return (ATL.CStringData*)(*(long*)_This - 24L);
    }

    internal static void ThrowInvalidArg()
    {
        euq(-2147024882);
    }

    internal static unsafe char* GetBufferWithMinLength(ATL.he* _This, int nMinBufferLength)
    {
        return eud(_This, nMinBufferLength);
    }

    /// <summary>
    /// A nonzero result from IsEqualGUID maps to true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AreGuidsEqual(_GUID* guidOne, _GUID* guidOther)
    {
        return IsEqualGUID(guidOne, guidOther) != 0;
    }

    internal static unsafe char** CastBstrToCharPointer(ATL.CComBSTR* _This)
    {
        return (char**)_This;
    }

    /// <summary>
    /// Zeroing the slot makes IsBstrEmpty report true; nothing is freed here.
    /// </summary>
    internal static unsafe ATL.CComBSTR* ResetBstr(ATL.CComBSTR* _This)
    {
        (*(long*)_This) = (long)0;
        return _This;
    }

    /// <summary>
    /// Drops the VariantClear result. ClearVariantResult returns it, and ClearVariantChecked passes
    /// a negative result to euq.
    /// </summary>
    internal static unsafe void ClearVariant(ATL.CComVariant* _This)
    {
        VariantClear((tagVARIANT*)_This);
    }

    internal static unsafe int ClearVariantResult(ATL.CComVariant* _This)
    {
        return VariantClear((tagVARIANT*)_This);
    }

    internal static unsafe void ClearVariantChecked(ATL.CComVariant* _This)
    {
        int hr = VariantClear((tagVARIANT*)_This);
        if (hr < 0)
        {
            euq(hr);
        }
    }

    /// <summary>
    /// Writes zero into the leading 16-bit type field so the variant reads as empty before eul
    /// stores lpszSrc in it.
    /// </summary>
    internal static unsafe ATL.CComVariant* SetVariantString(ATL.CComVariant* _This, char* lpszSrc)
    {
        (*(short*)_This) = (short)0;
        eul(_This, lpszSrc);
        return _This;
    }

    /// <summary>
    /// Passes the stored pointer to SysFreeString but does not clear the slot. IsBstrEmpty keeps
    /// returning false until ResetBstr runs.
    /// </summary>
    internal static unsafe void FreeBstr(ATL.CComBSTR* _This)
    {
        SysFreeString((char*)*(long*)_This);
    }

    /// <summary>
    /// True only when the stored pointer is null.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsBstrEmpty(ATL.CComBSTR* _This)
    {
        return ((byte)(*(long*)_This == 0L ? 1 : 0)) != 0;
    }

    /// <summary>
    /// Stores hr in the first four bytes and returns _This.
    /// </summary>
    internal static unsafe ATL.CAtlException* SetExceptionHResult(ATL.CAtlException* _This, int hr)
    {
        (*(int*)_This) = hr;
        return _This;
    }

    internal static unsafe char* GetBstrPointer(ATL.CComBSTR* _This)
    {
        return (char*)*(long*)_This;
    }

    internal static unsafe IUnknown* IdentityUnknown(IUnknown* p)
    {
        return p;
    }

    internal static unsafe void* PlacementNew(ulong size, void* _Where, af.__clr_placement_new_t placement)
    {
        return _Where;
    }

    /// <summary>
    /// Reads the slot's eight-byte value as a GCHandle and casts its target to VideoConverter. The
    /// slot must hold an unfreed handle from StoreVideoConverterHandle. ReadVideoConverter does the
    /// same work.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe Renmevik.Component.MiriRia.Impl.VideoConverter GetVideoConverter(hp* _This)
    {
        System.IntPtr _t = new System.IntPtr(*(long*)_This);
        System.Runtime.InteropServices.GCHandle target = (System.Runtime.InteropServices.GCHandle)_t;
        return (Renmevik.Component.MiriRia.Impl.VideoConverter)target.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe Renmevik.Component.MiriRia.Impl.VideoConverter ReadVideoConverter(hp* _This)
    {
        System.IntPtr _t = new System.IntPtr(*(long*)_This);
        System.Runtime.InteropServices.GCHandle target = (System.Runtime.InteropServices.GCHandle)_t;
        return (Renmevik.Component.MiriRia.Impl.VideoConverter)target.Target;
    }

    /// <summary>
    /// Frees the handle, so the converter is no longer kept alive by it, then zeroes the slot so it
    /// stops holding the freed handle value.
    /// </summary>
    [SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeVideoConverterHandle(hp* _This)
    {
        System.IntPtr _t = new System.IntPtr(*(long*)_This);
        System.Runtime.InteropServices.GCHandle target = (System.Runtime.InteropServices.GCHandle)_t;
        target.Free();
        (*(long*)_This) = 0L;
    }

    /// <summary>
    /// GCHandle.Alloc with the default type keeps t reachable until the matching Free runs. The
    /// handle value overwrites whatever the slot held, and that earlier handle is not released
    /// here.
    /// </summary>
    internal static unsafe hp* StoreVideoConverterHandle(hp* _This, Renmevik.Component.MiriRia.Impl.VideoConverter t)
    {
        System.IntPtr _new = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(t);
        (*(long*)_This) = (long)_new.ToPointer();
        return _This;
    }

    internal static unsafe void* PlacementNew(ulong size, void* _Where, bd.__clr_placement_new_t placement)
    {
        return _Where;
    }

    internal static unsafe void* PlacementNew(ulong size, void* _Where, az.__clr_placement_new_t placement)
    {
        return _Where;
    }

    internal static unsafe void* PlacementNew(ulong size, void* _Where, ae.__clr_placement_new_t placement)
    {
        return _Where;
    }

    internal static unsafe void* PlacementNew(ulong size, void* _Where, ah.__clr_placement_new_t placement)
    {
        return _Where;
    }

    /// <summary>
    /// Returns 0 without reading any argument.
    /// </summary>
    internal static unsafe int HandleMediaCallback(Renmevik.Component.MiriRia.MediaManagerCallbackAdapter* _This, int iTrack, df_MixerSourcePlugIn.ITimelineObject* pObject, int nAction, long name, long iSize)
    {
        return 0;
    }

    internal static unsafe ATL.kf* ResetSlotKf(ATL.kf* _This)
    {
        (*(long*)_This) = (long)0;
        return _This;
    }

    /// <summary>
    /// Returns the slot's address so an ITimelineObject pointer can be written into it; the other
    /// Get...Ptr helpers below do the same for their interface types.
    /// </summary>
    internal static unsafe df_MixerSourcePlugIn.ITimelineObject** GetTimelineObjectPtr(ATL.kg* _This)
    {
        return (df_MixerSourcePlugIn.ITimelineObject**)_This;
    }

    internal static unsafe ATL.ki* ReadSlotKh(ATL.kh* _This)
    {
        return (ATL.ki*)*(long*)_This;
    }

    internal static unsafe ATL.kc* ResetSlotKc(ATL.kc* _This)
    {
        (*(long*)_This) = (long)0;
        return _This;
    }

    internal static unsafe df_MixerSourcePlugIn.IRenderingResource** GetRenderingResourcePtr(ATL.kj* _This)
    {
        return (df_MixerSourcePlugIn.IRenderingResource**)_This;
    }

    internal static unsafe df_MixerSourcePlugIn.IRenderingResource* ReadRenderingResource(ATL.kj* _This)
    {
        return (df_MixerSourcePlugIn.IRenderingResource*)*(long*)_This;
    }

    /// <summary>
    /// Reinterprets the slot as ld and forwards to the other GetDrawingDeviceFromHandle overload.
    /// ReadDrawingDevice below does the same.
    /// </summary>
    internal static unsafe Renmevik.Component.MiriRia.DrawingDevice GetDrawingDeviceFromHandle(msclr.kk* _This)
    {
        return GetDrawingDeviceFromHandle((ld*)(msclr.kk*)_This);
    }

    internal static unsafe Renmevik.Component.MiriRia.DrawingDevice ReadDrawingDevice(msclr.kk* _This)
    {
        return GetDrawingDeviceFromHandle((ld*)(msclr.kk*)_This);
    }

    /// <summary>
    /// Allocates a GCHandle for _ptr and stores its value in the slot; the device stays reachable
    /// while that handle exists.
    /// </summary>
    internal static unsafe msclr.kk* StoreDrawingDeviceHandle(msclr.kk* _This, Renmevik.Component.MiriRia.DrawingDevice _ptr)
    {
        var _t = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(_ptr);
        (*(long*)_This) = (long)_t.ToPointer();
        return _This;
    }

    /// <summary>
    /// Reinterprets the slot as le and forwards to GetMediaPropertiesExtractorFromHandle.
    /// </summary>
    internal static unsafe Renmevik.Component.MiriRia.Impl.MediaPropertiesExtractor GetMediaPropertiesExtractor(msclr.kl* _This)
    {
        return GetMediaPropertiesExtractorFromHandle((le*)(msclr.kl*)_This);
    }

    internal static unsafe msclr.kl* StoreMediaPropertiesHandle(msclr.kl* _This, Renmevik.Component.MiriRia.Impl.MediaPropertiesExtractor _ptr)
    {
        var _t = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(_ptr);
        (*(long*)_This) = (long)_t.ToPointer();
        return _This;
    }

    internal static unsafe ATL.kb* ResetSlotKb(ATL.kb* _This)
    {
        (*(long*)_This) = (long)0;
        return _This;
    }

    internal static unsafe df_MixerSourcePlugIn.ITimelineEventConfig** GetTimelineEventConfigPtr(ATL.km* _This)
    {
        return (df_MixerSourcePlugIn.ITimelineEventConfig**)_This;
    }

    internal static unsafe df_MixerSourcePlugIn.ITimelineEventConfig* ReadTimelineEventConfig(ATL.km* _This)
    {
        return (df_MixerSourcePlugIn.ITimelineEventConfig*)*(long*)_This;
    }

    internal static unsafe ATL.ka* ResetSlotKa(ATL.ka* _This)
    {
        (*(long*)_This) = (long)0;
        return _This;
    }

    internal static unsafe ATL.ko* ReadMediaManagerSlot(ATL.kn* _This)
    {
        return (ATL.ko*)*(long*)_This;
    }

    internal static unsafe df_MixerSourcePlugIn.IMediaManager** GetMediaManagerPtr(ATL.kn* _This)
    {
        return (df_MixerSourcePlugIn.IMediaManager**)_This;
    }

    internal static unsafe df_MixerSourcePlugIn.IMediaManager* ReadMediaManager(ATL.kn* _This)
    {
        return (df_MixerSourcePlugIn.IMediaManager*)*(long*)_This;
    }

    internal static unsafe ATL.jz* ResetSlotJz(ATL.jz* _This)
    {
        (*(long*)_This) = (long)0;
        return _This;
    }

    internal static unsafe df_CorePlayer.ICoreFileRenderer** GetFileRendererPtr(ATL.kp* _This)
    {
        return (df_CorePlayer.ICoreFileRenderer**)_This;
    }

    internal static unsafe df_CorePlayer.ICoreFileRenderer* ReadFileRenderer(ATL.kp* _This)
    {
        return (df_CorePlayer.ICoreFileRenderer*)*(long*)_This;
    }

    internal static unsafe ATL.jy* ResetSlotJy(ATL.jy* _This)
    {
        (*(long*)_This) = (long)0;
        return _This;
    }

    internal static unsafe df_MixerSourcePlugIn.ITimelineEventCallback** GetTimelineEventCallbackPtr(ATL.kq* _This)
    {
        return (df_MixerSourcePlugIn.ITimelineEventCallback**)_This;
    }

    internal static unsafe df_MixerSourcePlugIn.ITimelineEventCallback* ReadTimelineEventCallback(ATL.kq* _This)
    {
        return (df_MixerSourcePlugIn.ITimelineEventCallback*)*(long*)_This;
    }

    internal static unsafe ATL.jx* ResetSlotJx(ATL.jx* _This)
    {
        (*(long*)_This) = (long)0;
        return _This;
    }

    internal static unsafe df_MixerSourcePlugIn.IMediaManagerCallback** GetMediaManagerCallbackPtr(ATL.kr* _This)
    {
        return (df_MixerSourcePlugIn.IMediaManagerCallback**)_This;
    }

    internal static unsafe df_MixerSourcePlugIn.IMediaManagerCallback* ReadMediaManagerCallback(ATL.kr* _This)
    {
        return (df_MixerSourcePlugIn.IMediaManagerCallback*)*(long*)_This;
    }

    internal static unsafe ATL.jw* ResetSlotJw(ATL.jw* _This)
    {
        (*(long*)_This) = (long)0;
        return _This;
    }

    internal static unsafe df_MixerSourcePlugIn.ITimeMappingCallback** GetTimeMappingCallbackPtr(ATL.ks* _This)
    {
        return (df_MixerSourcePlugIn.ITimeMappingCallback**)_This;
    }

    internal static unsafe df_MixerSourcePlugIn.ITimeMappingCallback* ReadTimeMappingCallback(ATL.ks* _This)
    {
        return (df_MixerSourcePlugIn.ITimeMappingCallback*)*(long*)_This;
    }

    internal static unsafe ATL.jv* ResetSlotJv(ATL.jv* _This)
    {
        (*(long*)_This) = (long)0;
        return _This;
    }

    internal static unsafe df_MixerSourcePlugIn.IFrameCallback** GetFrameCallbackPtr(ATL.kt* _This)
    {
        return (df_MixerSourcePlugIn.IFrameCallback**)_This;
    }

    internal static unsafe df_MixerSourcePlugIn.IFrameCallback* ReadFrameCallback(ATL.kt* _This)
    {
        return (df_MixerSourcePlugIn.IFrameCallback*)*(long*)_This;
    }

    internal static unsafe ATL.ju* ResetSlotJu(ATL.ju* _This)
    {
        (*(long*)_This) = (long)0;
        return _This;
    }

    internal static unsafe df_CorePlayer.ICorePlayerListener** GetCorePlayerListenerPtr(ATL.ku* _This)
    {
        return (df_CorePlayer.ICorePlayerListener**)_This;
    }

    internal static unsafe df_CorePlayer.ICorePlayerListener* ReadCorePlayerListener(ATL.ku* _This)
    {
        return (df_CorePlayer.ICorePlayerListener*)*(long*)_This;
    }

    internal static unsafe ATL.jt* ResetSlotJt(ATL.jt* _This)
    {
        (*(long*)_This) = (long)0;
        return _This;
    }

    internal static unsafe ATL.kw* ReadConversionProfileSlot(ATL.kv* _This)
    {
        return (ATL.kw*)*(long*)_This;
    }

    /// <summary>
    /// Returns the slot's address so a conversion profile pointer, such as the one
    /// CreateConversionProfile writes, can be placed into it.
    /// </summary>
    internal static unsafe Renmevik.Component.MiriRia.Impl.IConversionProfile** GetConversionProfilePtr(ATL.kv* _This)
    {
        return (Renmevik.Component.MiriRia.Impl.IConversionProfile**)_This;
    }

    /// <summary>
    /// Follows the VideoConverter handle pattern: Store allocates the handle, Get casts its target
    /// to IManagedMediaManagerCallback, and Free releases it and zeroes the slot. The triples for
    /// time mapping, timeline event, frame and file renderer listener callbacks below work the same
    /// way.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe Renmevik.Component.MiriRia.IManagedMediaManagerCallback GetManagedMediaManagerCallback(kx* _This)
    {
        System.IntPtr _t = new System.IntPtr(*(long*)_This);
        System.Runtime.InteropServices.GCHandle target = (System.Runtime.InteropServices.GCHandle)_t;
        return (Renmevik.Component.MiriRia.IManagedMediaManagerCallback)target.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeManagedMediaManagerCallback(kx* _This)
    {
        System.IntPtr _t = new System.IntPtr(*(long*)_This);
        System.Runtime.InteropServices.GCHandle target = (System.Runtime.InteropServices.GCHandle)_t;
        target.Free();
        (*(long*)_This) = 0L;
    }

    internal static unsafe kx* StoreManagedMediaManagerCallback(kx* _This, Renmevik.Component.MiriRia.IManagedMediaManagerCallback t)
    {
        System.IntPtr _new = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(t);
        (*(long*)_This) = (long)_new.ToPointer();
        return _This;
    }

    [SecuritySafeCritical]
    internal static unsafe Renmevik.Component.MiriRia.IManagedTimeMappingCallback GetManagedTimeMappingCallback(ky* _This)
    {
        System.IntPtr _t = new System.IntPtr(*(long*)_This);
        System.Runtime.InteropServices.GCHandle target = (System.Runtime.InteropServices.GCHandle)_t;
        return (Renmevik.Component.MiriRia.IManagedTimeMappingCallback)target.Target;
    }

    [SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeManagedTimeMappingCallback(ky* _This)
    {
        System.IntPtr _t = new System.IntPtr(*(long*)_This);
        System.Runtime.InteropServices.GCHandle target = (System.Runtime.InteropServices.GCHandle)_t;
        target.Free();
        (*(long*)_This) = 0L;
    }

    internal static unsafe ky* StoreManagedTimeMappingCallback(ky* _This, Renmevik.Component.MiriRia.IManagedTimeMappingCallback t)
    {
        System.IntPtr _new = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(t);
        (*(long*)_This) = (long)_new.ToPointer();
        return _This;
    }

    [SecuritySafeCritical]
    internal static unsafe Renmevik.Component.MiriRia.IManagedTimelineEventCallback GetManagedTimelineEventCallback(kz* _This)
    {
        System.IntPtr _t = new System.IntPtr(*(long*)_This);
        System.Runtime.InteropServices.GCHandle target = (System.Runtime.InteropServices.GCHandle)_t;
        return (Renmevik.Component.MiriRia.IManagedTimelineEventCallback)target.Target;
    }

    [SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeManagedTimelineEventCallback(kz* _This)
    {
        System.IntPtr _t = new System.IntPtr(*(long*)_This);
        System.Runtime.InteropServices.GCHandle target = (System.Runtime.InteropServices.GCHandle)_t;
        target.Free();
        (*(long*)_This) = 0L;
    }

    internal static unsafe kz* StoreManagedTimelineEventCallback(kz* _This, Renmevik.Component.MiriRia.IManagedTimelineEventCallback t)
    {
        System.IntPtr _new = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(t);
        (*(long*)_This) = (long)_new.ToPointer();
        return _This;
    }

    [SecuritySafeCritical]
    internal static unsafe Renmevik.Component.MiriRia.IManagedFrameCallback GetManagedFrameCallback(la* _This)
    {
        System.IntPtr _t = new System.IntPtr(*(long*)_This);
        System.Runtime.InteropServices.GCHandle target = (System.Runtime.InteropServices.GCHandle)_t;
        return (Renmevik.Component.MiriRia.IManagedFrameCallback)target.Target;
    }

    [SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeManagedFrameCallback(la* _This)
    {
        System.IntPtr _t = new System.IntPtr(*(long*)_This);
        System.Runtime.InteropServices.GCHandle target = (System.Runtime.InteropServices.GCHandle)_t;
        target.Free();
        (*(long*)_This) = 0L;
    }

    internal static unsafe la* StoreManagedFrameCallback(la* _This, Renmevik.Component.MiriRia.IManagedFrameCallback t)
    {
        System.IntPtr _new = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(t);
        (*(long*)_This) = (long)_new.ToPointer();
        return _This;
    }

    [SecuritySafeCritical]
    internal static unsafe Renmevik.Component.MiriRia.IManagedCoreFileRendererListener GetManagedCoreFileRendererListener(lb* _This)
    {
        System.IntPtr _t = new System.IntPtr(*(long*)_This);
        System.Runtime.InteropServices.GCHandle target = (System.Runtime.InteropServices.GCHandle)_t;
        return (Renmevik.Component.MiriRia.IManagedCoreFileRendererListener)target.Target;
    }

    [SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeManagedCoreFileRendererListener(lb* _This)
    {
        System.IntPtr _t = new System.IntPtr(*(long*)_This);
        System.Runtime.InteropServices.GCHandle target = (System.Runtime.InteropServices.GCHandle)_t;
        target.Free();
        (*(long*)_This) = 0L;
    }

    internal static unsafe lb* StoreManagedCoreFileRendererListener(lb* _This, Renmevik.Component.MiriRia.IManagedCoreFileRendererListener t)
    {
        System.IntPtr _new = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(t);
        (*(long*)_This) = (long)_new.ToPointer();
        return _This;
    }

    /// <summary>
    /// Returns the handle's target without a cast. FreeManagedObject releases the handle and zeroes
    /// the slot.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe object GetManagedObject(lc* _This)
    {
        System.IntPtr _t = new System.IntPtr(*(long*)_This);
        System.Runtime.InteropServices.GCHandle target = (System.Runtime.InteropServices.GCHandle)_t;
        return target.Target;
    }

    [SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeManagedObject(lc* _This)
    {
        System.IntPtr _t = new System.IntPtr(*(long*)_This);
        System.Runtime.InteropServices.GCHandle target = (System.Runtime.InteropServices.GCHandle)_t;
        target.Free();
        (*(long*)_This) = 0L;
    }

    internal static unsafe IXMLDOMDocument** GetDocumentPtr(ATL.hb* _This)
    {
        return (IXMLDOMDocument**)_This;
    }

    /// <summary>
    /// A nonzero module handle is released with FreeLibrary and the slot is zeroed, so a second
    /// call finds zero and does nothing.
    /// </summary>
    internal static unsafe void FreeCorePlayerModule(Renmevik.Component.MiriRia.CCorePlayerModule* _This)
    {
        var _t = (ulong)(*(long*)_This);
        if (_t != 0L)
        {
            FreeLibrary(_t);
            (*(long*)_This) = (long)0;
        }
    }

    internal static unsafe ATL.kg* ResetSlotKg(ATL.kg* _This)
    {
        (*(long*)_This) = (long)0;
        return _This;
    }

    internal static unsafe ATL.ke* ResetSlotKe(ATL.ke* _This)
    {
        (*(long*)_This) = (long)0;
        return _This;
    }
}
