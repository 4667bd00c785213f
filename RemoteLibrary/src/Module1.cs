/*
 * Holds the native imports and small helpers behind a mixed managed and native module: Windows,
 * CRT, C++ library, COM and RemoteLibrary.dll entry points, allocators that bound an element count
 * before sizing a block, and helpers that keep a managed object in a GCHandle stored in the first
 * 8 bytes of a native structure. Release and close helpers zero or null-check a stored pointer or
 * handle. A reference-counted lock object, encoded exit lists and the counter ark are shared by
 * the load and unload paths. Initialize sets a failure message in a string handle that
 * ConstructLanguageSupport must first allocate, and DomainUnload runs its teardown once.
 */
#pragma warning disable 0436

using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

internal partial class Module1
{
    /// <summary>
    /// Encoded end of the app-domain exit list; _initatexit_app_domain sets it equal to the begin
    /// pointer, so equal begin and end mean no entry is stored yet. FixedAddressValueType keeps
    /// this static at one address for the field's lifetime.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain;

    /// <summary>
    /// Raw GCHandle value for the lock object. GetLockObject returns null while it is null, and
    /// SetLockObject nulls it before handing the new object to cam.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe void* lockObjectHandle;

    /// <summary>
    /// Number of InitializeLock calls not yet matched by UninitializeLock. AddLockReference resets
    /// it to 0 when it creates a fresh lock object, and RemoveLockReference calls cao when it drops
    /// to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int lockReferenceCount;

    /// <summary>
    /// Capacity of the app-domain exit list in entries. It is set to 32 because the 256-byte block
    /// holds 32 function pointers of 8 bytes each.
    /// </summary>
    [FixedAddressValueType]
    internal static ulong __exit_list_size_app_domain;

    /// <summary>
    /// Start of the app-domain exit list, stored after EncodePointer, so any reader must pass it
    /// through DecodePointer before dereferencing it.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;

    /// <summary>
    /// Zero until the first DomainUnload call swaps it to 1 with Interlocked.Exchange. Only the
    /// caller that sees the old value 0 runs the teardown, so a second unload event does nothing.
    /// </summary>
    [FixedAddressValueType]
    internal static int domainUnloadStarted;

    /// <summary>
    /// Stage marker that ResetVtablesProgress returns to NotStarted.
    /// </summary>
    [FixedAddressValueType]
    internal static b.Progress vtablesProgress;

    /// <summary>
    /// Stage marker that ResetNativeProgress returns to NotStarted.
    /// </summary>
    [FixedAddressValueType]
    internal static b.Progress nativeProgress;

    /// <summary>
    /// Gate for DomainUnload: while this stays 0 the handler skips all teardown.
    /// ResetDefaultDomainEntered writes 0 here.
    /// </summary>
    [FixedAddressValueType]
    internal static int defaultDomainEntered;

    /// <summary>
    /// Flag that ResetModuleInitialized clears back to false.
    /// </summary>
    [FixedAddressValueType]
    internal static bool moduleInitialized;

    /// <summary>
    /// Stage marker that ResetPerProcessProgress returns to NotStarted.
    /// </summary>
    [FixedAddressValueType]
    internal static b.Progress perProcessProgress;

    /// <summary>
    /// Stage marker that ResetPerAppDomainProgress returns to NotStarted.
    /// </summary>
    [FixedAddressValueType]
    internal static b.Progress perAppDomainProgress;

    /// <summary>
    /// Reverses EncodePointer for this process, so any reader of the exit-list pointers stored by
    /// _initatexit_m and _initatexit_app_domain must decode them here first.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SuppressUnmanagedCodeSecurity]
    [SecurityCritical]
    public unsafe static extern void* DecodePointer(void* _Ptr);

    /// <summary>
    /// Turns the raw AllocHGlobal address into the encoded form that the exit-list fields hold.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SuppressUnmanagedCodeSecurity]
    [SecurityCritical]
    public unsafe static extern void* EncodePointer(void* _Ptr);

