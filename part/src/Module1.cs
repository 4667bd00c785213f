/*
 * Gives native plug-in code thin entry points over raw memory, each reading or writing the first
 * 8-byte word of the object it receives. That word holds a string pointer, window handle, zip
 * archive handle, COM interface pointer or container node pointer. String helpers rely on a
 * string's character pointer sitting 24 bytes past its header, so DestroyString,
 * DestroyStringHandle and GetStringData all step back by that amount. Arithmetic helpers return 0
 * on success and a negative failure code on overflow, writing the result only on success. Zip
 * helpers treat a zero handle word as closed, and OpenZip, CloseZip and DestroyZipArchive keep
 * that word consistent. Allocation helpers cap the element count before multiplying by the element
 * size and choose an allocator by block size, and the matching free routines pass back the same
 * per-element sizes.
 */
using System;
using System.Runtime.InteropServices;

internal static partial class Module1
{
    /// <summary>
    /// Frees the block that starts 24 bytes before the character pointer held in the first word,
    /// the same header address GetStringData returns.
    /// </summary>
    internal static unsafe void DestroyString(ATL.StringBase* a)
    {
        qtw(
            (void*)(*((long*)a) - 24L)
        );
    }

    /// <summary>
    /// Initialises the string in place by handing the slot to qsi together with the manager
    /// obtained from qtn, then returns the same address.
    /// </summary>
    internal static unsafe ATL.StringBase* ConstructString(ATL.StringBase* a)
    {
        ATL.IAtlStringMgr* iAtlStringMgr = qtn();
        qsi((ATL.StringBufferHandle*)a, iAtlStringMgr);
        return (ATL.StringBase*)a;
    }

    /// <summary>
    /// The first word of a string handle is the character pointer itself, not the header, so no
    /// offset is applied here.
    /// </summary>
    internal static unsafe char* GetStringChars(ATL.StringBufferHandle* a)
    {
        return (char*)(*((long*)a));
    }

    internal static unsafe ATL.IAtlStringMgr* GetStringManager()
    {
        return qtn();
    }

    /// <summary>
    /// Same release as DestroyString, reached through the buffer-handle view of the same layout.
    /// </summary>
    internal static unsafe void DestroyStringHandle(ATL.StringBufferHandle* a)
    {
        qtw(
            (void*)(*((long*)a) - 24L)
        );
    }

    /// <summary>
    /// Stores the manager pointer in the first word of the nil-data block and touches nothing else
    /// in it.
    /// </summary>
    internal static unsafe void SetNilStringManager(ATL.CNilStringData* a, ATL.IAtlStringMgr* pMgr)
    {
        *((long*)a) = (long)pMgr;
    }

    /// <summary>
    /// Writes the product and returns 0, or returns the overflow code and leaves *ptResult
    /// unchanged.
    /// </summary>
    internal static unsafe int MultiplyUInt64(ulong* ptResult, ulong tLeft, ulong tRight)
    {
        // Zero is handled first because the overflow test below divides by tLeft.
        if (tLeft == 0uL)
        {
            *((long*)ptResult) = 0L;
            return 0;
        }

        // The product overflows exactly when tRight exceeds MaxValue / tLeft; for tLeft = tRight =
        // 2^32 the quotient is 2^32 - 1, so the call fails.
        if (ulong.MaxValue / tLeft < tRight)
        {
            return -2147024362;
        }

        *((long*)ptResult) = (long)(tLeft * tRight);
        return 0;
    }

    /// <summary>
    /// Unsigned addition overflows when tRight exceeds the room left above tLeft; for tLeft =
    /// MaxValue - 1 and tRight = 2 the room is 1, so it fails without writing.
    /// </summary>
    internal static unsafe int AddUInt64(ulong* ptResult, ulong tLeft, ulong tRight)
    {
        if (ulong.MaxValue - tLeft < tRight)
        {
            return -2147024362;
        }

        *((long*)ptResult) = (long)(tLeft + tRight);
        return 0;
    }

    /// <summary>
    /// Rejects the sum when tRight exceeds the room left below int.MaxValue: tLeft = 2147483600 and
    /// tRight = 100 leave room 47, so the call fails and *ptResult is not written.
    /// </summary>
    internal static unsafe int AddInt32(int* ptResult, int tLeft, int tRight)
    {
        if (2147483647 - tLeft < tRight)
        {
            return -2147024362;
        }

        *ptResult = tLeft + tRight;
        return 0;
    }

    /// <summary>
    /// Rounds n up to the next multiple of nAlign, which must be a power of two for the mask to
    /// hold: n = 10, nAlign = 8 gives 17 &amp; ~7 = 16, and n = 16 stays 16.
    /// </summary>
    internal static int AlignUp(int n, uint nAlign)
    {
        return n + (int)nAlign - 1 & ~((int)nAlign - 1);
    }

    /// <summary>
    /// Widens both operands to 64 bits so the product is exact, then rejects anything above
    /// uint.MaxValue; 65536 × 65536 = 4294967296 fails, while 65535 × 65537 = 4294967295 passes.
    /// </summary>
    internal static unsafe int MultiplyUInt32(uint* piResult, uint iLeft, uint iRight)
    {
        ulong num = (ulong)iLeft * (ulong)iRight;
        if (num > 4294967295uL)
        {
            return -2147024362;
        }

        *piResult = (uint)num;
        return 0;
    }

    internal static int HRESULT_FROM_WIN32(uint x)
    {
        uint result;
        // Values that are zero or already have the high bit set (negative as int) pass through
        // unchanged.
        if ((int)x <= 0)
        {
            result = x;
        }
        else
        {
            // Keeps only the low 16 bits and ORs in a fixed prefix, so 5 becomes 2147942405, which
            // is negative when read as int.
            result = (x & 65535U) | 2147942400U;
        }

        return (int)result;
    }

    /// <summary>
    /// Same pattern as AddUInt64 on 32 bits: 4294967290 + 6 fails because only 5 remains below the
    /// maximum.
    /// </summary>
    internal static unsafe int AddUInt32(uint* ptResult, uint tLeft, uint tRight)
    {
        if (4294967295U - tLeft < tRight)
        {
            return -2147024362;
        }

        *((uint*)ptResult) = tLeft + tRight;
        return 0;
    }

