using System;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
	internal static void ReleaseCriticalSection(Standard.CriticalSection* _this)
	{
		// The struct is passed straight through as the critical-section record, so its layout must
		// begin with that record.
		DeleteCriticalSection((_RTL_CRITICAL_SECTION*)_this);
	}

	internal static void FreeShellString(ShellString* _this)
	{
		// The first 8 bytes hold the task-memory pointer; zero means nothing was allocated.
		ulong newPtr = (ulong)(*(long*)_this);
		if (newPtr != 0)
		{
			// The slot is zeroed after freeing, so a second call on the same struct does nothing
			// instead of freeing the memory twice.
			CoTaskMemFree(newPtr);
			*(long*)_this = 0;
		}
	}

	internal static void CloseDfHandle(Standard.DfHandle* _this)
	{
		// The argument is ignored; the call depends only on process state, not on this struct.
		ResetFiberState();
	}

	internal static void DestroyFgContainer(NativeLayouts.NativeBlock40Part73* _this)
	{
		ReleaseFgContainer((NativeLayouts.FgContainer*)_this);
	}

	internal static void DestroyDvPair(NativeLayouts.NativeBlock16Part01* _this)
	{
		// The same address is passed as both parameters, so the struct must serve as the range and
		// as its allocator at once.
		ReleaseFpRange((NativeLayouts.FpRange*)_this, (NativeLayouts.FoAllocator*)_this);
	}

	internal static void ReleaseEkHandle(NativeLayouts.NativeBlock24B* _this)
	{
		ReleaseEkStorage(_this);
	}

	internal static void ReleaseEfHandle(NativeLayouts.NativeBlock24A* _this)
	{
		ReleaseEfStorage(_this);
	}

	internal static int OpenZipFromMemory(ZipHandle* _this, char* dstzn, void* src, uint len)
	{
		// The slot holds the archive handle that OpenZipWithPassword stored; zero means no archive
		// is open.
		ulong zip = (ulong)(*(long*)_this);
		// With no archive, a fixed negative HRESULT comes back without calling ZipAdd; otherwise
		// len bytes from src are added as entry dstzn and ZipAdd's result is returned.
		return (zip == 0) ? (-2147418113) : (ZipAdd((ZipLib.HZIP__*)zip, dstzn, src, len));
	}

	internal static int OpenZipFromFile(ZipHandle* _this, char* dstzn, char* fn)
	{
		ulong zip = (ulong)(*(long*)_this);
		// Same pattern as the in-memory variant, but the entry's bytes come from the file named by
		// fn.
		return (zip == 0) ? (-2147418113) : (ZipAdd((ZipLib.HZIP__*)zip, dstzn, fn));
	}

	internal static int OpenZipWithPassword(ZipHandle* _this, char* fn, sbyte* password)
	{
		// An archive already held is closed first so its handle is not overwritten and lost.
		if ((*(long*)_this) != 0)
		{
			CloseZipHandle(_this);
		}
		*(long*)_this = 0;
		// The open call writes the new handle straight into the slot, which was just set to zero.
		int result = OpenZipFileW(fn, password, (ZipLib.HZIP__**)_this);
		if (result < 0)
		{
			// Negative results are returned unchanged and the slot is left as the open call left
			// it.
			return result;
		}
		else if ((*(long*)_this) == 0)
		{
			// A non-negative result with no handle written is still reported as failure, using a
			// fixed negative code, so callers can rely on a non-zero slot whenever 0 is returned.
			return (-2147467259);
		}
		else
		{
			return 0;
		}
	}

	internal static void CloseZipIfOpen(ZipHandle* _this)
	{
		// Guards the close so an empty slot skips the call; any failure HRESULT from
		// CloseZipHandle is dropped here.
		if ((*(long*)_this) != 0)
		{
			CloseZipHandle(_this);
		}
	}

	internal static void ReleaseDwHandle(NativeLayouts.NativeBlock24Part124* _this)
	{
		ReleaseDwStorage(_this);
	}

	internal static void ReleaseDtBuffer(NativeLayouts.NativeBlock24Part131* _this)
	{
		ReleaseDtStorage(_this);
	}

	internal static int ReturnNotImplemented(Standard.FfHandle* _this, uint* value1, uint* value2)
	{
		// The arguments are ignored and the output pointers are left unwritten; callers always
		// receive the same failure HRESULT.
		return unchecked((int)0x80004001);
	}

	internal static void ReleaseFgContainer(NativeLayouts.FgContainer* _this)
	{
		// The contents are destroyed first, while the first field still points at the 16-byte
		// block; that block is freed only afterwards.
		DestroyFgContents(_this);
		// The pointer is zeroed before the delete, so the struct never keeps an address that has
		// already been freed.
		void* proxy = (void*)(*(long*)_this);
		*(long*)_this = 0;
		delete(proxy, 16);
	}

	internal static void FreeAtlArray(ATL.CoStringData* _this)
	{
		// The stored pointer sits 24 bytes past the start of the string-data header, so the header
		// address is recovered by subtracting 24 before it is released.
		ReleaseAtlStringData((*(long*)_this) - 24);
	}

	internal static void NoOpAtReset(NativeLayouts.Layout32Block40* _this)
	{
	}

	internal static void ReleaseFiBuffer(NativeLayouts.FiBuffer* _this)
	{
		// The first field points at a separately allocated block; zero means none was attached.
		// The field is not cleared after release.
		ulong buffer = (ulong)(*(long*)_this);
		if (buffer != 0)
		{
			ReleaseDtStorage((NativeLayouts.NativeBlock24Part131*)buffer);
		}
	}

	internal static void ReleaseFjBuffer(NativeLayouts.FjBuffer* _this)
	{
		ulong buffer = (ulong)(*(long*)_this);
		if (buffer != 0)
		{
			ReleaseEkStorage((NativeLayouts.NativeBlock24B*)buffer);
		}
	}

	[System.Security.SecuritySafeCritical]
	internal static Renmevik.Publishing.BackgroundTransferService.Implementations.SimpleUploader GetSimpleUploaderFromHandle(NativeHandle8AC* _this)
	{
		// The slot stores a GCHandle as a 64-bit integer, so it is rebuilt from that value and its
		// Target is cast to the expected type; the slot must hold a live handle.
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		return (Renmevik.Publishing.BackgroundTransferService.Implementations.SimpleUploader)handle.Target;
	}

	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static void FreeSimpleUploaderHandle(NativeHandle8AC* _this)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		// Freeing the handle lets the referenced object be collected; zeroing the slot marks the
		// wrapper as empty.
		handle.Free();
		*(long*)_this = 0;
	}

	internal static NativeLayouts.FmPointer* SetFmPointer(NativeLayouts.FmPointer* _this, NativeLayouts.NativeBlock40Part64* _Parg, NativeLayouts._Container_base0* _Pvector)
	{
		*(long*)_this = (long)_Parg;
		return _this;
	}

	internal static int CloseZipHandle(ZipHandle* _this)
	{
		// A zero slot means nothing to close and returns 0 at once.
		ulong zip = (ulong)(*(long*)_this);
		if (zip != 0)
		{
			// The open state decides which of the two archive calls ends the handle; either way, a
			// negative result returns early.
			if (IsZipArchiveOpen((ZipLib.HZIP__*)zip))
			{
				int result = OpenZipArchive((ZipLib.HZIP__*)(*(long*)_this));
				if (result < 0)
				{
					// On failure the slot keeps its handle, so the caller still owns it and may
					// retry.
					return result;
				}
			}
			else
			{
				int result = CloseZipArchive((ZipLib.HZIP__*)(*(long*)_this));
				if (result < 0)
				{
					return result;
				}
			}
			*(long*)_this = 0;
		}
		return 0;
	}

	internal static void FreeLibraryHandle(NativeHandle8A* _this)
	{
		// The module handle is released once and the slot zeroed, so repeated calls are harmless.
		ulong module = (ulong)(*(long*)_this);
		if (module != 0)
		{
			FreeLibrary(module);
			*(long*)_this = 0;
		}
	}

	[System.Security.SecuritySafeCritical]
	internal static Renmevik.Model.WebSession.WebServiceClientRenmevikSoftwareAdapter GetAdapterFromHandle(NativeHandle8AB* _this)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		return (Renmevik.Model.WebSession.WebServiceClientRenmevikSoftwareAdapter)handle.Target;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static void FreeAdapterHandle(NativeHandle8AB* _this)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		handle.Free();
		*(long*)_this = 0;
	}

	[System.Security.SecuritySafeCritical]
	internal static Renmevik.DCPSecurity.Base.DFSWProductInfo GetProductInfoFromHandle(NativeHandle8H* _this)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		return (Renmevik.DCPSecurity.Base.DFSWProductInfo)handle.Target;
	}

	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static void FreeProductInfoHandle(NativeHandle8H* _this)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		handle.Free();
		*(long*)_this = 0;
	}

	internal static void NoOpBxtyReset(NativeLayouts.StringValue._Bxty* _this)
	{
	}

	internal static char* AllocateCharBuffer(NativeLayouts.CharAllocator* _this, ulong _Count)
	{
		// The cap keeps _Count * 2 within ulong; for example 9223372036854775807 * 2 =
		// 18446744073709551614 still fits.
		if (_Count > 9223372036854775807ul)
		{
			ThrowBadArrayLength();
		}
		ulong byteCount = _Count * 2;
		void* memory;
		// Requests of 4096 bytes or more take the AllocateAligned path, smaller non-zero requests
		// use plain @new, and a count of zero gives null without allocating.
		if (byteCount >= 4096)
		{
			memory = AllocateAligned(byteCount);
		}
		else if (byteCount != 0)
		{
			memory = @new(byteCount);
		}
		else
		{
			memory = null;
		}
		return (char*)memory;
	}

	internal static void FreeAtlFhBuffer(ATL.FhStringData* _this)
	{
		ReleaseAtlStringData((*(long*)_this) - 24);
	}

	internal static void AssignSimpleUploader(msclr.SimpleUploaderPtr* _this, Renmevik.Publishing.BackgroundTransferService.Implementations.SimpleUploader _new_ptr)
	{
		// Assigning the object already held does nothing, so it is not disposed while still in
		// use.
		if ((object)GetSimpleUploaderFromHandle((NativeHandle8AC*)_this) != (object)_new_ptr)
		{
			if ((object)GetSimpleUploaderFromHandle((NativeHandle8AC*)_this) != null)
			{
				// The current object is disposed only if it implements IDisposable; afterwards the
				// same GCHandle is retargeted rather than a new one allocated, and a null _new_ptr
				// leaves it empty.
				IDisposable disposable = (object)GetSimpleUploaderFromHandle((NativeHandle8AC*)_this) as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			SetSimpleUploaderTarget((NativeHandle8AC*)_this, _new_ptr);
		}
	}

	internal static NativeLayouts.NativeBlock64Part65* AllocateEpArray(NativeLayouts.EpAllocator* _this, ulong _Count)
	{
		// 288230376151711743 is 2^58 - 1, so 64 bytes per element gives at most 2^64 - 64 bytes
		// and the multiply cannot wrap.
		if (_Count > 288230376151711743ul)
		{
			ThrowBadArrayLength();
		}
		ulong byteCount = _Count * 64;
		void* memory;
		if (byteCount >= 4096)
		{
			memory = AllocateAligned(byteCount);
		}
		else if (byteCount != 0)
		{
			memory = @new(byteCount);
		}
		else
		{
			memory = null;
		}
		return (NativeLayouts.NativeBlock64Part65*)memory;
	}

	internal static NativeLayouts.NativeString* AllocateArArray(NativeLayouts.NativeStringAllocator* _this, ulong _Count)
	{
		// 576460752303423487 is 2^59 - 1; at 32 bytes per element the largest request is 2^64 - 32
		// bytes.
		if (_Count > 576460752303423487ul)
		{
			ThrowBadArrayLength();
		}
		ulong byteCount = _Count * 32;
		void* memory;
		if (byteCount >= 4096)
		{
			memory = AllocateAligned(byteCount);
		}
		else if (byteCount != 0)
		{
			memory = @new(byteCount);
		}
		else
		{
			memory = null;
		}
		return (NativeLayouts.NativeString*)memory;
	}

	internal static void AssignWebAdapter(msclr.AdapterPtr* _this, Renmevik.Model.WebSession.WebServiceClientRenmevikSoftwareAdapter _new_ptr)
	{
		// Same dispose-then-retarget rule as AssignSimpleUploader: nothing happens when the new
		// object is the current one.
		if ((object)GetAdapterFromHandle((NativeHandle8AB*)_this) != (object)_new_ptr)
		{
			if ((object)GetAdapterFromHandle((NativeHandle8AB*)_this) != null)
			{
				IDisposable disposable = (object)GetAdapterFromHandle((NativeHandle8AB*)_this) as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			SetAdapterTarget((NativeHandle8AB*)_this, _new_ptr);
		}
	}

	internal static ulong GetMaxArraySize(NativeLayouts.NativeString* _this)
	{
		// The result is a constant, whatever _this holds.
		return 9223372036854775806ul;
	}

	internal static NativeLayouts.NativeString* AssignArray(NativeLayouts.NativeString* _this, NativeLayouts.NativeString* _Right)
	{
		// Self-assignment is skipped, since tidying _this first would also destroy the contents
		// that were about to be taken.
		if (_this != _Right)
		{
			// The old contents are released before the contents of _Right are moved in, so nothing
			// stays allocated twice.
			TidyNativeString(_this);
			TakeNativeStringContents(_this, _Right);
		}
		return _this;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static NativeHandle8AC* SetSimpleUploaderTarget(NativeHandle8AC* _this, Renmevik.Publishing.BackgroundTransferService.Implementations.SimpleUploader value)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		// The handle is retargeted in place, so the slot value and any copies of it stay valid.
		handle.Target = value;
		return _this;
	}

	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static NativeHandle8AB* SetAdapterTarget(NativeHandle8AB* _this, Renmevik.Model.WebSession.WebServiceClientRenmevikSoftwareAdapter value)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		handle.Target = value;
		return _this;
	}

	internal static int CheckedAdd(int tLeft, int tRight)
	{
		int sum = 0;
		// The headroom test avoids computing an overflowing sum: with tLeft 10 and tRight 20 the
		// headroom is 2147483637, which is at least 20, so 30 is returned; with tLeft 2147483600
		// and tRight 100 the headroom is only 47, so ThrowHResult is called instead.
		if (int.MaxValue - tLeft >= tRight)
		{
			sum = tLeft + tRight;
		}
		else
		{
			ThrowHResult(-2147024362);
		}
		return sum;
	}

	internal static NativeLayouts.NativeBlock40Part64* AllocateEgArray(NativeLayouts.EgAllocator* _this, ulong _Count)
	{
		// 461168601842738790 * 40 = 18446744073709551600, the largest multiple of 40 that fits in
		// ulong.
		if (_Count > 461168601842738790ul)
		{
			ThrowBadArrayLength();
		}
		ulong byteCount = _Count * 40;
		void* memory;
		if (byteCount >= 4096)
		{
			memory = AllocateAligned(byteCount);
		}
		else if (byteCount != 0)
		{
			memory = @new(byteCount);
		}
		else
		{
			memory = null;
		}
		return (NativeLayouts.NativeBlock40Part64*)memory;
	}

	internal static ATL.CoStringData* AllocateAtlCoArray(NativeLayouts.AtlCoAllocator* _this, ulong _Count)
	{
		// 2305843009213693951 is 2^61 - 1, so 8-byte elements top out at 2^64 - 8 bytes.
		if (_Count > 2305843009213693951ul)
		{
			ThrowBadArrayLength();
		}
		ulong byteCount = _Count * 8;
		void* memory;
		if (byteCount >= 4096)
		{
			memory = AllocateAligned(byteCount);
		}
		else if (byteCount != 0)
		{
			memory = @new(byteCount);
		}
		else
		{
			memory = null;
		}
		return (ATL.CoStringData*)memory;
	}

	internal static NativeLayouts.Block48_076* AllocateFoArray(NativeLayouts.FoAllocator* _this, ulong _Count)
	{
		// 384307168202282325 * 48 = 18446744073709551600, again the largest multiple of the
		// element size that fits in ulong.
		if (_Count > 384307168202282325ul)
		{
			ThrowBadArrayLength();
		}
		ulong byteCount = _Count * 48;
		void* memory;
		if (byteCount >= 4096)
		{
			memory = AllocateAligned(byteCount);
		}
		else if (byteCount != 0)
		{
			memory = @new(byteCount);
		}
		else
		{
			memory = null;
		}
		return (NativeLayouts.Block48_076*)memory;
	}

	internal static void ReleaseGgHandle(NativeLayouts.Block16_132* _this)
	{
		ReleaseGdHandle((NativeLayouts.Layout16Block16*)_this);
	}

	internal static int SafeMemoryMove(void* _Destination, ulong _DestinationSize, void* _Source, ulong _SourceSize)
	{
		// A zero-length move succeeds even when both pointers are null, because this check runs
		// before the null checks.
		if (_SourceSize == 0)
		{
			return 0;
		}
		// Each failure sets errno, reports through _invalid_parameter_noinfo and returns the same
		// code, so callers can test either errno or the return value.
		if (_Destination == null)
		{
			*_errno() = ErrnoInvalidArgument;
			_invalid_parameter_noinfo();
			return ErrnoInvalidArgument;
		}
		if (_Source == null)
		{
			*_errno() = ErrnoInvalidArgument;
			_invalid_parameter_noinfo();
			return ErrnoInvalidArgument;
		}
		// Source bytes that do not fit in the destination are refused rather than truncated;
		// nothing is copied.
		if (_DestinationSize < _SourceSize)
		{
			*_errno() = ErrnoRange;
			_invalid_parameter_noinfo();
			return ErrnoRange;
		}
		// memmove copies overlapping regions correctly, so the source and destination may share
		// memory.
		memmove(_Destination, _Source, _SourceSize);
		return 0;
	}

	internal static ATL.ATLSTRINGRESOURCEIMAGE* LoadAtlStringResource(HINSTANCE__* hInstance, uint id)
	{
		// String resources are grouped 16 to a block, numbered from 1, under resource type 6
		// (RT_STRING); for id 35, 35 >> 4 = 2 and 2 + 1 = 3, so block 3 holds ids 32 to 47.
		HRSRC__* resource = FindResourceW(hInstance, (ulong)(ushort)((id >> 4) + 1u), 6L);
		if (resource == null)
		{
			// A missing block gives null rather than an error, so callers must check for null.
			return null;
		}
		return LoadAtlStringResourceImage(hInstance, resource, id);
	}

	internal static void ThrowOutOfMemory()
	{
		ThrowHResult(HResultOutOfMemory);
	}

	internal static ATL.CAtlException* SetExceptionHResult(ATL.CAtlException* _this, int hr)
	{
		*(int*)_this = hr;
		return _this;
	}

	internal static int MapErrnoToHResult(int nError)
	{
		switch (nError)
		{
			// A value of 0 or 80 is returned unchanged, and 12 is passed to ThrowHResult as out of
			// memory.
			case 0:
			case 80:
				return nError;
			case 12:
				ThrowHResult(HResultOutOfMemory);
				return nError;
			case 22:
			case 34:
				break;
			default:
				ThrowHResult(-2147467259);
				break;
		}
		ThrowHResult(HResultInvalidArgument);
		ThrowHResult(HResultOutOfMemory);
		return nError;
	}

	internal static int GetLastHResult()
	{
		uint error = GetLastError();
		uint result;
		// A value of zero or one with the top bit set is passed through as is; any other code gets
		// HRESULT_FROM_WIN32 style wrapping, for example error 5 becomes (5 & 0xFFFF) | 0x80070000
		// = 0x80070005.
		if ((int)error <= 0)
		{
			result = error;
		}
		else
		{
			result = (error & 65535u) | 2147942400u;
		}
		return (int)result;
	}

	internal static void CloseAtlHandle(ATL.CHandle* _this)
	{
		// The handle is closed once and the slot zeroed, so the struct can be released again
		// safely.
		ulong nativeHandle = (ulong)(*(long*)_this);
		if (nativeHandle != 0)
		{
			CloseHandle(nativeHandle);
			*(long*)_this = 0;
		}
	}

	internal static int FindItemByMatch(DCPSessionManager* _this, Renmevik.Model.Presenter.IPresenterItemMatch match, IShellItem** ppItem)
	{
		// The session manager itself is not consulted, and the second argument is always null.
		return FindShellItem(match, null, ppItem);
	}

	internal static int CreateDCPSessionManager(Standard.IUIHandler* pUIHandler, char* szLoginHost, char* szAppName, char* szProductId, char* szProductVersion, _GUID* productCode, char* szProductEditionName, char** szCultures, int numberOfCultures, char* szCulture, [MarshalAs(UnmanagedType.U1)] bool wantHeimdall, char* szKeyPositionDefaultName, char* szLocalCollectionDefaultName, df_ChannelIO.ISourceCache* pSourceCache, IDCPSessionManagerNative** ppInstance)
	{
		// Every argument is forwarded unchanged, so the new instance and the returned HRESULT come
		// directly from CreateSessionManagerInstance.
		return CreateSessionManagerInstance(pUIHandler, szLoginHost, szAppName, szProductId, szProductVersion, productCode, szProductEditionName, szCultures, numberOfCultures, szCulture, wantHeimdall, szKeyPositionDefaultName, szLocalCollectionDefaultName, pSourceCache, ppInstance);
	}

	[System.Security.SecuritySafeCritical]
	internal static string GetStringFromHandle(StringHandle* _this)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		return (string)handle.Target;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static void FreeStringHandle(StringHandle* _this)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		handle.Free();
		*(long*)_this = 0;
	}

	internal static StringHandle* SetStringHandle(StringHandle* _this, string value)
	{
		// GCHandle.Alloc keeps the string reachable until the matching FreeStringHandle call;
		// overwriting the slot without freeing it first would leave the old handle allocated.
		IntPtr newPtr = (IntPtr)GCHandle.Alloc(value);
		*(long*)_this = newPtr.ToInt64();
		return _this;
	}

	[System.Security.SecuritySafeCritical]
	internal static string[] GetStringArrayFromHandle(StringArrayHandle* _this)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		return (string[])handle.Target;
	}

	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static void FreeStringArrayHandle(StringArrayHandle* _this)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		handle.Free();
		*(long*)_this = 0;
	}

	internal static StringArrayHandle* SetStringArrayHandle(StringArrayHandle* _this, string[] value)
	{
		// The array object itself is referenced, so later changes to its elements are visible
		// through the handle.
		IntPtr newPtr = (IntPtr)GCHandle.Alloc(value);
		*(long*)_this = newPtr.ToInt64();
		return _this;
	}

	internal static void ReleaseLwHandle(NativeLayouts.Layout64Block120* _this)
	{
		DestroyLwSet(_this);
	}

	internal static void ReleaseMaHandle(NativeLayouts.Layout64Block119* _this)
	{
		DestroyMaSet(_this);
	}

	[System.Security.SecuritySafeCritical]
	internal static Renmevik.ViewModel.Session.ISettingsManager GetSettingsManagerFromHandle(SettingsManagerHandle* _this)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		return (Renmevik.ViewModel.Session.ISettingsManager)handle.Target;
	}

	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static SettingsManagerHandle* SetSettingsManagerTarget(SettingsManagerHandle* _this, Renmevik.ViewModel.Session.ISettingsManager value)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		handle.Target = value;
		return _this;
	}

	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static void FreeSettingsManagerHandle(SettingsManagerHandle* _this)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		handle.Free();
		*(long*)_this = 0;
	}

	[System.Security.SecuritySafeCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static SettingsManagerHandle* AllocSettingsManagerHandle(SettingsManagerHandle* _this)
	{
		// The handle starts with a null target, so Get returns null until SetSettingsManagerTarget
		// supplies an object.
		IntPtr newPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)_this = newPtr.ToInt64();
		return _this;
	}

	internal static void AssignLoginViewModel(msclr.LoginViewModelPtr* _this, Renmevik.ViewModel.Session.ILoginViewModel _new_ptr)
	{
		if ((object)GetLoginViewModel((LoginViewModelHandle*)_this) != (object)_new_ptr)
		{
			if ((object)GetLoginViewModel((LoginViewModelHandle*)_this) != null)
			{
				// The current object is cast straight to IDisposable, so it must implement that
				// interface or the cast throws InvalidCastException.
				Renmevik.ViewModel.Session.ILoginViewModel current = GetLoginViewModel((LoginViewModelHandle*)_this);
				if ((object)current != null)
				{
					((IDisposable)current).Dispose();
				}
			}
			SetLoginViewModelTarget((LoginViewModelHandle*)_this, _new_ptr);
		}
	}

	internal static void AssignSystemUIHandler(msclr.SystemUIHandlerPtr* _this, SystemUIHandler _new_ptr)
	{
		if ((object)GetSystemUIHandler((SystemUIHandlerHandle*)_this) != (object)_new_ptr)
		{
			if ((object)GetSystemUIHandler((SystemUIHandlerHandle*)_this) != null)
			{
				// As in AssignLoginViewModel, the cast to IDisposable is unconditional, unlike the
				// as-cast used for the uploader and the adapter.
				SystemUIHandler current = GetSystemUIHandler((SystemUIHandlerHandle*)_this);
				if ((object)current != null)
				{
					((IDisposable)current).Dispose();
				}
			}
			SetSystemUIHandlerTarget((SystemUIHandlerHandle*)_this, _new_ptr);
		}
	}

	internal static void AssignVideoComponentFactory(msclr.VideoComponentFactoryPtr* _this, Renmevik.Component.MiriRia.DFSoftwareVideoComponentFactory _new_ptr)
	{
		if ((object)GetVideoComponentFactory((NativeHandle8E*)_this) != (object)_new_ptr)
		{
			if ((object)GetVideoComponentFactory((NativeHandle8E*)_this) != null)
			{
				// After disposal the existing handle is retargeted to the new factory, so its slot
				// value does not change.
				Renmevik.Component.MiriRia.DFSoftwareVideoComponentFactory current = GetVideoComponentFactory((NativeHandle8E*)_this);
				if ((object)current != null)
				{
					((IDisposable)current).Dispose();
				}
			}
			SetVideoComponentFactoryTarget((NativeHandle8E*)_this, _new_ptr);
		}
	}

	[System.Security.SecuritySafeCritical]
	internal static Renmevik.Common.Statistics.AppTrackingInfoBase ReadAppTrackingInfo(NativeHandle8D* _this)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		return (Renmevik.Common.Statistics.AppTrackingInfoBase)handle.Target;
	}

	[System.Security.SecuritySafeCritical]
	internal static Renmevik.Common.Statistics.AppTrackingInfoBase ReadAppTrackingInfoCopy(NativeHandle8D* _this)
	{
		// Reads the same handle target as ReadAppTrackingInfo; the object is returned by
		// reference, not copied.
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		return (Renmevik.Common.Statistics.AppTrackingInfoBase)handle.Target;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static NativeHandle8D* SetAppTrackingInfoTarget(NativeHandle8D* _this, Renmevik.Common.Statistics.AppTrackingInfoBase value)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		handle.Target = value;
		return _this;
	}

	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static void FreeAppTrackingInfoHandle(NativeHandle8D* _this)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		handle.Free();
		*(long*)_this = 0;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecuritySafeCritical]
	internal static NativeHandle8D* AllocAppTrackingInfoHandle(NativeHandle8D* _this)
	{
		// Must run before SetAppTrackingInfoTarget or either read helper, since they expect a live
		// handle in the slot.
		IntPtr newPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)_this = newPtr.ToInt64();
		return _this;
	}

	[System.Security.SecuritySafeCritical]
	internal static Renmevik.Library.Web.PermaLinkBuilder GetPermaLinkBuilder(NativeHandle8M* _this)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		return (Renmevik.Library.Web.PermaLinkBuilder)handle.Target;
	}

	[System.Security.SecuritySafeCritical]
	internal static Renmevik.Library.Web.PermaLinkBuilder ReadPermaLinkBuilder(NativeHandle8M* _this)
	{
		// Identical to GetPermaLinkBuilder: the same handle, and the same object returned.
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		return (Renmevik.Library.Web.PermaLinkBuilder)handle.Target;
	}

	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static NativeHandle8M* SetPermaLinkBuilderTarget(NativeHandle8M* _this, Renmevik.Library.Web.PermaLinkBuilder value)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		handle.Target = value;
		return _this;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static void FreePermaLinkBuilderHandle(NativeHandle8M* _this)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		handle.Free();
		*(long*)_this = 0;
	}

	[System.Security.SecuritySafeCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static NativeHandle8M* AllocPermaLinkBuilderHandle(NativeHandle8M* _this)
	{
		// An empty handle is created; the previous slot value is overwritten without being freed.
		IntPtr newPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)_this = newPtr.ToInt64();
		return _this;
	}

	[System.Security.SecuritySafeCritical]
	internal static Renmevik.Model.Session.ILibrarySession GetLibrarySession(NativeHandle8Y* _this)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		return (Renmevik.Model.Session.ILibrarySession)handle.Target;
	}

	[System.Security.SecuritySafeCritical]
	internal static Renmevik.Model.Session.ILibrarySession ReadLibrarySession(NativeHandle8Y* _this)
	{
		// Same lookup as GetLibrarySession; both require the slot to hold a live handle.
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		return (Renmevik.Model.Session.ILibrarySession)handle.Target;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static NativeHandle8Y* SetLibrarySessionTarget(NativeHandle8Y* _this, Renmevik.Model.Session.ILibrarySession value)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		handle.Target = value;
		return _this;
	}

	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static void FreeLibrarySessionHandle(NativeHandle8Y* _this)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		handle.Free();
		*(long*)_this = 0;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecuritySafeCritical]
	internal static NativeHandle8Y* AllocLibrarySessionHandle(NativeHandle8Y* _this)
	{
		// A fresh empty handle replaces whatever the slot held; FreeLibrarySessionHandle releases
		// it and zeroes the slot.
		IntPtr newPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)_this = newPtr.ToInt64();
		return _this;
	}

	[System.Security.SecuritySafeCritical]
	internal static Renmevik.Model.Presenter.IPresenterContext GetPresenterContext(NativeHandle8O* _this)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		return (Renmevik.Model.Presenter.IPresenterContext)handle.Target;
	}

	[System.Security.SecuritySafeCritical]
	internal static Renmevik.Model.Presenter.IPresenterContext ReadPresenterContext(NativeHandle8O* _this)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		return (Renmevik.Model.Presenter.IPresenterContext)handle.Target;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static NativeHandle8O* SetPresenterContextTarget(NativeHandle8O* _this, Renmevik.Model.Presenter.IPresenterContext value)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		handle.Target = value;
		return _this;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static void FreePresenterContextHandle(NativeHandle8O* _this)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		handle.Free();
		*(long*)_this = 0;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecuritySafeCritical]
	internal static NativeHandle8O* AllocPresenterContextHandle(NativeHandle8O* _this)
	{
		// A fresh empty handle is created for the presenter context; Set, Get and Read all go
		// through this one handle until it is freed.
		IntPtr newPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)_this = newPtr.ToInt64();
		return _this;
	}

	[System.Security.SecuritySafeCritical]
	internal static Renmevik.DCPSecurity.Base.ClientAppInfo GetClientAppInfo(NativeHandle8G* _this)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		return (Renmevik.DCPSecurity.Base.ClientAppInfo)handle.Target;
	}

	[System.Security.SecuritySafeCritical]
	internal static Renmevik.DCPSecurity.Base.ClientAppInfo ReadClientAppInfo(NativeHandle8G* _this)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		return (Renmevik.DCPSecurity.Base.ClientAppInfo)handle.Target;
	}

	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static NativeHandle8G* SetClientAppInfoTarget(NativeHandle8G* _this, Renmevik.DCPSecurity.Base.ClientAppInfo value)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		handle.Target = value;
		return _this;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static void FreeClientAppInfoHandle(NativeHandle8G* _this)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		handle.Free();
		*(long*)_this = 0;
	}

	[System.Security.SecuritySafeCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static NativeHandle8G* AllocClientAppInfoHandle(NativeHandle8G* _this)
	{
		// The client app info is referenced only through this handle, and FreeClientAppInfoHandle
		// must release it.
		IntPtr newPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)_this = newPtr.ToInt64();
		return _this;
	}

	internal static void ReleaseMnHandle(NativeLayouts.WideStringBlock* _this)
	{
		// The wide-string struct is passed as the other layout type, so both layouts must describe
		// the same memory.
		DestroyNativeWString((NativeLayouts.Layout64Block95*)_this);
	}

	[System.Security.SecuritySafeCritical]
	internal static Renmevik.ViewModel.Session.ILoginViewModel GetLoginViewModel(LoginViewModelHandle* _this)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		return (Renmevik.ViewModel.Session.ILoginViewModel)handle.Target;
	}

	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static LoginViewModelHandle* SetLoginViewModelTarget(LoginViewModelHandle* _this, Renmevik.ViewModel.Session.ILoginViewModel value)
	{
		// Retargeting keeps the slot value, which is what AssignLoginViewModel relies on after
		// disposing the old object.
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		handle.Target = value;
		return _this;
	}

	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static void FreeLoginViewModelHandle(LoginViewModelHandle* _this)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		handle.Free();
		*(long*)_this = 0;
	}

	[System.Security.SecuritySafeCritical]
	internal static SystemUIHandler GetSystemUIHandler(SystemUIHandlerHandle* _this)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		return (SystemUIHandler)handle.Target;
	}

	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static SystemUIHandlerHandle* SetSystemUIHandlerTarget(SystemUIHandlerHandle* _this, SystemUIHandler value)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		handle.Target = value;
		return _this;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static void FreeSystemUIHandlerHandle(SystemUIHandlerHandle* _this)
	{
		// After the handle is freed the slot is zeroed, and the Get and Set helpers cannot be used
		// until a new handle is stored.
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		handle.Free();
		*(long*)_this = 0;
	}

	[System.Security.SecuritySafeCritical]
	internal static Renmevik.Component.MiriRia.DFSoftwareVideoComponentFactory GetVideoComponentFactory(NativeHandle8E* _this)
	{
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		return (Renmevik.Component.MiriRia.DFSoftwareVideoComponentFactory)handle.Target;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static NativeHandle8E* SetVideoComponentFactoryTarget(NativeHandle8E* _this, Renmevik.Component.MiriRia.DFSoftwareVideoComponentFactory value)
	{
		// The factory is retargeted in place; this is the final step of
		// AssignVideoComponentFactory.
		IntPtr newPtr = new IntPtr(*(long*)_this);
		GCHandle handle = (GCHandle)newPtr;
		handle.Target = value;
		return _this;
	}
}