    /// <summary>
    /// CopyMemorySafeA, B and C call this after writing an error code through _errno and before
    /// returning that code.
    /// </summary>
    [DllImport("ucrtbase.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static void _invalid_parameter_noinfo();

    [DllImport("ucrtbase.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int wmemcpy_s(char* p0, ulong p1, char* p2, ulong p3);

    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static HRSRC__* FindResourceW(HINSTANCE__* p0, char* p1, char* p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static HINSTANCE__* GetModuleInstanceAt(ATL.CAtlBaseModule* p0, int p1);

    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static HRSRC__* FindResourceExW(HINSTANCE__* p0, char* p1, char* p2, ushort p3);

    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void* LoadResource(HINSTANCE__* p0, HRSRC__* p1);

    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void* LockResource(void* p0);

    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static uint SizeofResource(HINSTANCE__* p0, HRSRC__* p1);

    /// <summary>
    /// Used by the CopyMemorySafe helpers as the final copy; memmove gives a correct result even
    /// when source and destination overlap.
    /// </summary>
    [DllImport("VCRUNTIME140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void* memmove(void* p0, void* p1, ulong p2);

    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void* GetProcessHeap();

    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int HeapDestroy(void* p0);

    /// <summary>
    /// The RemoteLibrary.dll imports bind by export name with the cdecl convention. SetLastError
    /// lets Marshal.GetLastWin32Error read the callee's error code after the call returns.
    /// </summary>
    [DllImport("RemoteLibrary.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static void NativeRoutine();

    [DllImport("RemoteLibrary.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static int NativeQuery(uint p0);

    [DllImport("VCRUNTIME140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void __CxxUnregisterExceptionObject(void* p0, int p1);

    [DllImport("VCRUNTIME140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static int __CxxQueryExceptionSize();

    [DllImport("VCRUNTIME140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int __CxxDetectRethrow(void* p0);

    [DllImport("VCRUNTIME140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int __CxxRegisterExceptionObject(void* p0, void* p1);

    [DllImport("VCRUNTIME140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

    [DllImport("RemoteLibrary.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int ConvertText(uint p0, int p1, sbyte* p2, int p3, char* p4);

    /// <summary>
    /// GetLastErrorAsHResult reads the thread's last error through this import.
    /// </summary>
    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static uint GetLastError();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static ulong* __local_stdio_printf_options();

    /// <summary>
    /// Returns the address of the calling thread's errno; the CopyMemorySafe helpers write 22 or 34
    /// through it before reporting a failure.
    /// </summary>
    [DllImport("ucrtbase.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int* _errno();

    [DllImport("RemoteLibrary.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void RaiseNativeError(sbyte* p0);

    [DllImport("ucrtbase.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static void _invalid_parameter_noinfo_noreturn();

    /// <summary>
    /// Allocation entry for the sized allocators in this class when a request is above 0 bytes and
    /// below 4096 bytes.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void* @new(ulong p0);

    [DllImport("VCRUNTIME140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void DeleteArray(void* p0, ulong p1);

    /// <summary>
    /// Sized release; ReleaseContainerProxy passes 16 as the size of the block it frees.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void delete(void* p0, ulong p1);

    [DllImport("VCRUNTIME140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void __std_exception_destroy(__std_exception_data* p0);

    [DllImport("ucrtbase.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static ulong wcsnlen(char* p0, ulong p1);

    [DllImport("SHELL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int SHPathPrepareForWriteW(HWND__* p0, IUnknown* p1, char* p2, uint p3);

    [DllImport("VCRUNTIME140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static char* wcschr(char* p0, [MarshalAs(UnmanagedType.U2)] char p1);

    [DllImport("ucrtbase.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static int iswspace(ushort p0);

    [DllImport("SHLWAPI.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int PathUnquoteSpacesW(char* p0);

    [DllImport("SHLWAPI.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int PathQuoteSpacesW(char* p0);

    [DllImport("VCRUNTIME140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static char* wcsstr(char* p0, char* p1);

    [DllImport("SHLWAPI.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int StrCmpIW(char* p0, char* p1);

    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int WideCharToMultiByte(uint p0, uint p1, char* p2, int p3, sbyte* p4, int p5, sbyte* p6, int* p7);

    [DllImport("USER32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static HWND__* GetActiveWindow();

    [DllImport("RemoteLibrary.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int ConvertTextWithLength(uint p0, int p1, sbyte* p2, int p3, int p4, char* p5);

    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int FindClose(void* p0);

    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int FindNextFileW(void* p0, _WIN32_FIND_DATAW* p1);

    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void* FindFirstFileW(char* p0, _WIN32_FIND_DATAW* p1);

    [DllImport("XmlLite.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int CreateXmlWriter(_GUID* p0, void** p1, IMalloc* p2);

    [DllImport("SHLWAPI.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int PathRemoveFileSpecW(char* p0);

    [DllImport("XmlLite.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int CreateXmlReader(_GUID* p0, void** p1, IMalloc* p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int CreateFileStream(char* p0, IStream** p1, [MarshalAs(UnmanagedType.U1)] bool p2, uint p3, uint p4);

    [DllImport("SHLWAPI.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int PathFileExistsW(char* p0);

    [DllImport("SHLWAPI.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int PathAppendW(char* p0, char* p1);

    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void* CreateFileW(char* p0, uint p1, uint p2, _SECURITY_ATTRIBUTES* p3, uint p4, uint p5, void* p6);

    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int CloseHandle(void* p0);

    [DllImport("OLEAUT32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int SystemTimeToVariantTime(_SYSTEMTIME* p0, double* p1);

    /// <summary>
    /// FreeBstr passes the pointer stored in a CComBSTR here.
    /// </summary>
    [DllImport("OLEAUT32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void SysFreeString(char* p0);

    [DllImport("ucrtbase.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int wcscpy_s(char* p0, ulong p1, char* p2);

    [DllImport("OLEAUT32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int VarBstrFromDate(double p0, uint p1, uint p2, char** p3);

    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int SystemTimeToFileTime(_SYSTEMTIME* p0, _FILETIME* p1);

    [DllImport("OLEAUT32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int VariantTimeToSystemTime(double p0, _SYSTEMTIME* p1);

    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int FileTimeToSystemTime(_FILETIME* p0, _SYSTEMTIME* p1);

    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int FileTimeToLocalFileTime(_FILETIME* p0, _FILETIME* p1);

    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void GetLocalTime(_SYSTEMTIME* p0);

    [DllImport("SHLWAPI.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static char* PathFindFileNameW(char* p0);

    [DllImport("SHLWAPI.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static char* PathCombineW(char* p0, char* p1, char* p2);

    [DllImport("OLEAUT32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void VariantInit(tagVARIANT* p0);

    [DllImport("OLEAUT32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static char* SysAllocStringLen(char* p0, uint p1);

    [DllImport("OLEAUT32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static char* SysAllocString(char* p0);

    [DllImport("RemoteLibrary.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int ConvertTextWithBuffers(uint p0, int p1, sbyte* p2, int p3, char* p4, char* p5);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void FormatTimeToString(long p0, ATL.bj* p1, Standard.TimeToStringFormat p2, long p3, long p4);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int CreateLibraryItemFactory(ILibraryItemFactory** p0);

    [DllImport("ucrtbase.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void free(void* p0);

    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int MultiByteToWideChar(uint p0, uint p1, sbyte* p2, int p3, char* p4, int p5);

    /// <summary>
    /// ClearVariant passes a CComVariant here, treated as a tagVARIANT at the same address.
    /// </summary>
    [DllImport("OLEAUT32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int VariantClear(tagVARIANT* p0);

    [DllImport("ole32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int CoCreateInstance(_GUID* p0, IUnknown* p1, uint p2, _GUID* p3, void** p4);

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static ulong GetLocaleIdIndex(std.locale.id* p0);

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U2)]
    internal unsafe extern static char Widen(std.bg* p0, sbyte p1);

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static ulong GetFacetCategory(std.locale.facet** p0, std.locale* p1);

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe extern static bool IsStreamGood(std.ios_base* p0);

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int GetStreamFlags(std.ios_base* p0);

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static long StreamWidth(std.ios_base* p0);

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static long StreamWidth(std.ios_base* p0, long p1);

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static std.locale* GetStreamLocale(std.ios_base* p0, std.locale* p1);

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void DestroyStreamSentry(std.ca* p0);

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static std.cb* ConstructOutputStream(std.cb* p0, ulong p1);

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void DestroyStreamState(std.cc* p0);

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void DestroyStreamBuffer(std.cd* p0);

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static std.ca* ConstructStreamSentry(std.ca* p0, std.cd* p1, int p2);

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static std.cc* ConstructStreamState(std.cc* p0);

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U2)]
    internal unsafe extern static char GetStreamFill(std.cc* p0);

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static std.cd* GetStreamBuffer(std.cc* p0);

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void SetStreamState(std.cc* p0, int p1, [MarshalAs(UnmanagedType.U1)] bool p2);

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static char* GetBufferStart(std.cd* p0);

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void SetGetArea(std.cd* p0, char* p1, char* p2, char* p3);

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static char* GetReadPosition(std.cd* p0);

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static char* GetReadEnd(std.cd* p0);

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static char* GetWriteStart(std.cd* p0);

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static char* GetWritePosition(std.cd* p0);

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static std.cb* ConstructOutputStreamBase(std.cb* p0);

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void DestroyOutputStream(std.cb* p0);

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static std.cb* GetTiedStream(std.cc* p0);

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void SetPutArea(std.cd* p0, char* p1, char* p2);

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static std.cd* ConstructStreamBuffer(std.cd* p0);

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static char* GetWriteEnd(std.cd* p0);

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static ushort PutChar(std.cd* p0, [MarshalAs(UnmanagedType.U2)] char p1);

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static long PutChars(std.cd* p0, char* p1, long p2);

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal extern static bool IsExceptionUncaught();

    [DllImport("RemoteLibrary.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int ConvertTextWithLengthAndBuffers(uint p0, int p1, sbyte* p2, int p3, int p4, char* p5, char* p6);

    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int GetFileInformationByHandle(void* p0, _BY_HANDLE_FILE_INFORMATION* p1);

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static std.locale._Locimp* GetGlobalLocale();

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void DestroyLockit(std._Lockit* p0);

    [DllImport("MSVCP140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static std._Lockit* ConstructLockit(std._Lockit* p0, int p1);

    [DllImport("ole32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int StringFromGUID2(_GUID* p0, char* p1, int p2);

    [DllImport("ole32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int CoCreateGuid(_GUID* p0);

    [DllImport("ucrtbase.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static ulong wcscspn(char* p0, char* p1);

    [DllImport("ucrtbase.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static ulong wcsspn(char* p0, char* p1);

    /// <summary>
    /// FreeShellString releases the stored pointer through this call and then zeroes the slot.
    /// </summary>
    [DllImport("ole32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void CoTaskMemFree(void* p0);

    [DllImport("ucrtbase.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int _wcslwr_s(char* p0, ulong p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int InvokeAsyncResult(Standard.IAsyncResult* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int CreateAsyncResult(IUnknown* p0, Standard.IAsyncCallback* p1, IUnknown* p2, Standard.IAsyncResult** p3);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int PutWorkItem(Standard.WorkQueue* p0, Standard.IAsyncCallback* p1, IUnknown* p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe extern static bool WaitForThread(Standard.Thread* p0, uint p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe extern static bool IsThreadRunning(Standard.Thread* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int StopThread(Standard.Thread* p0, uint p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void DestroyEvent(Standard.Event* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void DestroyThread(Standard.Thread* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static Standard.WorkQueue* ConstructWorkQueue(Standard.WorkQueue* p0, sbyte* p1, [MarshalAs(UnmanagedType.U1)] bool p2);

    [DllImport("SHLWAPI.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int QISearch(void* p0, QITAB* p1, _GUID* p2, void** p3);

    /// <summary>
    /// DestroyCriticalSection reaches this with a Standard.CriticalSection viewed as the Win32
    /// structure at the same address.
    /// </summary>
    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void DeleteCriticalSection(_RTL_CRITICAL_SECTION* p0);

    /// <summary>
    /// ReleaseNativeSession calls this and ignores its own argument.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static void NativeShutdown();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static void NativeStartup();

    [DllImport("SHELL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int SHCreateItemFromParsingName(char* p0, IBindCtx* p1, _GUID* p2, void** p3);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int InitializeCriticalSectionEx(_RTL_CRITICAL_SECTION* p0, uint p1, uint p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void DestroyAtlComModule(ATL.CAtlComModule* p0);

    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int DeleteFileW(char* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int GetVersionValue(CModuleVersion* p0, char* p1, char* p2, ulong p3);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int LoadVersion(CModuleVersion* p0, char* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void DestroyModuleVersion(CModuleVersion* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static CModuleVersion* ConstructModuleVersion(CModuleVersion* p0);

    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static uint GetModuleFileNameW(HINSTANCE__* p0, char* p1, uint p2);

    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void* GetStdHandle(uint p0);

    [DllImport("SHELL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int SHGetFolderPathAndSubDirW(HWND__* p0, int p1, void* p2, uint p3, char* p4, char* p5);

    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int WriteFile(void* p0, void* p1, uint p2, uint* p3, _OVERLAPPED* p4);

    [DllImport("ucrtbase.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static ulong strnlen(sbyte* p0, ulong p1);

    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int GetExitCodeProcess(void* p0, uint* p1);

    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int TerminateProcess(void* p0, uint p1);

    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static uint WaitForSingleObject(void* p0, uint p1);

    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int SetEvent(void* p0);

    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int CreateProcessW(char* p0, char* p1, _SECURITY_ATTRIBUTES* p2, _SECURITY_ATTRIBUTES* p3, int p4, uint p5, void* p6, char* p7, _STARTUPINFOW* p8, _PROCESS_INFORMATION* p9);

    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void* CreateEventW(_SECURITY_ATTRIBUTES* p0, int p1, int p2, char* p3);

    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int SetHandleInformation(void* p0, uint p1, uint p2);

    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int CreatePipe(void** p0, void** p1, _SECURITY_ATTRIBUTES* p2, uint p3);

    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int ReadFile(void* p0, void* p1, uint p2, uint* p3, _OVERLAPPED* p4);

    /// <summary>
    /// OnListenerStop calls this to end the COM initialization that OnListenerStart began on the
    /// same thread.
    /// </summary>
    [DllImport("ole32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static void CoUninitialize();

    /// <summary>
    /// OnListenerStart passes null, which is the only value this parameter accepts.
    /// </summary>
    [DllImport("ole32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int CoInitialize(void* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int StartThread(Standard.Thread* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int RunThread(Standard.Thread* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static Standard.Thread* ConstructThread(Standard.Thread* p0, sbyte* p1);

    [DllImport("VCRUNTIME140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static void _Init_thread_wait(uint p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static void _Init_thread_notify();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static void _Init_thread_unlock();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static void _Init_thread_lock();

    [DllImport("VCRUNTIME140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void** __current_exception_context();

    [DllImport("ucrtbase.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static void terminate();

    [DllImport("VCRUNTIME140.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void** __current_exception();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe extern static void* _getFiberPtrId();

    /// <summary>
    /// NativeExitCallback calls this only while arm is set, then marks native startup as not
    /// initialized.
    /// </summary>
    [DllImport("ucrtbase.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static void _cexit();

    [DllImport("KERNEL32.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static void Sleep(uint p0);

    [DllImport("ucrtbase.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static void abort();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal extern static void __security_init_cookie();

    /// <summary>
    /// Writes result into the first 4 bytes of e and returns the same pointer, so a
    /// construct-and-use expression can take the result directly.
    /// </summary>
    internal unsafe static check_failed* InitCheckFailed(check_failed* e, int result)
    {
        *(int*)e = result;
        return e;
    }

    /// <summary>
    /// Hands the same address to awx twice, once viewed as std.cn and once as std.co, so one object
    /// serves as both arguments.
    /// </summary>
    internal unsafe static void ReleaseListA(std.bn* e)
    {
        awx((std.cn*)e, (std.co*)e);
    }

    /// <summary>
    /// Same pattern as ReleaseListA: one address is passed to axa under two pointer types.
    /// </summary>
    internal unsafe static void ReleaseListB(std.bo* e)
    {
        axa((std.cq*)e, (std.cs*)e);
    }

    /// <summary>
    /// Forwards the stream pointer to avo unchanged.
    /// </summary>
    internal unsafe static void ReleaseStream(std.bp* e)
    {
        avo(e);
    }

    /// <summary>
    /// Reads the GCHandle value from the first 8 bytes of e and returns its target. A target of
    /// another type throws InvalidCastException, a null target returns null, and a zeroed slot
    /// (after FreeConfigurationContextHandle) throws InvalidOperationException when converted to a
    /// GCHandle.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static OnAir.ConfigurationContextManaged GetConfigurationContext(bu* e)
    {
        System.IntPtr intPtr = new System.IntPtr(*(long*)e);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (OnAir.ConfigurationContextManaged)gCHandle.Target;
    }

    /// <summary>
    /// Frees the GCHandle held in the first 8 bytes of e and then zeroes the slot. Without the
    /// zeroing the slot would keep a stale handle value; with it, a later Get or Free throws
    /// InvalidOperationException.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void FreeConfigurationContextHandle(bu* e)
    {
        System.IntPtr intPtr = new System.IntPtr(*(long*)e);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(long*)e = 0;
    }

    /// <summary>
    /// Passes azj the address 24 bytes before the stored pointer. GetStringBuffer returns the
    /// stored pointer itself, so the characters start 24 bytes into the block azj receives: a
    /// stored value of 0x1018 gives azj(0x1000).
    /// </summary>
    internal unsafe static void DestroyString(ATL.bj* e)
    {
        azj(*(long*)e - (long)24);
    }

    /// <summary>
    /// Gets a string manager from azr and lets awh set up e with it; e is returned so the call can
    /// be used in an expression.
    /// </summary>
    internal unsafe static ATL.bj* ConstructString(ATL.bj* e)
    {
        ATL.IAtlStringMgr* stringManager = azr();
        awh((ATL.ce*)e, stringManager);
        return e;
    }

    /// <summary>
    /// Does nothing with e.
    /// </summary>
    internal unsafe static void EmptyDestructorA(std.cf* e)
    {
    }

    internal unsafe static void EmptyDestructorB(std.cg* e)
    {
    }

    [SecuritySafeCritical]
    internal unsafe static System.Runtime.Serialization.Formatters.Binary.BinaryFormatter GetBinaryFormatter(cl* e)
    {
        System.IntPtr intPtr = new System.IntPtr(*(long*)e);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (System.Runtime.Serialization.Formatters.Binary.BinaryFormatter)gCHandle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void FreeBinaryFormatterHandle(cl* e)
    {
        System.IntPtr intPtr = new System.IntPtr(*(long*)e);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(long*)e = 0;
    }

    [SecuritySafeCritical]
    internal unsafe static System.IO.FileStream GetFileStream(cm* e)
    {
        System.IntPtr intPtr = new System.IntPtr(*(long*)e);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (System.IO.FileStream)gCHandle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void FreeFileStreamHandle(cm* e)
    {
        System.IntPtr intPtr = new System.IntPtr(*(long*)e);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(long*)e = 0;
    }

    /// <summary>
    /// Returns e unchanged under another pointer type; the storage view shares the vector's
    /// address.
    /// </summary>
    internal unsafe static std.co* GetListStorage(std.ba* e)
    {
        return (std.co*)e;
    }

    /// <summary>
    /// Stores the node pointer in the first 8 bytes of e. _Plist is not read, so the iterator holds
    /// only the node.
    /// </summary>
    internal unsafe static std.aw* InitListIterator(std.aw* e, std.cp* _Pnode, std.cq* _Plist)
    {
        *(long*)e = (long)_Pnode;
        return e;
    }

    internal unsafe static void EmptyBufferDestructorA(std.ci._Bxty* e)
    {
    }

    internal unsafe static char* AllocateChars(std.ct* e, ulong _Count)
    {
        // The limit is long.MaxValue, so the byte count, at most 2^64-2, still fits in a ulong.
        // Larger counts reach aso before the multiplication.
        if (_Count > 9223372036854775807)
        {
            aso();
        }
        ulong byteCount = _Count * (ulong)2;
        void* manPtr;
        if (byteCount >= 4096)
        {
            manPtr = ayh(byteCount);
        }
        else if (byteCount == 0)
        {
            manPtr = null;
        }
        else
        {
            manPtr = @new(byteCount);
        }
        return (char*)manPtr;
    }

    internal unsafe static void EmptyBufferDestructorB(std.cj._Bxty* e)
    {
    }

    /// <summary>
    /// Same address rule as DestroyString: azj gets the stored pointer minus 24.
    /// </summary>
    internal unsafe static void DestroyStringData(ATL.ce* e)
    {
        azj(*(long*)e - (long)24);
    }

    /// <summary>
    /// Stores the node pointer in the first 8 bytes of e; _Plist is ignored.
    /// </summary>
    internal unsafe static std.ax* InitQueueIterator(std.ax* e, std.cv* _Pnode, std.cn* _Plist)
    {
        *(long*)e = (long)_Pnode;
        return e;
    }

    internal unsafe static std.bq* AllocateListNodesA(std.br* e, ulong _Count)
    {
        if (_Count > 461168601842738790)
        {
            aso();
        }
        ulong byteCount = _Count * (ulong)40;
        void* manPtr;
        if (byteCount >= 4096)
        {
            manPtr = ayh(byteCount);
        }
        else if (byteCount == 0)
        {
            manPtr = null;
        }
        else
        {
            manPtr = @new(byteCount);
        }
        return (std.bq*)manPtr;
    }

    internal unsafe static std.cv* AllocateQueueNodes(std.co* e, ulong _Count)
    {
        if (_Count > 461168601842738790)
        {
            aso();
        }
        ulong byteCount = _Count * (ulong)40;
        void* manPtr;
        if (byteCount >= 4096)
        {
            manPtr = ayh(byteCount);
        }
        else if (byteCount == 0)
        {
            manPtr = null;
        }
        else
        {
            manPtr = @new(byteCount);
        }
        return (std.cv*)manPtr;
    }

    /// <summary>
    /// A third copy of the 40-byte node allocator; only the returned pointer type differs.
    /// </summary>
    internal unsafe static std.cp* AllocateListNodesB(std.cs* e, ulong _Count)
    {
        if (_Count > 461168601842738790)
        {
            aso();
        }
        ulong byteCount = _Count * (ulong)40;
        void* manPtr;
        if (byteCount >= 4096)
        {
            manPtr = ayh(byteCount);
        }
        else if (byteCount == 0)
        {
            manPtr = null;
        }
        else
        {
            manPtr = @new(byteCount);
        }
        return (std.cp*)manPtr;
    }

    /// <summary>
    /// Returns a fixed bound no matter what e is, one below long.MaxValue.
    /// </summary>
    internal unsafe static ulong GetMaxStringSize(std.am* e)
    {
        return (ulong)9223372036854775806;
    }

    /// <summary>
    /// Returns the first 8 bytes of e as the character pointer, the same pointer that DestroyString
    /// moves back 24 bytes before freeing.
    /// </summary>
    internal unsafe static char* GetStringBuffer(ATL.ce* e)
    {
        return (char*)(*(long*)e);
    }

    /// <summary>
    /// Passes a fixed HRESULT to azi. RaiseOutOfMemoryAgain and case 12 of CheckCrtError pass the
    /// same value.
    /// </summary>
    internal static void RaiseOutOfMemory()
    {
        azi(-2147024882);
    }

    /// <summary>
    /// Views e as std.dk and hands it to ayq; ReleaseContainerB uses the same call for a different
    /// container type.
    /// </summary>
    internal unsafe static void ReleaseContainerA(std.dj* e)
    {
        ayq((std.dk*)e);
    }

    /// <summary>
    /// Views e as std.dm and forwards it to ayr, as ReleaseProxyB also does.
    /// </summary>
    internal unsafe static void ReleaseProxyA(std.dl* e)
    {
        ayr((std.dm*)e);
    }

    internal unsafe static void ReleaseContainerB(std.dn* e)
    {
        ayq((std.dk*)e);
    }

    internal unsafe static void ReleaseProxyB(std.dp* e)
    {
        ayr((std.dm*)e);
    }

    /// <summary>
    /// Bounded copy that reports errors the CRT way. The checks run in a fixed order: an empty
    /// source, then a null destination, then a null source, then a destination that is too small.
    /// Each failure sets errno, calls _invalid_parameter_noinfo and returns the same code, and
    /// success returns 0.
    /// </summary>
    internal unsafe static int CopyMemorySafeA(void* _Destination, ulong _DestinationSize, void* _Source, ulong _SourceSize)
    {
        // Zero bytes succeed before any pointer check, so null pointers are accepted when nothing
        // is to be copied.
        if (_SourceSize == 0ul)
        {
            return 0;
        }
        if (_Destination == null)
        {
            *(_errno()) = 22;
            _invalid_parameter_noinfo();
            return 22;
        }
        if (_Source == null)
        {
            *(_errno()) = 22;
            _invalid_parameter_noinfo();
            return 22;
        }
        // Example: a destination size of 8 with a source size of 10 returns 34 and copies nothing;
        // equal sizes pass and the whole source is copied.
        if (_DestinationSize < _SourceSize)
        {
            *(_errno()) = 34;
            _invalid_parameter_noinfo();
            return 34;
        }
        memmove(_Destination, _Source, _SourceSize);
        return 0;
    }

    /// <summary>
    /// Maps a CRT error number to azi calls and returns the number it was given. 0 and 80 cause no
    /// call, 12 causes one, 22 and 34 cause two, and any other value causes three, provided each
    /// azi call returns.
    /// </summary>
    internal static int CheckCrtError(int nError)
    {
        switch (nError)
        {
            // These values return at once without calling azi.
            case 0:
            case 80:
            {
                return nError;
            }
            // Example: 12 calls azi once, with the same code RaiseOutOfMemory passes, and then
            // returns 12.
            case 12:
            {
                azi(-2147024882);
                return nError;
            }
            // Breaking here sends 22 and 34 to the two azi calls after the switch.
            case 22:
            case 34:
            {
                break;
            }
            // An unlisted value such as 5 calls azi with its own code and then falls through to
            // the same two calls as 22 and 34.
            default:
            {
                azi(-2147467259);
                break;
            }
        }
        azi(-2147024809);
        azi(-2147024882);
        return nError;
    }

    /// <summary>
    /// Finds the string-table block that holds id and lets azf take the entry out of it. Returns
    /// null when FindResourceW finds no block in hInstance.
    /// </summary>
    internal unsafe static ATL.ATLSTRINGRESOURCEIMAGE* GetStringResourceImage(HINSTANCE__* hInstance, uint id)
    {
        // Integer resource identifiers are passed cast to pointers. Ids are grouped sixteen to a
        // block: ids 0 to 15 give block 1, and id 35 gives (35 >> 4) + 1 = 3. The resource type is
        // the fixed value 6.
        HRSRC__* _Hrsrc_Ptr = FindResourceW(hInstance, (char*)(ulong)(ushort)((id >> 4) + 1u), (char*)6);
        if (_Hrsrc_Ptr == null)
        {
            return null;
        }
        // azf gets the full id so that it can select the entry within the block.
        return azf(hInstance, _Hrsrc_Ptr, id);
    }

    /// <summary>
    /// Stores hr in the first 4 bytes of e and returns e, like InitCheckFailed.
    /// </summary>
    internal unsafe static ATL.CAtlException* InitAtlException(ATL.CAtlException* e, int hr)
    {
        *(int*)e = hr;
        return e;
    }

    /// <summary>
    /// Views the entries as std.fw and forwards them to bao, the same call ReleaseFactoryVector
    /// makes.
    /// </summary>
    internal unsafe static void ReleaseFactoryEntries(std.fo* e)
    {
        bao((std.fw*)e);
    }

    internal unsafe static void ReleaseFactoryList(std.fr* e)
    {
        bam(e);
    }

    internal unsafe static void ReleaseFactoryVector(std.fw* e)
    {
        bao(e);
    }

    internal unsafe static std.fs* AllocatePairsA(std.ft* e, ulong _Count)
    {
        if (_Count > 1152921504606846975)
        {
            aso();
        }
        ulong byteCount = _Count * (ulong)16;
        void* manPtr;
        if (byteCount >= 4096)
        {
            manPtr = ayh(byteCount);
        }
        else if (byteCount == 0)
        {
            manPtr = null;
        }
        else
        {
            manPtr = @new(byteCount);
        }
        return (std.fs*)manPtr;
    }

    internal unsafe static OnAir.PlugIn.LabelExtractorFactory.FactoryEntry* AllocateFactoryEntries(std.fv* e, ulong _Count)
    {
        if (_Count > 209622091746699450)
        {
            aso();
        }
        ulong byteCount = _Count * (ulong)88;
        void* manPtr;
        if (byteCount >= 4096)
        {
            manPtr = ayh(byteCount);
        }
        else if (byteCount == 0)
        {
            manPtr = null;
        }
        else
        {
            manPtr = @new(byteCount);
        }
        return (OnAir.PlugIn.LabelExtractorFactory.FactoryEntry*)manPtr;
    }

    /// <summary>
    /// Returns the Importer held by the GCHandle in the first 8 bytes of e, with the same cast and
    /// zeroed-slot rules as GetConfigurationContext.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static OnAir.Importer GetImporter(gj* e)
    {
        System.IntPtr intPtr = new System.IntPtr(*(long*)e);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (OnAir.Importer)gCHandle.Target;
    }

    /// <summary>
    /// Frees the Importer handle and zeroes the slot, so a second free throws instead of reusing a
    /// stale value.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void FreeImporterHandle(gj* e)
    {
        System.IntPtr intPtr = new System.IntPtr(*(long*)e);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(long*)e = 0;
    }

    internal unsafe static void ReleaseMedia(std.gk* e)
    {
        bcl(e);
    }

    /// <summary>
    /// Returns the ImageExtractor held by the GCHandle in the first 8 bytes of e; a target of
    /// another type throws InvalidCastException.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static Renmevik.Component.MiriRia.Impl.ImageExtractor GetImageExtractor(gl* e)
    {
        System.IntPtr intPtr = new System.IntPtr(*(long*)e);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (Renmevik.Component.MiriRia.Impl.ImageExtractor)gCHandle.Target;
    }

    /// <summary>
    /// Frees the ImageExtractor handle and zeroes the slot.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void FreeImageExtractorHandle(gl* e)
    {
        System.IntPtr intPtr = new System.IntPtr(*(long*)e);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(long*)e = 0;
    }

    internal unsafe static void ReleaseKeywords(std.gn* e)
    {
        bcz(e);
    }

    internal unsafe static void ReleaseMediaList(std.go* e)
    {
        bda(e);
    }

    internal unsafe static OnAir.Model.Media* AllocateMedia(std.gm* e, ulong _Count)
    {
        if (_Count > 96076792050570581)
        {
            aso();
        }
        ulong byteCount = _Count * (ulong)192;
        void* manPtr;
        if (byteCount >= 4096)
        {
            manPtr = ayh(byteCount);
        }
        else if (byteCount == 0)
        {
            manPtr = null;
        }
        else
        {
            manPtr = @new(byteCount);
        }
        return (OnAir.Model.Media*)manPtr;
    }

    /// <summary>
    /// Returns the keyword vector's own address viewed as its storage type.
    /// </summary>
    internal unsafe static std.gp* GetKeywordStorage(std.gn* e)
    {
        return (std.gp*)e;
    }

    internal unsafe static OnAir.Model.Media.Keyword* AllocateKeywords(std.gp* e, ulong _Count)
    {
        if (_Count > 288230376151711743)
        {
            aso();
        }
        ulong byteCount = _Count * (ulong)64;
        void* manPtr;
        if (byteCount >= 4096)
        {
            manPtr = ayh(byteCount);
        }
        else if (byteCount == 0)
        {
            manPtr = null;
        }
        else
        {
            manPtr = @new(byteCount);
        }
        return (OnAir.Model.Media.Keyword*)manPtr;
    }

    internal unsafe static std.am* AllocateStrings(std.gq* e, ulong _Count)
    {
        if (_Count > 576460752303423487)
        {
            aso();
        }
        ulong byteCount = _Count * (ulong)32;
        void* manPtr;
        if (byteCount >= 4096)
        {
            manPtr = ayh(byteCount);
        }
        else if (byteCount == 0)
        {
            manPtr = null;
        }
        else
        {
            manPtr = @new(byteCount);
        }
        return (std.am*)manPtr;
    }

    /// <summary>
    /// Reads a pointer from the first 8 bytes of e and hands it to bda only when it is nonzero. The
    /// slot is left unchanged afterward.
    /// </summary>
    internal unsafe static void ReleaseMediaListPointer(std.gs* e)
    {
        ulong num = (ulong)(*(long*)e);
        if (num != (ulong)0)
        {
            bda((std.go*)num);
        }
    }

    /// <summary>
    /// Same null-checked forward as ReleaseMediaListPointer, but through bcz for a keyword vector.
    /// </summary>
    internal unsafe static void ReleaseKeywordsPointer(std.gt* e)
    {
        ulong num = (ulong)(*(long*)e);
        if (num != (ulong)0)
        {
            bcz((std.gn*)num);
        }
    }

    /// <summary>
    /// Returns the sum when it fits in an int. Otherwise it calls azi and returns 0 if azi returns.
    /// </summary>
    internal static int AddWithOverflowCheck(int tLeft, int tRight)
    {
        int num = 0;
        // Compares with the remaining headroom so that the sum itself is never computed when it
        // would overflow. Example: tLeft 2147483640 leaves room for 7, so tRight 10 takes the azi
        // path, while tRight 7 yields int.MaxValue.
        if ((int.MaxValue - tLeft) >= tRight)
        {
            num = tLeft + tRight;
        }
        else
        {
            azi(-2147024362);
        }
        return num;
    }

    /// <summary>
    /// Same contract and check order as CopyMemorySafeA: zero size gives 0, a null pointer gives
    /// 22, a destination that is too small gives 34, and otherwise memmove runs and 0 is returned.
    /// </summary>
    internal unsafe static int CopyMemorySafeB(void* _Destination, ulong _DestinationSize, void* _Source, ulong _SourceSize)
    {
        if (_SourceSize == 0ul)
        {
            return 0;
        }
        if (_Destination == null)
        {
            *(_errno()) = 22;
            _invalid_parameter_noinfo();
            return 22;
        }
        if (_Source == null)
        {
            *(_errno()) = 22;
            _invalid_parameter_noinfo();
            return 22;
        }
        if (_DestinationSize < _SourceSize)
        {
            *(_errno()) = 34;
            _invalid_parameter_noinfo();
            return 34;
        }
        memmove(_Destination, _Source, _SourceSize);
        return 0;
    }

    /// <summary>
    /// Frees through azj at the stored pointer minus 24, the same layout rule as DestroyString.
    /// </summary>
    internal unsafe static void DestroyStringB(ATL.hc* e)
    {
        azj(*(long*)e - (long)24);
    }

    /// <summary>
    /// Same 24-byte offset free as DestroyStringB, for another string type.
    /// </summary>
    internal unsafe static void DestroyStringC(ATL.hd* e)
    {
        azj(*(long*)e - (long)24);
    }

    /// <summary>
    /// Passes azi the same fixed code as RaiseOutOfMemory.
    /// </summary>
    internal static void RaiseOutOfMemoryAgain()
    {
        azi(-2147024882);
    }

    /// <summary>
    /// Closes the Win32 handle in the first 8 bytes of e when it is nonzero and then zeroes the
    /// slot, so a second call does nothing.
    /// </summary>
    internal unsafe static void CloseAtlFile(ATL.CAtlFile* e)
    {
        ulong num = (ulong)(*(long*)e);
        if (num != (ulong)0)
        {
            CloseHandle((void*)num);
            *(long*)e = 0;
        }
    }

    /// <summary>
    /// Compares a Match with a MediaGroup by viewing the Match at the same address as a MediaGroup.
    /// Equality rests only on the boj values that MediaGroupEquals compares.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool MatchEquals(OnAir.Model.Match* e, OnAir.Model.MediaGroup* m)
    {
        return MediaGroupEquals(m, (OnAir.Model.MediaGroup*)e);
    }

    /// <summary>
    /// Compares two Match objects by viewing both as MediaGroup. The argument order does not
    /// matter, because equality of the two boj results is symmetric.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool MatchEquals(OnAir.Model.Match* e, OnAir.Model.Match* m)
    {
        return MediaGroupEquals((OnAir.Model.MediaGroup*)m, (OnAir.Model.MediaGroup*)e);
    }

    /// <summary>
    /// Hashes through bog on the MediaGroup view of the Match and truncates the result to int. This
    /// keeps it consistent with MatchEquals, which also works on that view.
    /// </summary>
    internal unsafe static int GetMatchHash(OnAir.Model.Match* e)
    {
        return (int)bog((OnAir.Model.MediaGroup*)e);
    }

    /// <summary>
    /// Does nothing and does not touch the range between A_0 and A_1.
    /// </summary>
    internal unsafe static void DestroyKeywordRange(std.gn* e, OnAir.Model.Media.Keyword* A_0, OnAir.Model.Media.Keyword* A_1)
    {
    }

    /// <summary>
    /// Stores the element pointer in the first 8 bytes of e; _Pvector is not used.
    /// </summary>
    internal unsafe static std.hl* InitKeywordIterator(std.hl* e, OnAir.Model.Media.Keyword* _Parg, std._Container_base0* _Pvector)
    {
        *(long*)e = (long)_Parg;
        return e;
    }

    /// <summary>
    /// Lets bjc move the keywords from _First up to _Last into _Dest, with e viewed as the keyword
    /// storage. Returns whatever bjc returns.
    /// </summary>
    internal unsafe static OnAir.Model.Media.Keyword* MoveKeywords(std.gn* e, OnAir.Model.Media.Keyword* _First, OnAir.Model.Media.Keyword* _Last, OnAir.Model.Media.Keyword* _Dest)
    {
        return bjc(_First, _Last, _Dest, (std.gp*)e);
    }

    /// <summary>
    /// Skips both calls when e and _Right are the same object, so avx is never run on an object
    /// that is also the source of the following awa copy. Returns e in either case.
    /// </summary>
    internal unsafe static std.am* AssignString(std.am* e, std.am* _Right)
    {
        if (e != _Right)
        {
            avx(e);
            awa(e, _Right);
        }
        return e;
    }

    /// <summary>
    /// Does nothing with either pointer.
    /// </summary>
    internal unsafe static void delete(void* A_0, void* A_1, d.__clr_placement_new_t A_2)
    {
    }

    /// <summary>
    /// Turns the thread's last Win32 error into an HRESULT-shaped int. A value that is 0, or
    /// negative when read as an int, is returned unchanged. A positive value keeps its low 16 bits
    /// and gets 0x80070000 ORed in.
    /// </summary>
    internal static int GetLastErrorAsHResult()
    {
        uint lastError = GetLastError();
        uint hRESULTFromWin32;
        // The signed cast decides the path: 0 stays 0, and a value with the top bit set is
        // negative here, so it passes through unchanged.
        if ((int)lastError <= 0)
        {
            hRESULTFromWin32 = lastError;
        }
        else
        {
            // Example: error 2 becomes 0x80070002, which is -2147024894 as an int. Bits above the
            // low 16 are dropped.
            hRESULTFromWin32 = lastError & 65535u | 2147942400u;
        }
        return (int)hRESULTFromWin32;
    }

    /// <summary>
    /// Same close-then-zero logic as CloseAtlFile: a nonzero handle is closed once and the slot
    /// becomes 0.
    /// </summary>
    internal unsafe static void CloseHandleWrapper(ATL.CHandle* e)
    {
        ulong num = (ulong)(*(long*)e);
        if (num != (ulong)0)
        {
            CloseHandle((void*)num);
            *(long*)e = 0;
        }
    }

    /// <summary>
    /// Passes the same address to blb under two types, as the vector and as its storage.
    /// </summary>
    internal unsafe static void ReleaseVectorA(std.ie* e)
    {
        blb((std.jc*)e, (std.jd*)e);
    }

    internal unsafe static void ReleaseVectorB(std.iu* e)
    {
        bkt(e);
    }

    internal unsafe static void ReleaseVectorC(std.iw* e)
    {
        bku(e);
    }

    internal unsafe static void ReleaseVectorD(std.ik* e)
    {
        bkv(e);
    }

    /// <summary>
    /// Returns the MediaPropertiesExtractor held by the GCHandle in the first 8 bytes of e.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static Renmevik.Component.MiriRia.Impl.MediaPropertiesExtractor GetMediaPropertiesExtractor(jf* e)
    {
        System.IntPtr intPtr = new System.IntPtr(*(long*)e);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (Renmevik.Component.MiriRia.Impl.MediaPropertiesExtractor)gCHandle.Target;
    }

    /// <summary>
    /// Frees the MediaPropertiesExtractor handle and zeroes the slot.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void FreeMediaPropertiesExtractorHandle(jf* e)
    {
        System.IntPtr intPtr = new System.IntPtr(*(long*)e);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(long*)e = 0;
    }

    internal unsafe static std.jb* AllocateBlocks(std.jd* e, ulong _Count)
    {
        if (_Count > 144115188075855871)
        {
            aso();
        }
        ulong byteCount = _Count * (ulong)128;
        void* manPtr;
        if (byteCount >= 4096)
        {
            manPtr = ayh(byteCount);
        }
        else if (byteCount == 0)
        {
            manPtr = null;
        }
        else
        {
            manPtr = @new(byteCount);
        }
        return (std.jb*)manPtr;
    }

    /// <summary>
    /// Views e as std.jj and forwards it to blj.
    /// </summary>
    internal unsafe static void ReleaseProxyC(std.jk* e)
    {
        blj((std.jj*)e);
    }

    /// <summary>
    /// Frees the string pointer stored in the first 8 bytes and leaves that pointer in place.
    /// </summary>
    internal unsafe static void FreeBstr(ATL.CComBSTR* e)
    {
        SysFreeString((char*)(*(long*)e));
    }

    /// <summary>
    /// Clears the variant in place through VariantClear and ignores its result.
    /// </summary>
    internal unsafe static void ClearVariant(ATL.CComVariant* e)
    {
        VariantClear((tagVARIANT*)e);
    }

    /// <summary>
    /// Computes date1 minus date2 into e. If either date lies outside the accepted range, e keeps
    /// the value written first instead of a difference.
    /// </summary>
    internal unsafe static CComSpan* InitDateSpan(CComSpan* e, CComDATE* date1, CComDATE* date2)
    {
        *((double*)e) = -3615898;
        double num1 = *((double*)date1);
        // Both bounds are inclusive, and date2 is only read after date1 passes.
        if (num1 >= -657434 && num1 <= 2958465)
        {
            double num3 = *((double*)date2);
            if (num3 >= -657434 && num3 <= 2958465)
            {
                double first;
                // A negative date is mirrored about its ceiling before subtracting, which flips
                // the sign of its fractional part. Example: -1.25 has ceiling -1, so it becomes -1
                // - (-0.25) = -0.75.
                if (num1 < 0)
                {
                    double ceiling = System.Math.Ceiling(num1);
                    first = ceiling - (num1 - ceiling);
                }
                else
                {
                    first = num1;
                }
                // Example: with date1 2.5 and date2 -1.25, the mapped values are 2.5 and -0.75, so
                // e receives 3.25.
                double second;
                if (num3 < 0)
                {
                    double ceiling2 = System.Math.Ceiling(num3);
                    second = ceiling2 - (num3 - ceiling2);
                }
                else
                {
                    second = num3;
                }
                *((double*)e) = first - second;
            }
        }
        return e;
    }

    internal unsafe static void DestroyReferenceCount(std._Ref_count_base* e)
    {
    }

    /// <summary>
    /// Returns null whatever type is asked for.
    /// </summary>
    internal unsafe static void* GetReferenceCountDeleter(std._Ref_count_base* e, type_info* A_0)
    {
        return null;
    }

    /// <summary>
    /// Maps bits of _Mode to a new flag set. Bit 1 clear gives 4, bit 2 clear adds 2, bit 8 adds 8
    /// and bit 4 adds 16. Examples: 0 gives 6, 1 gives 2, 3 gives 0, and 12 gives 4|2|8|16 = 30.
    /// </summary>
    internal static int TranslateOpenMode(int _Mode)
    {
        int num;
        int num1 = 0;
        // The start value depends only on bit 1: 4 when it is clear and 0 when it is set.
        if ((_Mode & 1) == 0)
        {
            num = 4;
        }
        else
        {
            num = num1;
        }
        num1 = num;
        // The 2 flag is set when bit 2 is absent from the input, not when it is present.
        if ((_Mode & 2) == 0)
        {
            num1 = num1 | 2;
        }
        if ((_Mode & 8) != 0)
        {
            num1 = num1 | 8;
        }
        // Input bit 4 maps to output bit 16, not to 4.
        if ((_Mode & 4) != 0)
        {
            num1 = num1 | 16;
        }
        return num1;
    }

    /// <summary>
    /// Applies to both dates the same negative-value mirroring as InitDateSpan and reports whether
    /// the first is smaller. Unlike InitDateSpan, it does no range check.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool DateLessThan(CComDATE* e, CComDATE* date)
    {
        double _CrtCeil;
        double _CrtCeil1;
        double num = *((double*)e);
        if (num < 0)
        {
            double _CrtCeil2 = System.Math.Ceiling(num);
            _CrtCeil1 = _CrtCeil2 - (num - _CrtCeil2);
        }
        else
        {
            _CrtCeil1 = num;
        }
        double num1 = *((double*)date);
        if (num1 < 0)
        {
            double _CrtCeil3 = System.Math.Ceiling(num1);
            num1 = _CrtCeil3 - (num1 - _CrtCeil3);
        }
        // Example: e = -1.25 maps to -0.75 and date = -0.5 maps to -0.5, so the result is true.
        if (_CrtCeil1 < num1)
        {
            _CrtCeil = 1;
        }
        else
        {
            _CrtCeil = 0;
        }
        return (byte)_CrtCeil != 0;
    }

    /// <summary>
    /// Two groups are equal exactly when boj returns the same value for both; nothing else in the
    /// groups is compared.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool MediaGroupEquals(OnAir.Model.MediaGroup* e, OnAir.Model.MediaGroup* lhs)
    {
        return boj(e) == boj(lhs);
    }

    /// <summary>
    /// Third copy of the bounded copy, with the same check order and the same return codes 0, 22
    /// and 34.
    /// </summary>
    internal unsafe static int CopyMemorySafeC(void* _Destination, ulong _DestinationSize, void* _Source, ulong _SourceSize)
    {
        if (_SourceSize == 0ul)
        {
            return 0;
        }
        if (_Destination == null)
        {
            *(_errno()) = 22;
            _invalid_parameter_noinfo();
            return 22;
        }
        if (_Source == null)
        {
            *(_errno()) = 22;
            _invalid_parameter_noinfo();
            return 22;
        }
        if (_DestinationSize < _SourceSize)
        {
            *(_errno()) = 34;
            _invalid_parameter_noinfo();
            return 34;
        }
        memmove(_Destination, _Source, _SourceSize);
        return 0;
    }

    /// <summary>
    /// Frees the pointer in the first 8 bytes through CoTaskMemFree when it is nonzero and zeroes
    /// the slot, so a repeated call does nothing.
    /// </summary>
    internal unsafe static void FreeShellString(ShellString* e)
    {
        ulong num = (ulong)(*(long*)e);
        if (num != (ulong)0)
        {
            CoTaskMemFree((void*)num);
            *(long*)e = 0;
        }
    }

    /// <summary>
    /// Passes one address to brv as both std.lv and std.ma.
    /// </summary>
    internal unsafe static void ReleaseMediaGroupNodes(std.kx* e)
    {
        brv((std.lv*)e, (std.ma*)e);
    }

    /// <summary>
    /// Passes one address to brt as both std.lx and std.lz.
    /// </summary>
    internal unsafe static void ReleaseMediaGroupList(std.ky* e)
    {
        brt((std.lx*)e, (std.lz*)e);
    }

    internal unsafe static void ReleaseVectorE(std.ld* e)
    {
        bql(e);
    }

    internal unsafe static void ReleaseVectorF(std.kz* e)
    {
        bqp(e);
    }

    internal unsafe static void ReleaseVectorG(std.kv* e)
    {
        bqq(e);
    }

    internal unsafe static void ReleaseVectorH(std.kr* e)
    {
        bqr(e);
    }

    /// <summary>
    /// Stores the node pointer in the first 8 bytes; _Plist is ignored.
    /// </summary>
    internal unsafe static std.le* InitMediaGroupListIterator(std.le* e, std.lw* _Pnode, std.lx* _Plist)
    {
        *(long*)e = (long)_Pnode;
        return e;
    }

    /// <summary>
    /// Stores the element pointer in the first 8 bytes; _Pvector is ignored.
    /// </summary>
    internal unsafe static std.li* InitStringIterator(std.li* e, std.am* _Parg, std._Container_base0* _Pvector)
    {
        *(long*)e = (long)_Parg;
        return e;
    }

    /// <summary>
    /// Stores the element pointer in the first 8 bytes; _Pvector is ignored.
    /// </summary>
    internal unsafe static std.lj* InitPointerIterator(std.lj* e, ATL.im* _Parg, std._Container_base0* _Pvector)
    {
        *(long*)e = (long)_Parg;
        return e;
    }

    internal unsafe static OnAir.Model.MediaGroup* AllocateMediaGroups(std.lg* e, ulong _Count)
    {
        if (_Count > 177372539170284150)
        {
            aso();
        }
        ulong byteCount = _Count * (ulong)104;
        void* manPtr;
        if (byteCount >= 4096)
        {
            manPtr = ayh(byteCount);
        }
        else if (byteCount == 0)
        {
            manPtr = null;
        }
        else
        {
            manPtr = @new(byteCount);
        }
        return (OnAir.Model.MediaGroup*)manPtr;
    }

    internal unsafe static ATL.im* AllocatePointers(std.ll* e, ulong _Count)
    {
        if (_Count > (ulong)2305843009213693951)
        {
            aso();
        }
        ulong byteCount = _Count * (ulong)8;
        void* manPtr;
        if (byteCount >= 4096)
        {
            manPtr = ayh(byteCount);
        }
        else if (byteCount == 0)
        {
            manPtr = null;
        }
        else
        {
            manPtr = @new(byteCount);
        }
        return (ATL.im*)manPtr;
    }

    /// <summary>
    /// Same 16-byte pair sizing as AllocatePairsA, with a different result type.
    /// </summary>
    internal unsafe static std.jt* AllocatePairsB(std.lm* e, ulong _Count)
    {
        if (_Count > (ulong)1152921504606846975)
        {
            aso();
        }
        ulong byteCount = _Count * (ulong)16;
        void* manPtr;
        if (byteCount >= 4096)
        {
            manPtr = ayh(byteCount);
        }
        else if (byteCount == 0)
        {
            manPtr = null;
        }
        else
        {
            manPtr = @new(byteCount);
        }
        return (std.jt*)manPtr;
    }

    /// <summary>
    /// Another 16-byte pair allocator, with the same limit and the same split at 4096 bytes.
    /// </summary>
    internal unsafe static std.ks* AllocatePairsC(std.ln* e, ulong _Count)
    {
        if (_Count > (ulong)1152921504606846975)
        {
            aso();
        }
        ulong byteCount = _Count * (ulong)16;
        void* manPtr;
        if (byteCount >= 4096)
        {
            manPtr = ayh(byteCount);
        }
        else if (byteCount == 0)
        {
            manPtr = null;
        }
        else
        {
            manPtr = @new(byteCount);
        }
        return (std.ks*)manPtr;
    }

    internal unsafe static std.lw* AllocateMediaGroupNodes(std.lz* e, ulong _Count)
    {
        if (_Count > (ulong)288230376151711743)
        {
            aso();
        }
        ulong byteCount = _Count * (ulong)64;
        void* manPtr;
        if (byteCount >= 4096)
        {
            manPtr = ayh(byteCount);
        }
        else if (byteCount == 0)
        {
            manPtr = null;
        }
        else
        {
            manPtr = @new(byteCount);
        }
        return (std.lw*)manPtr;
    }

    internal unsafe static std.lu* AllocateLargeNodes(std.ma* e, ulong _Count)
    {
        if (_Count > (ulong)72057594037927935)
        {
            aso();
        }
        ulong byteCount = _Count * (ulong)256;
        void* manPtr;
        if (byteCount >= 4096)
        {
            manPtr = ayh(byteCount);
        }
        else if (byteCount == 0)
        {
            manPtr = null;
        }
        else
        {
            manPtr = @new(byteCount);
        }
        return (std.lu*)manPtr;
    }

    /// <summary>
    /// Copies only the first 8 bytes of e into m and returns m. No other call is made, so this is a
    /// plain copy of the stored pointer value.
    /// </summary>
    internal unsafe static std.ko* CopyMediaPointer(std.gk* e, std.ko* m)
    {
        *(long*)m = *(long*)e;
        return m;
    }

    /// <summary>
    /// Reads a pointer from the first 8 bytes and passes it to bcl only when it is nonzero. The
    /// slot is not cleared.
    /// </summary>
    internal unsafe static void ReleaseMediaPointer(std.mi* e)
    {
        ulong num = (ulong)(*(long*)e);
        if (num != (ulong)0)
        {
            bcl((std.gk*)num);
        }
    }

    /// <summary>
    /// Views e as std.mp and forwards it to bug.
    /// </summary>
    internal unsafe static void ReleaseMediaGroupVector(std.mq* e)
    {
        bug((std.mp*)e);
    }

    /// <summary>
    /// Views e as std.mv and forwards it to bvk.
    /// </summary>
    internal unsafe static void ReleaseIntDeque(std.mw* e)
    {
        bvk((std.mv*)e);
    }

    internal unsafe static void delete(void* A_0, void* A_1, c.__clr_placement_new_t A_2)
    {
    }

    /// <summary>
    /// Returns the same address viewed as the MVVM.bm type.
    /// </summary>
    internal unsafe static MVVM.bm* AsNetworkInformationHandlerBase(NetworkInformationHandler* e)
    {
        return (MVVM.bm*)e;
    }

    /// <summary>
    /// Returns the handler held by the GCHandle in the first 8 bytes of e. A null target, for
    /// example straight after AllocNetworkInformationHandlerHandle, returns null.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static NetworkInformationHandlerManaged GetNetworkInformationHandler(nb* e)
    {
        System.IntPtr intPtr = new System.IntPtr(*(long*)e);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (NetworkInformationHandlerManaged)gCHandle.Target;
    }

    /// <summary>
    /// Replaces the target of the handle that already exists rather than allocating a new one. It
    /// therefore needs AllocNetworkInformationHandlerHandle first, because a zero slot throws
    /// InvalidOperationException.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static nb* SetNetworkInformationHandler(nb* e, NetworkInformationHandlerManaged t)
    {
        System.IntPtr intPtr = new System.IntPtr(*(long*)e);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Target = t;
        return e;
    }

    /// <summary>
    /// Frees the handler handle and zeroes the slot, ending the handle that Alloc created.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void FreeNetworkInformationHandlerHandle(nb* e)
    {
        System.IntPtr intPtr = new System.IntPtr(*(long*)e);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(long*)e = 0;
    }

    /// <summary>
    /// Allocates a GCHandle whose target is null and stores its value in the first 8 bytes. Each
    /// allocation must be matched by FreeNetworkInformationHandlerHandle, or the handle stays
    /// allocated.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal unsafe static nb* AllocNetworkInformationHandlerHandle(nb* e)
    {
        System.IntPtr intPtr = (System.IntPtr)GCHandle.Alloc((object)null);
        *(long*)e = (long)intPtr.ToPointer();
        return e;
    }

    /// <summary>
    /// Deletes the critical section viewed at the same address as the Win32 structure.
    /// </summary>
    internal unsafe static void DestroyCriticalSection(Standard.CriticalSection* e)
    {
        DeleteCriticalSection((_RTL_CRITICAL_SECTION*)e);
    }

    /// <summary>
    /// Ignores e and calls NativeShutdown.
    /// </summary>
    internal unsafe static void ReleaseNativeSession(Standard.nf* e)
    {
        NativeShutdown();
    }

    /// <summary>
    /// Views e as std.np and runs it through ReleaseContainerProxy.
    /// </summary>
    internal unsafe static void ReleaseStreamInit(std.nh* e)
    {
        ReleaseContainerProxy((std.np*)e);
    }

    /// <summary>
    /// Returns a fixed negative HRESULT and never writes either output parameter, so callers must
    /// not read them after this call.
    /// </summary>
    internal unsafe static int GetParametersNotImplemented(Standard.no* e, uint* A_0, uint* A_1)
    {
        return -2147467263;
    }

    /// <summary>
    /// Lets bxr work on e, then detaches the proxy pointer from the first 8 bytes and frees it as a
    /// 16-byte block.
    /// </summary>
    internal unsafe static void ReleaseContainerProxy(std.np* e)
    {
        bxr(e);
        // The pointer is read only after bxr, and the slot is zeroed before the block is freed, so
        // e never keeps the address of freed memory.
        std._Container_proxy* containerProxy = (std._Container_proxy*)(*(long*)e);
        *(long*)e = 0;
        delete(containerProxy, (ulong)16);
    }

    /// <summary>
    /// Registers bxz with _atexit_m.
    /// </summary>
    internal unsafe static void RegisterExitHandler()
    {
        _atexit_m((delegate*<void>)(&bxz));
    }

    /// <summary>
    /// Walks from the context to its global cache manager's item factory and asks that factory for
    /// a clone made without the global cache. A null presenterContext throws
    /// NullReferenceException.
    /// </summary>
    internal static Renmevik.Model.Presenter.IPresenterItemMatch CloneMatchWithoutGlobalCache(Renmevik.Model.Presenter.IPresenterContext presenterContext, Renmevik.Model.Presenter.IPresenterItemMatch theCloned)
    {
        return presenterContext.GlobalCacheManager.PresenterItemFactory.CloneMatch_NoGlobalCache(theCloned);
    }

    /// <summary>
    /// Returns the ProgressNotifier held by the GCHandle in the first 8 bytes of e.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static OnAir.ProgressNotifier GetProgressNotifier(ob* e)
    {
        System.IntPtr intPtr = new System.IntPtr(*(long*)e);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (OnAir.ProgressNotifier)gCHandle.Target;
    }

    /// <summary>
    /// Frees the ProgressNotifier handle and zeroes the slot.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void FreeProgressNotifierHandle(ob* e)
    {
        System.IntPtr intPtr = new System.IntPtr(*(long*)e);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(long*)e = 0;
    }

    /// <summary>
    /// Forwards to DeleteFileW and returns its Win32 result, where nonzero means the file was
    /// deleted.
    /// </summary>
    internal unsafe static int DeleteFile(char* lpFileName)
    {
        return DeleteFileW(lpFileName);
    }

    /// <summary>
    /// Starts COM on the calling thread and ignores the result. OnListenerStop must run on the same
    /// thread to balance it.
    /// </summary>
    internal unsafe static void OnListenerStart(OnAir.WorkerController.Listener* e)
    {
        CoInitialize(null);
    }

    /// <summary>
    /// Balances OnListenerStart with CoUninitialize; A_0 is not used.
    /// </summary>
    internal unsafe static void OnListenerStop(OnAir.WorkerController.Listener* e, int A_0)
    {
        CoUninitialize();
    }

    /// <summary>
    /// Returns the first 8 bytes of the controller as a raw pointer.
    /// </summary>
    internal unsafe static void* GetWorkerHandle(OnAir.WorkerController* e)
    {
        return (void*)(*(long*)e);
    }

    /// <summary>
    /// Forwards the byte vector to bze.
    /// </summary>
    internal unsafe static void ReleaseByteVector(std.oj* e)
    {
        bze(e);
    }

    /// <summary>
    /// Does nothing with the byte range.
    /// </summary>
    internal unsafe static void DestroyByteRange(std.oj* e, byte* _First, byte* _Last)
    {
    }

    /// <summary>
    /// Returns the vector's address viewed as its storage type.
    /// </summary>
    internal unsafe static std.ok* GetByteStorage(std.oj* e)
    {
        return (std.ok*)e;
    }

    /// <summary>
    /// Reads a vector pointer from the first 8 bytes and releases it through bze only when it is
    /// nonzero. The slot is left unchanged.
    /// </summary>
    internal unsafe static void ReleaseByteVectorPointer(std.op* e)
    {
        ulong num = (ulong)(*(long*)e);
        if (num != (ulong)0)
        {
            bze((std.oj*)num);
        }
    }

    /// <summary>
    /// Does nothing with the byte range.
    /// </summary>
    internal unsafe static void ReleaseByteRange(std.oj* e, byte* A_0, byte* A_1)
    {
    }

    /// <summary>
    /// Lets cah move the bytes from _First up to _Last into _Dest, with e viewed as byte storage,
    /// and returns what cah returns.
    /// </summary>
    internal unsafe static byte* MoveBytes(std.oj* e, byte* _First, byte* _Last, byte* _Dest)
    {
        return cah(_First, _Last, _Dest, (std.ok*)e);
    }

    /// <summary>
    /// Rebuilds a GCHandle from lockObjectHandle and returns that handle boxed as a ValueType, not
    /// the lock object itself. Returns null when no handle value is stored.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static System.ValueType GetLockObject()
    {
        if (lockObjectHandle != null)
        {
            System.IntPtr intPtr = new System.IntPtr(lockObjectHandle);
            System.ValueType valueType = (System.ValueType)GCHandle.FromIntPtr(intPtr);
            return valueType;
        }
        return null;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void SetLockObject(object value)
    {
        // The old handle value is dropped before cam receives the new object, so GetLockObject
        // returns null unless the field is set again.
        lockObjectHandle = null;
        cam(value);
    }

    /// <summary>
    /// Tests the object that can returns, not lockObjectHandle, so the two may disagree.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsLockInitialized()
    {
        int num;
        if (can() == null)
        {
            num = 0;
        }
        else
        {
            num = 1;
        }
        return (byte)num != 0;
    }

    /// <summary>
    /// Creates a lock object on the first reference, or after a full release, and restarts the
    /// count. Example: the first call makes a new object and leaves the count at 1, while later
    /// calls only increment.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void AddLockReference()
    {
        if (!IsLockInitialized())
        {
            SetLockObject(new object());
            lockReferenceCount = 0;
        }
        lockReferenceCount = lockReferenceCount + 1;
    }

    /// <summary>
    /// Decrements without a floor. Reaching exactly 0 calls cao, and an unbalanced extra call moves
    /// the count below zero without calling cao again.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void RemoveLockReference()
    {
        lockReferenceCount = lockReferenceCount + -1;
        if (lockReferenceCount == 0)
        {
            cao();
        }
    }

    /// <summary>
    /// Enters the monitor of the object returned by can. Monitor.Enter throws ArgumentNullException
    /// if that object is null, so code that can run before initialization uses TryEnterLock.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void EnterLock()
    {
        Monitor.Enter(can());
    }

    /// <summary>
    /// Monitor.Exit throws SynchronizationLockException unless the calling thread holds the
    /// monitor, so this must pair with an EnterLock on the same thread.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void ExitLock()
    {
        Monitor.Exit(can());
    }

    /// <summary>
    /// Enters the lock only when a lock object exists and reports whether it did. A false result
    /// means no monitor is held and TryExitLock must not be relied on to release anything.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryEnterLock()
    {
        bool flag = false;
        if (IsLockInitialized())
        {
            EnterLock();
            flag = true;
        }
        return flag;
    }

    /// <summary>
    /// Exits only when a lock object exists. A true result means ExitLock ran on the calling
    /// thread.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryExitLock()
    {
        bool flag = false;
        if (IsLockInitialized())
        {
            ExitLock();
            flag = true;
        }
        return flag;
    }

    /// <summary>
    /// Adds one reference, creating the lock object when needed, and reports whether can now
    /// returns an object. Each call counts toward the total that UninitializeLock must bring back
    /// to 0.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool InitializeLock()
    {
        AddLockReference();
        return IsLockInitialized();
    }

    /// <summary>
    /// Drops one reference; the last one calls cao.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void UninitializeLock()
    {
        RemoveLockReference();
    }

    /// <summary>
    /// Sets up the exit list kept in aqw, ara and aqx once the lock is available. Returns 1 when
    /// the list was created and 0 when InitializeLock fails, in which case the fields are left
    /// untouched.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static int _initatexit_m()
    {
        bool flag = true;
        int num = 0;
        if (InitializeLock() == flag)
        {
            // 256 bytes hold 32 function pointers of 8 bytes each, which matches the capacity
            // stored in aqx.
            System.IntPtr intPtr = Marshal.AllocHGlobal(256);
            // The begin pointer is stored encoded, so any reader must call DecodePointer before
            // walking the list.
            aqw = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
            // The end pointer starts equal to the begin pointer, which marks the list as empty.
            ara = aqw;
            aqx = (ulong)32;
            num = 1;
        }
        return num;
    }

    /// <summary>
    /// Builds the app-domain exit list in the same way: 256 bytes, 32 entries, encoded begin equal
    /// to end. It returns 1 even when InitializeLock fails and the fields stay unset.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static int _initatexit_app_domain()
    {
        bool flag = true;
        if (InitializeLock() == flag)
        {
            System.IntPtr intPtr = Marshal.AllocHGlobal(256);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = (ulong)32;
        }
        return 1;
    }

    /// <summary>
    /// Throws a ModuleLoadExceptionHandlerException that carries both the first failure and the one
    /// raised while cleaning up after it. Cleanup uses it when its own undo step fails.
    /// </summary>
    internal static void ThrowNestedModuleLoadException(System.Exception innerException, System.Exception nestedException)
    {
        throw new b.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    /// <summary>
    /// Throws a ModuleLoadException with errorMessage and no inner exception.
    /// </summary>
    internal static void ThrowModuleLoadException(string errorMessage)
    {
        throw new b.ModuleLoadException(errorMessage);
    }

    /// <summary>
    /// Throws a ModuleLoadException that keeps innerException as its cause. Initialize reports load
    /// failures this way.
    /// </summary>
    internal static void ThrowModuleLoadException(string errorMessage, System.Exception innerException)
    {
        throw new b.ModuleLoadException(errorMessage, innerException);
    }

    /// <summary>
    /// Adds handler to b.ModuleUninitializer; InitializeUninitializer registers DomainUnload
    /// through this.
    /// </summary>
    internal static void RegisterModuleUninitializer(System.EventHandler handler)
    {
        b.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    /// <summary>
    /// Returns false while __scrt_native_dllmain_reason is 0 or 1, and true for every other value.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code()
    {
        uint num = __scrt_native_dllmain_reason;
        switch (num)
        {
            case 0:
            case 1:
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Keeps a boxed int alive and returns 0. The cookie is not read.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static int KeepDefaultDomainAlive(void* cookie)
    {
        System.GC.KeepAlive((object)int.MaxValue);
        return 0;
    }

    /// <summary>
    /// Returns true in two cases: cbg holds and arj is false, or cbh holds, arp is false and native
    /// startup is still not initialized. Example: with cbg true and arj false, the second case is
    /// not needed.
    /// </summary>
    [SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ShouldInitializeNative()
    {
        bool flag;
        if ((cbg() && !arj) || (cbh() && !arp && __scrt_current_native_startup_state == __scrt_native_startup_state.__scrt_native_startup_not_initialized))
        {
            flag = true;
        }
        else
        {
            flag = false;
        }
        return flag;
    }

    /// <summary>
    /// Reports the value of arh.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool GetInitializedFlag()
    {
        return arh;
    }

    /// <summary>
    /// Sets the gate back to 0, after which DomainUnload skips all work.
    /// </summary>
    internal static void ResetDefaultDomainEntered()
    {
        defaultDomainEntered = 0;
    }

    /// <summary>
    /// Sets the flag back to 0, which lets the next DomainUnload that passes the other gate run its
    /// teardown again.
    /// </summary>
    internal static void ResetDomainUnloadStarted()
    {
        domainUnloadStarted = 0;
    }

    /// <summary>
    /// Clears moduleInitialized.
    /// </summary>
    internal static void ResetModuleInitialized()
    {
        moduleInitialized = false;
    }

    /// <summary>
    /// Returns perProcessProgress to NotStarted.
    /// </summary>
    internal static void ResetPerProcessProgress()
    {
        perProcessProgress = b.Progress.NotStarted;
    }

    /// <summary>
    /// Returns vtablesProgress to NotStarted.
    /// </summary>
    internal static void ResetVtablesProgress()
    {
        vtablesProgress = b.Progress.NotStarted;
    }

    /// <summary>
    /// Returns perAppDomainProgress to NotStarted.
    /// </summary>
    internal static void ResetPerAppDomainProgress()
    {
        perAppDomainProgress = b.Progress.NotStarted;
    }

    /// <summary>
    /// Returns nativeProgress to NotStarted.
    /// </summary>
    internal static void ResetNativeProgress()
    {
        nativeProgress = b.Progress.NotStarted;
    }

    /// <summary>
    /// Records its failure message before calling cbk, so a failure inside cbk is reported by
    /// Initialize with this text.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static void InitializeDefaultAppDomain(b.LanguageSupport* e)
    {
        SetHandleString((ot*)e, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        cbk();
    }

    /// <summary>
    /// Records its failure message first, then subscribes DomainUnload through
    /// RegisterModuleUninitializer.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void InitializeUninitializer(b.LanguageSupport* e)
    {
        SetHandleString((ot*)e, "The C++ module failed to load during registration for the unload events.\n");
        RegisterModuleUninitializer(new System.EventHandler(DomainUnload));
    }

    /// <summary>
    /// Runs _app_exit_callback; DomainUnload and Cleanup both call it after decrementing ark.
    /// </summary>
    [SecurityCritical]
    internal static void RunAppExitCallback()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// Runs _exit_callback and clears arj. Only when arm is set does it also run _cexit, reset
    /// native startup to not initialized and clear arm. It then clears arp and returns 0.
    /// </summary>
    [SecurityCritical]
    internal unsafe static int NativeExitCallback(void* cookie)
    {
        _exit_callback();
        arj = false;
        if (arm)
        {
            _cexit();
            __scrt_current_native_startup_state = __scrt_native_startup_state.__scrt_native_startup_not_initialized;
            arm = false;
        }
        arp = false;
        return 0;
    }

    /// <summary>
    /// Runs the teardown at most once per setting of domainUnloadStarted, and only once
    /// defaultDomainEntered is nonzero. The decrement of ark decides whether ccb also runs.
    /// </summary>
    [PrePrepareMethod]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    internal static void DomainUnload(object A_0, System.EventArgs A_1)
    {
        // Example: the first call swaps 0 for 1 and proceeds, while a second call gets 1 back from
        // the exchange and does nothing.
        if (defaultDomainEntered != 0 && Interlocked.Exchange(ref domainUnloadStarted, 1) == 0)
        {
            // The decrement comes before the exit callback, and only the caller that brings ark to
            // exactly 0 runs ccb, which happens after the callback.
            bool flag = Interlocked.Decrement(ref ark) == 0;
            RunAppExitCallback();
            if (flag)
            {
                ccb();
            }
        }
    }

    /// <summary>
    /// Undoes the increment of ark made by Initialize. It runs the exit callback, then runs ccb
    /// when ark reaches 0. Any failure is rethrown as a nested module-load exception that keeps
    /// innerException.
    /// </summary>
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    internal unsafe static void Cleanup(b.LanguageSupport* e, System.Exception innerException)
    {
        try
        {
            bool flag = Interlocked.Decrement(ref ark) == 0;
            RunAppExitCallback();
            if (flag)
            {
                ccb();
            }
        }
        catch (System.Exception exception)
        {
            // A failure here is combined with the original load failure so that neither is lost.
            ThrowNestedModuleLoadException(innerException, exception);
        }
        catch
        {
            ThrowNestedModuleLoadException(innerException, null);
        }
    }

    /// <summary>
    /// Allocates the string handle in the first 8 bytes of e. Initialize and the staged setup
    /// methods write their messages into it, so this must run before them.
    /// </summary>
    [SecurityCritical]
    internal unsafe static b.LanguageSupport* ConstructLanguageSupport(b.LanguageSupport* e)
    {
        AllocStringHandle((ot*)e);
        return e;
    }

    /// <summary>
    /// Frees the message handle and zeroes the slot; the message can no longer be read afterwards.
    /// </summary>
    [SecurityCritical]
    internal unsafe static void DestroyLanguageSupport(b.LanguageSupport* e)
    {
        FreeStringHandle((ot*)e);
    }

    /// <summary>
    /// Sets a general failure message, increments ark and runs cby. On any failure it calls
    /// Cleanup, but only if the increment happened. It then throws a ModuleLoadException carrying
    /// the message currently stored in the handle.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal unsafe static void Initialize(b.LanguageSupport* e)
    {
        bool flag = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            // This text is reported unless a later stage such as InitializeDefaultAppDomain
            // replaces it before the failure.
            SetHandleString((ot*)e, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            // The empty try with the work in finally keeps the increment of ark and the setting of
            // flag together, because a thread abort does not interrupt a finally block that is
            // already running.
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref ark);
                flag = true;
            }
            // Failures raised here are reported with whatever message the last stage stored in the
            // handle.
            cby(e);
        }
        catch (System.Exception exception)
        {
            // flag is false only when the failure came before the increment of ark, in which case
            // there is nothing for Cleanup to undo.
            if (flag)
            {
                Cleanup(e, exception);
            }
            // The message is read from the handle after Cleanup, so it names the last stage that
            // started.
            ThrowModuleLoadException(GetHandleString((ot*)e), exception);
        }
        catch
        {
            if (flag)
            {
                Cleanup(e, null);
            }
            ThrowModuleLoadException(GetHandleString((ot*)e), null);
        }
    }

    /// <summary>
    /// Returns the string held by the GCHandle in the first 8 bytes of e. A zero slot, after
    /// FreeStringHandle, throws InvalidOperationException.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static string GetHandleString(ot* e)
    {
        System.IntPtr intPtr = new System.IntPtr(*(long*)e);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (string)gCHandle.Target;
    }

    /// <summary>
    /// Replaces the target of the existing handle in place, which lets each load stage overwrite
    /// the previous failure message without allocating a new handle.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static ot* SetHandleString(ot* e, string t)
    {
        System.IntPtr intPtr = new System.IntPtr(*(long*)e);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Target = t;
        return e;
    }

    /// <summary>
    /// Frees the message handle and zeroes the slot.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void FreeStringHandle(ot* e)
    {
        System.IntPtr intPtr = new System.IntPtr(*(long*)e);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(long*)e = 0;
    }

    /// <summary>
    /// Allocates a GCHandle whose target is null and stores its value in the first 8 bytes, so
    /// GetHandleString returns null until a message is set.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal unsafe static ot* AllocStringHandle(ot* e)
    {
        System.IntPtr intPtr = (System.IntPtr)GCHandle.Alloc((object)null);
        *(long*)e = (long)intPtr.ToPointer();
        return e;
    }

    /// <summary>
    /// Registers ccm with _atexit_m.
    /// </summary>
    internal unsafe static void RegisterSecondExitHandler()
    {
        _atexit_m((delegate*<void>)(&ccm));
    }

    /// <summary>
    /// Returns the handle of the module that defines b.ThisModule, which is the module
    /// ResolveFunctionPointer resolves tokens against.
    /// </summary>
    [DebuggerStepThrough]
    internal static System.ModuleHandle GetThisModuleHandle()
    {
        return typeof(b.ThisModule).Module.ModuleHandle;
    }

    /// <summary>
    /// Treats the incoming pointer value as a method token, resolves it within this module and
    /// returns that method's native entry point as a callable pointer.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
    {
        System.ModuleHandle moduleHandle = GetThisModuleHandle();
        // Only the low 32 bits of the pointer value are used as the token.
        System.RuntimeMethodHandle runtimeMethodHandle = moduleHandle.ResolveMethodHandle((int)(nint)methodToken);
        System.IntPtr intPtr = runtimeMethodHandle.GetFunctionPointer();
        return (delegate*<void*>)intPtr.ToPointer();
    }
}