    internal static unsafe ATL.IAtlStringMgr* ToStringManagerInterface(ATL.CAtlStringMgr* a)
    {
        return (ATL.IAtlStringMgr*)a;
    }

    internal static unsafe void* GetInitializerAddress(ATL.ATLImplementationDetails.CAtlStringMgrStaticInitializer* a)
    {
        return (void*)a;
    }

    /// <summary>
    /// The result of qtn is discarded, and the initializer object itself is not written.
    /// </summary>
    internal static unsafe ATL.ATLImplementationDetails.CAtlStringMgrStaticInitializer* ConstructStringManagerInitializer(ATL.ATLImplementationDetails.CAtlStringMgrStaticInitializer* a)
    {
        qtn();
        return a;
    }

    internal static unsafe void EnsureStringManager()
    {
        qtn();
    }

    /// <summary>
    /// Reads the window handle from the first word of the CWindow and returns the result of
    /// SetDlgItemTextW unchanged.
    /// </summary>
    internal static unsafe int SetDialogItemText(ATL.CWindow* a, int nID, char* lpszString)
    {
        return SetDlgItemTextW((HWND__*)(*((long*)a)), nID, lpszString);
    }

    /// <summary>
    /// Returns 0 for a null pointer; otherwise the length stops at sizeInXChar even without a
    /// terminator, and the count is narrowed to int.
    /// </summary>
    internal static unsafe int GetSafeStringLength(char* psz, ulong sizeInXChar)
    {
        if (psz == null)
        {
            return 0;
        }

        return (int)wcsnlen(psz, sizeInXChar);
    }

    /// <summary>
    /// Counts arrive in UTF-16 characters and are converted to bytes for qtu: nDestLen = 10 and
    /// nChars = 4 pass 20 and 8.
    /// </summary>
    internal static unsafe void CopyCharacters(char* pchDest, ulong nDestLen, char* pchSrc, int nChars)
    {
        qtu(
            pchDest,
            nDestLen * 2uL,
            pchSrc,
            (ulong)nChars * 2uL
        );
    }

    /// <summary>
    /// Steps back 24 bytes from the character pointer to reach the header that precedes the
    /// characters.
    /// </summary>
    internal static unsafe ATL.CStringData* GetStringData(ATL.StringBufferHandle* a)
    {
        return (ATL.CStringData*)(*((long*)a) - 24L);
    }

    /// <summary>
    /// Writes only the first int, which holds hr.
    /// </summary>
    internal static unsafe ATL.CAtlException* ConstructAtlException(ATL.CAtlException* a, int hr)
    {
        *((int*)a) = hr;
        return a;
    }

    internal static void ThrowOutOfMemory()
    {
        qua(-2147024882);
    }

    /// <summary>
    /// Passes the handle and the requested minimum length to qug unchanged and returns its
    /// character pointer.
    /// </summary>
    internal static unsafe char* GetStringBuffer(ATL.StringBufferHandle* a, int nMinBufferLength)
    {
        return qug(a, nMinBufferLength);
    }

    internal static unsafe ATL.CWindow* AttachWindow(ATL.CWindow* a, HWND__* hWnd)
    {
        *((long*)a) = (long)hWnd;
        return a;
    }

    /// <summary>
    /// Writes the parent's handle into b, overwriting whatever it held, and returns b; a keeps its
    /// handle.
    /// </summary>
    internal static unsafe ATL.CWindow* GetParentWindow(ATL.CWindow* a, ATL.CWindow* b)
    {
        *((long*)b) = (long)GetParent((HWND__*)(*((long*)a)));
        return (ATL.CWindow*)b;
    }

    internal static unsafe HWND__* GetWindowHandle(ATL.CWindow* a)
    {
        return (HWND__*)(*((long*)a));
    }

    /// <summary>
    /// Returns what GetWindowLongW gives for index -16 on the stored handle, reinterpreted as uint.
    /// </summary>
    internal static unsafe uint GetWindowStyle(ATL.CWindow* a)
    {
        return (uint)GetWindowLongW((HWND__*)(*((long*)a)), -16);
    }

    /// <summary>
    /// Compares only the first int of each version, so two versions equal in that field count as at
    /// least equal whatever follows.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsVersionAtLeast(OnAir.PlugIn.Version* v1, OnAir.PlugIn.Version* v2)
    {
        return *((int*)v1) >= *((int*)v2);
    }

    /// <summary>
    /// DestroyListContainer and DestroyMapContainer pass the same address twice, once as the node
    /// list and once as the container handle, so rbz sees both views of one object.
    /// </summary>
    internal static unsafe void DestroyListContainer(std.gr* a)
    {
        rbz((std.hw*)a, (std.ContainerHandle*)a);
    }

    /// <summary>
    /// The critical section must not be entered again after this call.
    /// </summary>
    internal static unsafe void DestroyCriticalSection(Standard.CriticalSection* a)
    {
        DeleteCriticalSection((_RTL_CRITICAL_SECTION*)a);
    }

    internal static unsafe void DestroyTreeContainer(std.gs* a)
    {
        rbt((std.ListAllocator*)a, (std.NodeAllocator2*)a);
    }

    /// <summary>
    /// Creates a stream over size bytes of fresh pages and stores it in *ppStream; returns 0, a
    /// converted Win32 error, or a fixed failure code.
    /// </summary>
    internal static unsafe int CreateMemoryStream(ulong size, IMemoryStream** ppStream)
    {
        byte* ptr = null;
        // A zero size allocates no pages, and qux then receives a null buffer with size 0.
        if (size > 0uL)
        {
            ptr = (byte*)VirtualAlloc(null, size, 12288U, 4U);
            if (ptr == null)
            {
                // GetLastError is read immediately after VirtualAlloc fails, before any other call
                // can change it.
                return HRESULT_FROM_WIN32(GetLastError());
            }
        }

        // The stream object takes 64 bytes; the flag tells the finally block whether the try body
        // finished.
        MemoryStream* ptr2 = (MemoryStream*)@new(64uL);
        bool constructed = false;
        MemoryStream* b;
        try
        {
            if (ptr2 != null)
            {
                b = qux(ptr2, ptr, size);
                constructed = true;
            }
            else
            {
                b = null;
                constructed = true;
            }
        }
        finally
        {
            // Reached only when qux threw, so the 64-byte block is released before the exception
            // leaves.
            if (!constructed)
            {
                delete((void*)ptr2, 64uL);
            }
        }

        *((long*)ppStream) = (long)b;
        // *ppStream has already been written at this point, so on failure the caller receives
        // null.
        if (b == null)
        {
            if (ptr != null)
            {
                // Reached when the stream object could not be allocated; the pages obtained above
                // are released before the fixed failure code is returned.
                VirtualFree((void*)ptr, 0uL, 32768U);
            }

            return -2147024882;
        }

        return 0;
    }

    /// <summary>
    /// SetStreamSize through CloneStream always return the same fixed failure code without touching
    /// the stream or their other arguments.
    /// </summary>
    internal static unsafe int SetStreamSize(MemoryStream* a, _ULARGE_INTEGER A_0)
    {
        return -2147467263;
    }

    internal static unsafe int CopyStreamTo(MemoryStream* a, IStream* A_0, _ULARGE_INTEGER A_1, _ULARGE_INTEGER* A_2, _ULARGE_INTEGER* A_3)
    {
        return -2147467263;
    }

    internal static unsafe int CommitStream(MemoryStream* a, uint A_0)
    {
        return -2147467263;
    }

    internal static unsafe int RevertStream(MemoryStream* a)
    {
        return -2147467263;
    }

    internal static unsafe int LockStreamRegion(MemoryStream* a, _ULARGE_INTEGER A_0, _ULARGE_INTEGER A_1, uint A_2)
    {
        return -2147467263;
    }

    internal static unsafe int UnlockStreamRegion(MemoryStream* a, _ULARGE_INTEGER A_0, _ULARGE_INTEGER A_1, uint A_2)
    {
        return -2147467263;
    }

    internal static unsafe int CloneStream(MemoryStream* a, IStream** A_0)
    {
        return -2147467263;
    }

    internal static unsafe IStream* ToStream(IStream* a)
    {
        return a;
    }

    internal static unsafe ISequentialStream* ToSequentialStream(ISequentialStream* a)
    {
        return a;
    }

    /// <summary>
    /// Initialises the vector part through qxo; DestroyStateVector releases it through
    /// DestroyVectorStorage, so the two are paired on the same object.
    /// </summary>
    internal static unsafe std.gx* ConstructStateVector(std.gx* a)
    {
        qxo((std.hi*)a);
        return a;
    }

    internal static unsafe void DestroyStateVector(std.gx* a)
    {
        DestroyVectorStorage((std.hi*)a);
    }

    /// <summary>
    /// The ConstructEmpty overloads zero the first word, which the matching getters then read back
    /// as a null pointer.
    /// </summary>
    internal static unsafe ATL.HandleB* ConstructEmpty(ATL.HandleB* a)
    {
        *((long*)a) = 0L;
        return a;
    }

    internal static unsafe IShellItem** GetShellItemAddress(ATL.ShellItemSlot* a)
    {
        return (IShellItem**)a;
    }

    internal static unsafe IShellItem* GetShellItem(ATL.ShellItemSlot* a)
    {
        return (IShellItem*)(*((long*)a));
    }

    internal static unsafe ATL.ha* ConstructEmpty(ATL.ha* a)
    {
        *((long*)a) = 0L;
        return a;
    }

    /// <summary>
    /// Returns the stored pointer as is; no reference is added.
    /// </summary>
    internal static unsafe ATL.he* GetRawPointer(ATL.hd* a)
    {
        return (ATL.he*)(*((long*)a));
    }

    /// <summary>
    /// Every zip accessor reads the handle from the first word and returns a fixed failure code
    /// without calling through when it is zero, meaning no archive is open.
    /// </summary>
    internal static unsafe int SetZipBaseDirectory(ZipArchiveHandle* a, char* dir)
    {
        ulong num = *((ulong*)a);
        if (num == 0uL)
        {
            return -2147418113;
        }

        return abgi(num, dir);
    }

    /// <summary>
    /// The two UnzipItem overloads differ only in the destination handed to abgh: a buffer with its
    /// length, or a character string.
    /// </summary>
    internal static unsafe int UnzipItem(ZipArchiveHandle* a, int index, void* z, uint len)
    {
        ulong num = *((ulong*)a);
        if (num == 0uL)
        {
            return -2147418113;
        }

        return abgh(num, index, z, len);
    }

    internal static unsafe int UnzipItem(ZipArchiveHandle* a, int index, char* fn)
    {
        ulong num = *((ulong*)a);
        if (num == 0uL)
        {
            return -2147418113;
        }

        return abgh(num, index, fn);
    }

    /// <summary>
    /// ic is marshalled as a one-byte bool and passed on unchanged together with the name, index
    /// and entry pointers.
    /// </summary>
    internal static unsafe int FindZipItem(ZipArchiveHandle* a, char* name, [MarshalAs(UnmanagedType.U1)] bool ic, int* index, ZipLib.ZIPENTRY* ze)
    {
        ulong num = *((ulong*)a);
        if (num == 0uL)
        {
            return -2147418113;
        }

        return abgg(num, name, ic, index, ze);
    }

    internal static unsafe int GetZipItem(ZipArchiveHandle* a, int index, ZipLib.ZIPENTRY* ze)
    {
        ulong num = *((ulong*)a);
        if (num == 0uL)
        {
            return -2147418113;
        }

        // Both branches return abgf's result unchanged, so any code it produces reaches the
        // caller.
        int num2 = abgf(num, index, ze);
        if (num2 == -2147024809)
        {
            return -2147024809;
        }

        return num2;
    }

    /// <summary>
    /// Opens an archive from z and len, first closing any archive already held so its handle is not
    /// overwritten.
    /// </summary>
    internal static unsafe int OpenZip(ZipArchiveHandle* a, void* z, uint len, sbyte* password)
    {
        if (*((long*)a) != 0L)
        {
            CloseZip(a);
        }

        *((long*)a) = 0L;
        // The slot is cleared even if CloseZip failed and left it set, so abge always starts from
        // a zero handle and writes the new one directly into the slot.
        int num = abge(z, len, password, (ZipLib.HZIP__**)a);
        if (num < 0)
        {
            return num;
        }

        // A non-negative result with no handle written is still reported as a failure, using a
        // fixed code.
        if (*((long*)a) == 0L)
        {
            return -2147467259;
        }

        return 0;
    }

    /// <summary>
    /// Discards CloseZip's result, so a failed close leaves the handle word set.
    /// </summary>
    internal static unsafe void DestroyZipArchive(ZipArchiveHandle* a)
    {
        if (*((long*)a) != 0L)
        {
            CloseZip(a);
        }
    }

    /// <summary>
    /// Stores the handle as given and does not close an archive already held.
    /// </summary>
    internal static unsafe ZipArchiveHandle* AttachZipArchive(ZipArchiveHandle* a, ZipLib.HZIP__* hZip)
    {
        *((long*)a) = (long)hZip;
        return (ZipArchiveHandle*)a;
    }

    internal static unsafe ATL.gz* ConstructEmpty(ATL.gz* a)
    {
        *((long*)a) = 0L;
        return a;
    }

    internal static unsafe ATL.hh* GetRawPointer(ATL.hg* a)
    {
        return (ATL.hh*)(*((long*)a));
    }

    internal static unsafe IMemoryStream** GetMemoryStreamAddress(ATL.hg* a)
    {
        return (IMemoryStream**)a;
    }

    internal static unsafe IMemoryStream* GetMemoryStream(ATL.hg* a)
    {
        return (IMemoryStream*)(*((long*)a));
    }

    internal static unsafe void TidyStateVector(std.gx* a)
    {
        qzd((std.hi*)a);
    }

    internal static unsafe void PushState(std.gx* a, OnAir.PlugIn.bz.__l2.State* _Val)
    {
        rch((std.hi*)a, _Val);
    }

    internal static unsafe OnAir.PlugIn.bz.__l2.State* GetBackState(std.gx* a)
    {
        return qze((std.hi*)a);
    }

    /// <summary>
    /// Order matters: qzc runs while the proxy is still attached, then the slot is cleared before
    /// the 16-byte proxy is freed, so the vector never holds a freed pointer.
    /// </summary>
    internal static unsafe void DestroyVectorStorage(std.hi* a)
    {
        qzc(a);
        std._Container_proxy* ptr = (std._Container_proxy*)(*((long*)a));
        *((long*)a) = 0L;
        delete((void*)ptr, 16uL);
    }

    internal static unsafe ATL.gv* ConstructEmpty(ATL.gv* a)
    {
        *((long*)a) = 0L;
        return a;
    }

    internal static unsafe ATL.hk* GetRawPointer(ATL.hj* a)
    {
        return (ATL.hk*)(*((long*)a));
    }

    internal static unsafe IXmlReader** GetXmlReaderAddress(ATL.hj* a)
    {
        return (IXmlReader**)a;
    }

    internal static unsafe IXmlReader* GetXmlReader(ATL.hj* a)
    {
        return (IXmlReader*)(*((long*)a));
    }

    internal static unsafe void DestroyStringBuffer(std.StringBuffer* a)
    {
        qzi(a);
    }

    internal static unsafe void DestroyHashSlot(std.HashSlot* a)
    {
        qzj(a);
    }

    internal static unsafe void DestroySequence(std.SequenceBase* a)
    {
        rbt((std.ListAllocator*)a, (std.NodeAllocator2*)a);
    }

    /// <summary>
    /// The node's value sits 32 bytes past the node's start; GetNodeValueReference and the std.hp
    /// overload use the same offset.
    /// </summary>
    internal static unsafe std.HandleBase* GetNodeValue(std.gj* a)
    {
        return (std.HandleBase*)(*((long*)a) + 32L);
    }

    /// <summary>
    /// Iterators compare by node pointer alone.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IteratorsDiffer(std.hp* a, std.hp* _Right)
    {
        return *((long*)a) != *((long*)_Right);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IteratorsEqual(std.hp* a, std.hp* _Right)
    {
        return *((long*)a) == *((long*)_Right);
    }

    /// <summary>
    /// Copies the head node pointer from the container into b and returns b.
    /// </summary>
    internal static unsafe std.gj* GetHeadIterator(std.hq* a, std.gj* b)
    {
        *((long*)b) = *((long*)a);
        return b;
    }

    internal static unsafe void DestroyMapContainer(std.hq* a)
    {
        rbz((std.hw*)a, (std.ContainerHandle*)a);
    }

    /// <summary>
    /// qzv compares the string with a character pointer, and any nonzero result counts as
    /// different.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StringsDiffer(ATL.StringBase* str1, char* psz2)
    {
        return qzv(str1, psz2) != 0;
    }

    /// <summary>
    /// Assignment goes through qzz on the buffer-handle view, and a itself is returned.
    /// </summary>
    internal static unsafe ATL.StringBase* AssignString(ATL.StringBase* a, ATL.StringBase* strSrc)
    {
        qzz((ATL.StringBufferHandle*)a, (ATL.StringBufferHandle*)strSrc);
        return a;
    }

    internal static unsafe char* GetConstStringChars(ATL.StringBufferHandle* a)
    {
        return (char*)(*((long*)a));
    }

    /// <summary>
    /// The ConstructIterator overloads store only the node pointer in the first word.
    /// </summary>
    internal static unsafe std.gj* ConstructIterator(std.gj* a, std.SlotHolder* A_0, std.hw* A_1)
    {
        *((long*)a) = (long)A_0;
        return a;
    }

    internal static unsafe std.hp* ConstructIterator(std.hp* a, std.SlotHolder* A_0, std.hw* A_1)
    {
        *((long*)a) = (long)A_0;
        return a;
    }

    internal static unsafe std.HandleBase* ForwardHandle(std.HandleBase* _Val)
    {
        return _Val;
    }

    internal static unsafe ATL.ShellItemSlot* ConstructEmpty(ATL.ShellItemSlot* a)
    {
        *((long*)a) = 0L;
        return a;
    }

    internal static unsafe ATL.hd* ConstructEmpty(ATL.hd* a)
    {
        *((long*)a) = 0L;
        return a;
    }

    /// <summary>
    /// Closes the archive if one is open and returns 0, or the negative code from the close
    /// routine.
    /// </summary>
    internal static unsafe int CloseZip(ZipArchiveHandle* a)
    {
        ulong num = *((ulong*)a);
        if (num != 0uL)
        {
            // abgd decides which of the two close routines, abgc or abgb, applies to this handle.
            if (abgd(num))
            {
                int num2 = abgc(*((long*)a));
                // On failure the handle word stays set, so IsZipClosed still reports false and a
                // later CloseZip or DestroyZipArchive tries again.
                if (num2 < 0)
                {
                    return num2;
                }
            }
            else
            {
                int num2 = abgb(*((long*)a));
                if (num2 < 0)
                {
                    return num2;
                }
            }

            *((long*)a) = 0L;
        }

        // Reached with the slot zeroed after a successful close, or untouched when it was already
        // zero.
        return 0;
    }

    /// <summary>
    /// True exactly when the handle word is zero, the state CloseZip leaves on success and OpenZip
    /// starts from.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsZipClosed(ZipArchiveHandle* a)
    {
        return *((long*)a) == 0L;
    }

    internal static unsafe ATL.hg* ConstructEmpty(ATL.hg* a)
    {
        *((long*)a) = 0L;
        return a;
    }

    internal static unsafe std.hy* AsVectorPair(std.hi* a)
    {
        return (std.hy*)a;
    }

    internal static unsafe std.hz* AsVectorAllocator(std.hi* a)
    {
        return (std.hz*)a;
    }

    internal static unsafe void PushState(std.hi* a, OnAir.PlugIn.bz.__l2.State* _Val)
    {
        rch((std.hi*)a, _Val);
    }

    internal static unsafe ATL.hj* ConstructEmpty(ATL.hj* a)
    {
        *((long*)a) = 0L;
        return a;
    }

    internal static unsafe std.ListAllocator* AsListAllocator(std.SequenceBase* a)
    {
        return (std.ListAllocator*)a;
    }

    internal static unsafe std.NodeAllocator2* AsNodeAllocator(std.SequenceBase* a)
    {
        return (std.NodeAllocator2*)a;
    }

    internal static unsafe std.HandleBase* GetNodeValueReference(std.gj* a)
    {
        return (std.HandleBase*)(*((long*)a) + 32L);
    }

    internal static unsafe std.MapNodeBase* ConstructIterator(std.MapNodeBase* a, std.SlotHolder* _Pnode, std.hw* _Plist)
    {
        *((long*)a) = (long)_Pnode;
        return a;
    }

    /// <summary>
    /// OrphanNode and OrphanAll have empty bodies, so calling them changes nothing.
    /// </summary>
    internal static unsafe void OrphanNode(std.hw* a, std.SlotHolder* _Ptr)
    {
    }

    internal static unsafe std.hw* AsNodeList(std.hq* a)
    {
        return (std.hw*)a;
    }

    internal static unsafe std.ContainerHandle* AsContainerHandle(std.hq* a)
    {
        return (std.ContainerHandle*)a;
    }

    internal static unsafe OnAir.PlugIn.bz.__l2.State* GetFirstState(std.gl* a)
    {
        return rba((std.ir*)a);
    }

    internal static unsafe std.hz* AsStateAllocator(std.ih* a)
    {
        return (std.hz*)a;
    }

    internal static unsafe void OrphanAll(std.hi* a)
    {
    }

    internal static unsafe std.ElementAllocator* AsElementAllocator(std.StringBuffer* a)
    {
        return (std.ElementAllocator*)a;
    }

    internal static unsafe std.ElementAllocatorAlt* AsElementAllocatorAlt(std.HashSlot* a)
    {
        return (std.ElementAllocatorAlt*)a;
    }

    internal static unsafe std.NodeAllocator2* AsNodeAllocator(std.io* a)
    {
        return (std.NodeAllocator2*)a;
    }

    internal static unsafe std.HandleBase* GetNodeValue(std.hp* a)
    {
        return (std.HandleBase*)(*((long*)a) + 32L);
    }

    internal static unsafe std.ContainerHandle* AsContainerHandle(std.IteratorBase* a)
    {
        return (std.ContainerHandle*)a;
    }

    /// <summary>
    /// Stores rcq's result as the container's head node pointer, overwriting the first word.
    /// </summary>
    internal static unsafe void AllocateHeadNode(std.hq* a)
    {
        *((long*)a) = (long)rcq((std.ContainerHandle*)a);
    }

    /// <summary>
    /// Returns 0 when rlz finds no module for nID; otherwise returns raw's result for that module.
    /// </summary>
    internal static unsafe int LoadStringResource(ATL.StringBase* a, uint nID)
    {
        HINSTANCE__* ptr = rlz(nID, 0);
        if (ptr == null)
        {
            return 0;
        }

        return raw(a, ptr, nID);
    }

    internal static unsafe std.hy* GetVectorPair(std.hi* a)
    {
        return (std.hy*)a;
    }

    internal static unsafe std.ElementAllocator* AsElementAllocator(std.it* a)
    {
        return (std.ElementAllocator*)a;
    }

    internal static unsafe std.ElementAllocatorAlt* AsElementAllocatorAlt(std.iu* a)
    {
        return (std.ElementAllocatorAlt*)a;
    }

    internal static unsafe HINSTANCE__* FindResourceInstance(uint nID)
    {
        return rlz(nID, 0);
    }

    /// <summary>
    /// Uses the same character-to-byte conversion as CopyCharacters but copies through
    /// MoveMemoryChecked.
    /// </summary>
    internal static unsafe void CopyStringCharacters(char* pchDest, ulong nDestLen, char* pchSrc, int nChars)
    {
        MoveMemoryChecked(
            pchDest,
            nDestLen * 2uL,
            pchSrc,
            (ulong)nChars * 2uL
        );
    }

    internal static unsafe OnAir.PlugIn.AddIn* GetAddIn(std.gw* a)
    {
        return (OnAir.PlugIn.AddIn*)(*((long*)a));
    }

    internal static unsafe void** ToVoidPointerAddress(IXmlReader** pp)
    {
        return (void**)pp;
    }

    internal static unsafe OnAir.PlugIn.bz.__l2.State* ForwardState(OnAir.PlugIn.bz.__l2.State* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.IwPair* ConstructProxyAllocator(std.IwPair* a, std.hz* A_0)
    {
        return a;
    }

    /// <summary>
    /// Behaves like an exchange: the old proxy pointer is returned and the slot takes the value
    /// stored at _New_val.
    /// </summary>
    internal static unsafe std._Container_proxy* ExchangeProxy(std._Container_proxy** _Val, void** _New_val)
    {
        std._Container_proxy* result = (std._Container_proxy*)(*((long*)_Val));
        *((long*)_Val) = *((long*)_New_val);
        return result;
    }

    /// <summary>
    /// Frees 16 bytes, the per-proxy size used by AllocateProxies and GetProxyAllocationSize;
    /// ReleaseProxy does the same.
    /// </summary>
    internal static unsafe void FreeProxy(std.IwPair* _Al, std._Container_proxy* _Ptr)
    {
        delete((void*)_Ptr, 16uL);
    }

    internal static unsafe std.gw* MoveAddInHolder(std.gw* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.HandleBase* ForwardHandleReference(std.HandleBase* _Val)
    {
        return _Val;
    }

    internal static unsafe std.ii* ConstructStatePointerAllocator(std.ii* a, std.hz* A_0)
    {
        return a;
    }

    internal static unsafe void DestroyStatePointer(OnAir.PlugIn.bz.__l2.State** _Obj)
    {
    }

    internal static unsafe OnAir.PlugIn.bz.__l2.State* AddressOfState(OnAir.PlugIn.bz.__l2.State* _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe void DestroyState(std.hz* __unnamed000, OnAir.PlugIn.bz.__l2.State* _Ptr)
    {
    }

    internal static unsafe std.ListAllocator* ForwardListAllocator(std.ListAllocator* _Val)
    {
        return _Val;
    }

    internal static unsafe std.hw* ForwardNodeList(std.hw* _Val)
    {
        return _Val;
    }

    internal static unsafe std.hy* ForwardVectorPair(std.hy* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Swaps the two pointers through a temporary; SwapReferenceCounts and SwapBytes follow the
    /// same three steps.
    /// </summary>
    internal static unsafe void SwapAddIns(OnAir.PlugIn.AddIn** _Left, OnAir.PlugIn.AddIn** _Right)
    {
        OnAir.PlugIn.AddIn* ptr = (OnAir.PlugIn.AddIn*)(*((long*)_Left));
        *((long*)_Left) = *((long*)_Right);
        *((long*)_Right) = (long)ptr;
    }

    internal static unsafe void SwapReferenceCounts(std._Ref_count_base** _Left, std._Ref_count_base** _Right)
    {
        std._Ref_count_base* ptr = (std._Ref_count_base*)(*((long*)_Left));
        *((long*)_Left) = *((long*)_Right);
        *((long*)_Right) = (long)ptr;
    }

    /// <summary>
    /// Caps _Count at 1152921504606846975, the largest count whose product with 16 fits in 64 bits,
    /// and calls rmw above it.
    /// </summary>
    internal static unsafe std._Container_proxy* AllocateProxies(std.IwPair* a, ulong _Count)
    {
        if (_Count > 1152921504606846975uL)
        {
            rmw();
        }

        ulong byteCount = _Count * 16uL;
        void* ptr;
        // Blocks of 4096 bytes or more go to rmj, smaller ones to @new, and a zero count returns
        // null without allocating; 300 proxies need 4800 bytes and take the rmj path.
        if (byteCount >= 4096uL)
        {
            ptr = rmj(byteCount);
        }
        else if (byteCount != 0uL)
        {
            ptr = @new(byteCount);
        }
        else
        {
            ptr = null;
        }

        return (std._Container_proxy*)ptr;
    }

    /// <summary>
    /// Same scheme for 4-byte states: the cap times 4 fits in 64 bits, and 1024 states make exactly
    /// 4096 bytes, the smallest count routed to rmj.
    /// </summary>
    internal static unsafe OnAir.PlugIn.bz.__l2.State* AllocateStates(std.hz* a, ulong _Count)
    {
        if (_Count > 4611686018427387903uL)
        {
            rmw();
        }

        ulong byteCount = _Count * 4uL;
        void* ptr;
        if (byteCount >= 4096uL)
        {
            ptr = rmj(byteCount);
        }
        else if (byteCount != 0uL)
        {
            ptr = @new(byteCount);
        }
        else
        {
            ptr = null;
        }

        return (OnAir.PlugIn.bz.__l2.State*)ptr;
    }

    internal static unsafe std.hz* GetStateAllocator(std.hz* a)
    {
        return a;
    }

    internal static unsafe OnAir.PlugIn.AddIn* GetAddInPointer(std.hu* a)
    {
        return (OnAir.PlugIn.AddIn*)(*((long*)a));
    }

    internal static unsafe std.MapBase* CopyIterator(std.gj* a, std.MapBase* b)
    {
        *((long*)b) = *((long*)a);
        return b;
    }

    internal static unsafe std.hw* GetNodeList(std.hq* a)
    {
        return (std.hw*)a;
    }

    internal static unsafe std.SlotHolder* AllocateMapNodes(std.ContainerHandle* a, ulong _Count)
    {
        if (_Count > 329406144173384850uL)
        {
            rmw();
        }

        ulong byteCount = _Count * 56uL;
        void* ptr;
        if (byteCount >= 4096uL)
        {
            ptr = rmj(byteCount);
        }
        else if (byteCount != 0uL)
        {
            ptr = @new(byteCount);
        }
        else
        {
            ptr = null;
        }

        return (std.SlotHolder*)ptr;
    }

    internal static unsafe std.jh* AsNodePair(std.NativeHandleBase* a)
    {
        return (std.jh*)a;
    }

    internal static unsafe std.AllocatorBase* AsAllocatorBase(std.NativeHandleBase* a)
    {
        return (std.AllocatorBase*)a;
    }

    internal static unsafe void ReleaseNodeHolder(std.jk* a)
    {
        rdp((std.jc*)a);
    }

    internal static unsafe std._Container_base12* ConstructEmpty(std._Container_base12* a)
    {
        *((long*)a) = 0L;
        return a;
    }

    internal static unsafe std.MapBase* ConstructIterator(std.MapBase* a, std.SlotHolder* A_0, std.hw* A_1)
    {
        *((long*)a) = (long)A_0;
        return a;
    }

    /// <summary>
    /// Returns the same cap that AllocateStates enforces.
    /// </summary>
    internal static unsafe ulong GetMaxStateCount(std.hi* a)
    {
        return 4611686018427387903uL;
    }

    /// <summary>
    /// Pointers take 8 bytes each; the cap times 8 fits in 64 bits, and 512 pointers make 4096
    /// bytes, the smallest count routed to rmj.
    /// </summary>
    internal static unsafe OnAir.PlugIn.bz.__l2.State** AllocateStatePointers(std.ii* a, ulong _Count)
    {
        if (_Count > 2305843009213693951uL)
        {
            rmw();
        }

        ulong byteCount = _Count * 8uL;
        void* ptr;
        if (byteCount >= 4096uL)
        {
            ptr = rmj(byteCount);
        }
        else if (byteCount != 0uL)
        {
            ptr = @new(byteCount);
        }
        else
        {
            ptr = null;
        }

        return (OnAir.PlugIn.bz.__l2.State**)ptr;
    }

    internal static unsafe std.AllocatorBase* AsAllocatorBase(std.jl* a)
    {
        return (std.AllocatorBase*)a;
    }

    /// <summary>
    /// 384307168202282325 is the largest count whose product with 48 fits in 64 bits.
    /// </summary>
    internal static unsafe ulong GetMaxValueCount(std.NativeHandleBase* a)
    {
        return 384307168202282325uL;
    }

    internal static unsafe std.hz* GetStateAllocatorFromVector(std.hi* a)
    {
        return (std.hz*)a;
    }

    internal static unsafe ulong GetMaxStateCount(std.hz* A_0)
    {
        return 4611686018427387903uL;
    }

    internal static unsafe std.AllocatorBase* GetAllocatorBase(std.NativeHandleBase* a)
    {
        return (std.AllocatorBase*)a;
    }

    internal static unsafe ulong GetMaxValueCount(std.AllocatorBase* A_0)
    {
        return 384307168202282325uL;
    }

    internal static unsafe std.hz* GetStateAllocator(std.ih* a)
    {
        return (std.hz*)a;
    }

    internal static unsafe std.AllocatorBase* GetAllocatorBase(std.jl* a)
    {
        return (std.AllocatorBase*)a;
    }

    internal static unsafe OnAir.PlugIn.AddIn* ForwardAddIn(OnAir.PlugIn.AddIn* _Val)
    {
        return _Val;
    }

    internal static unsafe ATL.StringBase* ForwardString(ATL.StringBase* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.gw* ForwardAddInHolder(std.gw* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void ReleaseProxy(std.IwPair* _Al, std._Container_proxy* _Ptr)
    {
        delete((void*)_Ptr, 16uL);
    }

    internal static unsafe std._Container_proxy* ForwardProxy(std._Container_proxy* _Ptr)
    {
        return _Ptr;
    }

    /// <summary>
    /// Frees 112 bytes; this size has to match the size of the original allocation.
    /// </summary>
    internal static unsafe void FreeNodeHeader(std.NodeAllocator2* _Al, std.NodeHeader* _Ptr)
    {
        delete((void*)_Ptr, 112uL);
    }

    internal static unsafe std.SlotHolder* ExchangeMapNode(std.SlotHolder** _Val, std.SlotHolder** _New_val)
    {
        std.SlotHolder* result = (std.SlotHolder*)(*((long*)_Val));
        *((long*)_Val) = *((long*)_New_val);
        return result;
    }

    /// <summary>
    /// Frees 56 bytes, the same per-node size AllocateMapNodes uses.
    /// </summary>
    internal static unsafe void FreeMapNode(std.ContainerHandle* _Al, std.SlotHolder* _Ptr)
    {
        delete((void*)_Ptr, 56uL);
    }

    internal static unsafe ATL.StringBase* MoveString(ATL.StringBase* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Stores only the string's address, so the string itself is not copied.
    /// </summary>
    internal static unsafe std.TupleBase2* ConstructTuple(std.TupleBase2* a, ATL.StringBase* b)
    {
        *((long*)a) = (long)b;
        return a;
    }

    internal static unsafe std.PairBase* ConstructPair(std.PairBase* a)
    {
        return a;
    }

    internal static unsafe OnAir.PlugIn.bz.__l2.State* MoveState(OnAir.PlugIn.bz.__l2.State* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// A state is copied as a single int, matching the 4-byte element size AllocateStates uses.
    /// </summary>
    internal static unsafe void CopyConstructState(std.hz* __unnamed000, OnAir.PlugIn.bz.__l2.State* _Ptr, OnAir.PlugIn.bz.__l2.State* a)
    {
        *((int*)_Ptr) = *((int*)a);
    }

    internal static unsafe std.ig* ForwardComparer(std.ig* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std._Zero_then_variadic_args_t* ForwardZeroArgsTag(std._Zero_then_variadic_args_t* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.ElementIterator* ForwardElementIterator(std.ElementIterator* _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe std.ElementValue* ForwardElementValue(std.ElementValue* _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe OnAir.PlugIn.AddIn** ForwardAddInAddress(OnAir.PlugIn.AddIn** _Arg)
    {
        return _Arg;
    }

    internal static unsafe std._Ref_count_base** ForwardReferenceCountAddress(std._Ref_count_base** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Copies the pointer value only, so both slots refer to the same node.
    /// </summary>
    internal static unsafe void ConstructNodePointer(std.SlotHolder** _Obj, std.SlotHolder** a)
    {
        *((long*)_Obj) = *((long*)a);
    }

    internal static unsafe void DestroyNodeBlockPointer(std.NodeBlock** _Obj)
    {
    }

    internal static unsafe std.ValueBase* ForwardValue(std.ValueBase* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Calls rgp on the value with a zero second argument.
    /// </summary>
    internal static unsafe void DestroyValue(std.AllocatorBase* __unnamed000, std.ValueBase* _Ptr)
    {
        rgp(_Ptr, 0u);
    }

    internal static unsafe std.NodeBlock* ExchangeNodeBlock(std.NodeBlock** _Val, void** _New_val)
    {
        std.NodeBlock* result = (std.NodeBlock*)(*((long*)_Val));
        *((long*)_Val) = *((long*)_New_val);
        return result;
    }

    /// <summary>
    /// Runs rgt on the add-in without releasing its memory; DeleteAddIn adds the release.
    /// </summary>
    internal static unsafe void DestroyAddIn(OnAir.PlugIn.AddIn* _Obj)
    {
        rgt(_Obj);
    }

    /// <summary>
    /// Applies the same cap and 16-byte size as AllocateProxies and returns the byte count without
    /// allocating.
    /// </summary>
    internal static ulong GetProxyAllocationSize(ulong _Count)
    {
        if (_Count > 1152921504606846975uL)
        {
            rmw();
        }

        return _Count * 16uL;
    }

    internal static unsafe OnAir.PlugIn.bz.__l2.State** CopyStatePointers(OnAir.PlugIn.bz.__l2.State** _First, OnAir.PlugIn.bz.__l2.State** _Last, OnAir.PlugIn.bz.__l2.State** _Dest)
    {
        return rjc(_First, _Last, _Dest);
    }

    internal static unsafe OnAir.PlugIn.bz.__l2.State** UnwrapStateIterator(OnAir.PlugIn.bz.__l2.State*** _It)
    {
        return (OnAir.PlugIn.bz.__l2.State**)(*((long*)_It));
    }

    /// <summary>
    /// The address difference is in bytes and is shifted right by 3 to count 8-byte pointers, so
    /// iterators 24 bytes apart give 3.
    /// </summary>
    internal static unsafe long GetStatePointerDistance(OnAir.PlugIn.bz.__l2.State*** _First, OnAir.PlugIn.bz.__l2.State*** _Last)
    {
        return (*((long*)_Last) - *((long*)_First)) >> 3;
    }

    internal static unsafe OnAir.PlugIn.bz.__l2.State** UnwrapStateIteratorAt(OnAir.PlugIn.bz.__l2.State*** _It, long _Off)
    {
        return (OnAir.PlugIn.bz.__l2.State**)(*((long*)_It));
    }

    internal static unsafe void VerifyStateRange(OnAir.PlugIn.bz.__l2.State** _First, OnAir.PlugIn.bz.__l2.State** _Last)
    {
    }

    internal static unsafe std.hw* MoveNodeList(std.hw* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Same cap and 56-byte size as AllocateMapNodes; 10 nodes give 560.
    /// </summary>
    internal static ulong GetMapNodeAllocationSize(ulong _Count)
    {
        if (_Count > 329406144173384850uL)
        {
            rmw();
        }

        return _Count * 56uL;
    }

    internal static unsafe std.jh* ForwardNodePair(std.jh* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Same cap and 8-byte size as AllocateStatePointers; 10 pointers give 80.
    /// </summary>
    internal static ulong GetPointerAllocationSize(ulong _Count)
    {
        if (_Count > 2305843009213693951uL)
        {
            rmw();
        }

        return _Count * 8uL;
    }

    internal static unsafe void SwapBytes(sbyte* _Left, sbyte* _Right)
    {
        sbyte b = *_Left;
        *_Left = *_Right;
        *_Right = b;
    }

    /// <summary>
    /// Passes the same address to rjj both as the node pair and as the allocator.
    /// </summary>
    internal static unsafe void DestroyValueContainer(std.hs* a)
    {
        rjj((std.jh*)a, (std.AllocatorBase*)a);
    }

    /// <summary>
    /// Always runs rgt, then frees the 152-byte object only when bit 0 of flags is set; the pointer
    /// is returned either way, so with the bit set it no longer refers to live memory.
    /// </summary>
    internal static unsafe void* DeleteAddIn(OnAir.PlugIn.AddIn* a, uint flags)
    {
        rgt(a);
        if ((flags & 1U) != 0U)
        {
            delete((void*)a, 152uL);
        }

        return (void*)a;
    }

    internal static unsafe ATL.StringBase* GetKey(ATL.StringBase* _Val, std.gw* __unnamed001)
    {
        return _Val;
    }

    internal static unsafe std.ig* GetComparer(std.hq* a)
    {
        return (std.ig*)a;
    }

    internal static unsafe std.ContainerHandle* GetContainerHandle(std.ContainerHandle* a)
    {
        return a;
    }

    /// <summary>
    /// Orders keys by qzv against the right string's character pointer, read from its first word; a
    /// negative result means _Left sorts first. StringLessThan applies the same rule.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CompareKeys(std.ig* a, ATL.StringBase* _Left, ATL.StringBase* _Right)
    {
        return qzv((ATL.StringBase*)_Left, (char*)(*((long*)_Right))) < 0;
    }

    internal static unsafe std.jh* GetNodePair(std.NativeHandleBase* a)
    {
        return (std.jh*)a;
    }

    internal static unsafe std.ig* GetComparer(std.NativeHandleBase* a)
    {
        return (std.ig*)a;
    }

    internal static unsafe void DestroyValueContainer(std.NativeHandleBase* a)
    {
        rjj((std.jh*)a, (std.AllocatorBase*)a);
    }

    internal static unsafe void DestroyNodeHolder(std.kc* a)
    {
        rhl((std.jy*)a);
    }

    internal static unsafe std.ig* GetComparer(std.iz* a)
    {
        return (std.ig*)a;
    }

    /// <summary>
    /// Returns the same cap as AllocateMapNodes.
    /// </summary>
    internal static unsafe ulong GetMaxMapNodeCount(std.hq* a)
    {
        return 329406144173384850uL;
    }

    internal static unsafe std.ig* GetComparer(std.kd* a)
    {
        return (std.ig*)a;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StringLessThan(ATL.StringBase* str1, ATL.StringBase* str2)
    {
        return qzv((ATL.StringBase*)str1, (char*)(*((long*)str2))) < 0;
    }

    internal static unsafe std.ContainerHandle* GetContainerHandleFromMap(std.hq* a)
    {
        return (std.ContainerHandle*)a;
    }

    internal static unsafe ulong GetMaxMapNodeCount(std.ContainerHandle* A_0)
    {
        return 329406144173384850uL;
    }
}
