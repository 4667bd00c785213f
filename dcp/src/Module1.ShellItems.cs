/*
 * Provides static entry points, called with raw pointers to native layouts, for the shell items,
 * property stores and shell item arrays of media, scenes, sections, segments, channels,
 * collections and tagging templates. Managed objects reach native code as GCHandle values stored
 * as a 64-bit number in the first 8 bytes of each NativeHandle8 layout. An Alloc method writes
 * that slot, either with its target or empty so that SetTarget can fill it later. FromHandle
 * methods read the slot back and cast the target, and HandleFree releases it and zeroes the slot,
 * so the order of calls is alloc, optional set, reads, then one free. Many store and item methods
 * return a fixed HRESULT without writing their out pointers, the attribute methods mask the
 * requested bits, and the remaining helpers release native blocks, GDI+ objects, image lists and
 * handles.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;

using Renmevik.Library;
using Renmevik.Library.Native;
using Renmevik.Model.Presenter;
using Renmevik.ViewModel.Media;
using Renmevik.ViewModel.Organizer;
using Renmevik.ViewModel.Presenter;
using NativeLayouts;

internal partial class Module1
{
	/// <summary>
	/// This is the standard COM E_INVALIDARG code. The unchecked cast stores the high-bit hex
	/// literal as a negative int, and the set sign bit is what marks an HRESULT as a failure. The
	/// media property getters and SectionGetInt32Value return it.
	/// </summary>
	private const int HResultInvalidArgument = unchecked((int)0x80070057);
	/// <summary>
	/// This is the standard COM E_NOTIMPL code. The store, item, array and binding methods in every
	/// region below return it without writing their outputs.
	/// </summary>
	private const int HResultNotImplemented = unchecked((int)0x80004001);

	#region Media shell item

	/// <summary>
	/// Returns HResultInvalidArgument for every key, without reading item or key and without
	/// writing *value. A caller must check the result before trusting the output; the ulong and
	/// FILETIME variants below behave the same way.
	/// </summary>
	internal static unsafe int MediaGetUintProperty(EvnoVel.PIMediaShellItem* item, _tagpropertykey* key, uint* value)
	{
		return HResultInvalidArgument;
	}

	internal static unsafe int MediaGetUlongProperty(EvnoVel.PIMediaShellItem* item, _tagpropertykey* key, ulong* value)
	{
		return HResultInvalidArgument;
	}

	/// <summary>
	/// The FILETIME output is never filled, so a caller sees whatever it placed there before the
	/// call.
	/// </summary>
	internal static unsafe int MediaGetFileTimeProperty(EvnoVel.PIMediaShellItem* item, _tagpropertykey* key, _FILETIME* value)
	{
		return HResultInvalidArgument;
	}

	/// <summary>
	/// Reads the 8-byte slot as the IntPtr form of a GCHandle and returns its target cast to
	/// IMedia. If the slot is zero, because it was never allocated or has already been freed,
	/// GCHandle.FromIntPtr throws. A target of another type throws InvalidCastException, and a null
	/// target comes back as null.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe IMedia MediaFromHandle(NativeHandle8J* handle)
	{
		// The slot holds the 64-bit value of GCHandle.ToIntPtr, so it is turned back into an
		// IntPtr before the GCHandle is rebuilt.
		GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		return (IMedia)gcHandle.Target;
	}

	/// <summary>
	/// Frees the GCHandle so the media object is no longer kept alive by it, then zeroes the slot.
	/// Call this once per allocation: after the slot is zeroed, a second free or any later
	/// MediaFromHandle call fails inside GCHandle.FromIntPtr.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void MediaHandleFree(NativeHandle8J* handle)
	{
		GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gcHandle.Free();
		*(long*)handle = 0L;
	}

	#endregion

	#region Media property store

	/// <summary>
	/// Every MediaStore getter, binder and flag method in this region returns HResultNotImplemented
	/// and writes nothing through value or result. Callers must treat those outputs as unset.
	/// </summary>
	internal static unsafe int StoreGetInt32Value(EvnoVel.MediaStore* store, _tagpropertykey* key, int* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int StoreGetGuidValue(EvnoVel.MediaStore* store, _tagpropertykey* key, _GUID* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int StoreGetVariantValue(EvnoVel.MediaStore* store, _tagpropertykey* key, tagPROPVARIANT* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int StoreSetBindContext(EvnoVel.MediaStore* store, IBindCtx* bindContext)
	{
		return HResultNotImplemented;
	}

	/// <summary>
	/// The interface pointer in *result is not set, so the caller holds no reference and must not
	/// release one.
	/// </summary>
	internal static unsafe int StoreBindToObject(EvnoVel.MediaStore* store, _tagpropertykey* key, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	/// <summary>
	/// keys is read as an array of keyCount property keys in the usual shell signature; none of
	/// them is examined here.
	/// </summary>
	internal static unsafe int StoreGetWithFlags(EvnoVel.MediaStore* store, _tagpropertykey* keys, uint keyCount, GETPROPERTYSTOREFLAGS flags, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int StoreBindWithStream(EvnoVel.MediaStore* store, GETPROPERTYSTOREFLAGS flags, IUnknown* source, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int StoreBindByFlags(EvnoVel.MediaStore* store, GETPROPERTYSTOREFLAGS flags, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	#endregion

	#region Scene

	/// <summary>
	/// Reports a fixed count of 2 for any scene store, without looking at store, and returns 0
	/// (S_OK). propertyCount must point to writable memory because it is written unconditionally.
	/// </summary>
	internal static unsafe int SceneStoreGetCount(EvnoVel.PIScenePropertyStore* store, uint* propertyCount)
	{
		*propertyCount = 2;
		return 0;
	}

	/// <summary>
	/// Uses the same slot layout and failure rules as MediaFromHandle, but casts the target to
	/// IPresenterItemScene.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe IPresenterItemScene SceneFromHandle(NativeHandle8S* handle)
	{
		GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		return (IPresenterItemScene)gcHandle.Target;
	}

	/// <summary>
	/// Has the same body as SceneFromHandle. Both methods only read the slot and leave the handle
	/// allocated, so either may be called any number of times before SceneHandleFree.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe IPresenterItemScene SceneFromHandleRead(NativeHandle8S* handle)
	{
		GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		return (IPresenterItemScene)gcHandle.Target;
	}

	/// <summary>
	/// Releases the scene GCHandle and zeroes its slot. After this call, SceneFromHandle and
	/// SceneFromHandleRead both throw for this slot.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void SceneHandleFree(NativeHandle8S* handle)
	{
		GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gcHandle.Free();
		*(long*)handle = 0L;
	}

	/// <summary>
	/// Returns HResultNotImplemented and leaves *shellItem unset, so the caller gets no IShellItem
	/// to release. SceneShellItemBindToHandler below does the same with *result.
	/// </summary>
	internal static unsafe int SceneShellItemGetShellItem(EvnoVel.PISceneShellItem* item, IShellItem** shellItem)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int SceneShellItemBindToHandler(EvnoVel.PISceneShellItem* item, IBindCtx* bindContext, _GUID* handlerId, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	#endregion

	#region Item store

	/// <summary>
	/// The item store getters and binders each return HResultNotImplemented, leaving value and
	/// result as the caller set them.
	/// </summary>
	internal static unsafe int ItemGetInt32Value(EvnoVel.ItemStore* store, _tagpropertykey* key, int* value)
	{
		return HResultNotImplemented;
	}

	/// <summary>
	/// Despite its name, this method behaves like the other getters: it returns
	/// HResultNotImplemented and does not touch *value.
	/// </summary>
	internal static unsafe int ItemGetInt32Count(EvnoVel.ItemStore* store, _tagpropertykey* key, int* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int ItemGetGuidValue(EvnoVel.ItemStore* store, _tagpropertykey* key, _GUID* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int ItemGetVariantValue(EvnoVel.ItemStore* store, _tagpropertykey* key, tagPROPVARIANT* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int ItemSetBindContext(EvnoVel.ItemStore* store, IBindCtx* bindContext)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int ItemBindToObject(EvnoVel.ItemStore* store, _tagpropertykey* key, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int ItemGetWithFlags(EvnoVel.ItemStore* store, _tagpropertykey* keys, uint keyCount, GETPROPERTYSTOREFLAGS flags, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int ItemBindWithStream(EvnoVel.ItemStore* store, GETPROPERTYSTOREFLAGS flags, IUnknown* source, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	#endregion

	#region Section

	/// <summary>
	/// The section shell item methods return HResultNotImplemented and do not write shellItem or
	/// result.
	/// </summary>
	internal static unsafe int SectionGetShellItem(EvnoVel.PISectionShellItem* item, IShellItem** shellItem)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int SectionBindToHandler(EvnoVel.PISectionShellItem* item, IBindCtx* bindContext, _GUID* handlerId, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	/// <summary>
	/// This getter reports HResultInvalidArgument, matching the media getters, while the section's
	/// shell-item methods above report HResultNotImplemented. A caller that branches on the code
	/// therefore sees two different failures from the same item.
	/// </summary>
	internal static unsafe int SectionGetInt32Value(EvnoVel.PISectionShellItem* item, _tagpropertykey* key, int* value)
	{
		return HResultInvalidArgument;
	}

	/// <summary>
	/// Reads the section slot and casts the target to IPresenterItemSection. A zero slot throws,
	/// and a null target returns null.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe IPresenterItemSection SectionItemFromHandle(NativeHandle8T* handle)
	{
		GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		return (IPresenterItemSection)gcHandle.Target;
	}

	/// <summary>
	/// Has the same body as SectionItemFromHandle and leaves the handle allocated.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe IPresenterItemSection SectionItemFromHandleRead(NativeHandle8T* handle)
	{
		GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		return (IPresenterItemSection)gcHandle.Target;
	}

	/// <summary>
	/// Releases the section GCHandle and zeroes the slot, so both readers above fail for this slot
	/// afterwards.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void SectionItemHandleFree(NativeHandle8T* handle)
	{
		GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gcHandle.Free();
		*(long*)handle = 0L;
	}

	/// <summary>
	/// The SectionStore methods return HResultNotImplemented without writing value or result, the
	/// same as the media and item stores.
	/// </summary>
	internal static unsafe int SectionStoreGetInt32Value(EvnoVel.SectionStore* store, _tagpropertykey* key, int* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int SectionStoreGetUint32Value(EvnoVel.SectionStore* store, _tagpropertykey* key, uint* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int SectionStoreGetGuidValue(EvnoVel.SectionStore* store, _tagpropertykey* key, _GUID* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int SectionStoreGetVariantValue(EvnoVel.SectionStore* store, _tagpropertykey* key, tagPROPVARIANT* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int SectionStoreSetBindContext(EvnoVel.SectionStore* store, IBindCtx* bindContext)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int SectionStoreBindToObject(EvnoVel.SectionStore* store, _tagpropertykey* key, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int SectionStoreGetWithFlags(EvnoVel.SectionStore* store, _tagpropertykey* keys, uint keyCount, GETPROPERTYSTOREFLAGS flags, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int SectionStoreBindWithStream(EvnoVel.SectionStore* store, GETPROPERTYSTOREFLAGS flags, IUnknown* source, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int SectionStoreBindByFlags(EvnoVel.SectionStore* store, GETPROPERTYSTOREFLAGS flags, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	#endregion

	#region View models

	/// <summary>
	/// Releases the handle written by ViewModelHandleAlloc and zeroes its slot, which ends the
	/// reference that kept the video player view model reachable.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void ViewModelHandleFree(NativeHandle8AD* handle)
	{
		GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gcHandle.Free();
		*(long*)handle = 0L;
	}

	/// <summary>
	/// GCHandle.Alloc with one argument makes a Normal handle, which keeps target reachable until
	/// it is freed without fixing its address. The handle's IntPtr is stored as a long and
	/// overwrites the old slot value, so the slot must not hold a live handle, or that handle could
	/// no longer be freed. The same pointer is returned so the call can be chained.
	/// </summary>
	internal static unsafe NativeHandle8AD* ViewModelHandleAlloc(NativeHandle8AD* handle, IVideoPlayerViewModel target)
	{
		*(long*)handle = GCHandle.ToIntPtr(GCHandle.Alloc(target)).ToInt64();
		return handle;
	}

	/// <summary>
	/// Returns null while the slot still holds the empty handle from PresenterViewModelHandleAlloc
	/// and PresenterViewModelSetTarget has not yet run.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe IPresenterItemViewModel PresenterViewModelFromHandle(NativeHandle8AN* handle)
	{
		GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		return (IPresenterItemViewModel)gcHandle.Target;
	}

	/// <summary>
	/// Replaces the target of the existing GCHandle in place, so the slot value does not change and
	/// any native copy of it stays valid. A prior Alloc is required because a zero slot throws.
	/// Passing null drops the reference to the view model but keeps the handle allocated.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe NativeHandle8AN* PresenterViewModelSetTarget(NativeHandle8AN* handle, IPresenterItemViewModel target)
	{
		GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gcHandle.Target = target;
		return handle;
	}

	/// <summary>
	/// Releases the presenter view model handle and zeroes the slot. This must follow the last
	/// PresenterViewModelFromHandle call for the slot.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void PresenterViewModelHandleFree(NativeHandle8AN* handle)
	{
		GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gcHandle.Free();
		*(long*)handle = 0L;
	}

	/// <summary>
	/// Creates a Normal handle with no target, so native code can own the slot before the view
	/// model exists. SetTarget fills it later and PresenterViewModelHandleFree releases it.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe NativeHandle8AN* PresenterViewModelHandleAlloc(NativeHandle8AN* handle)
	{
		*(long*)handle = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt64();
		return handle;
	}

	#endregion

	#region Segment

	/// <summary>
	/// Like SceneStoreGetCount, this writes the fixed count 2 and returns S_OK for any segment
	/// store.
	/// </summary>
	internal static unsafe int SegmentStoreGetCount(EvnoVel.PISegmentPropertyStore* store, uint* propertyCount)
	{
		*propertyCount = 2;
		return 0;
	}

	/// <summary>
	/// Uses the same slot rules as the other FromHandle methods and casts the target to
	/// IPresenterItemSegment.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe IPresenterItemSegment SegmentFromHandle(NativeHandle8U* handle)
	{
		GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		return (IPresenterItemSegment)gcHandle.Target;
	}

	/// <summary>
	/// Releases the segment GCHandle and zeroes its slot.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void SegmentHandleFree(NativeHandle8U* handle)
	{
		GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gcHandle.Free();
		*(long*)handle = 0L;
	}

	/// <summary>
	/// Returns HResultNotImplemented without setting *shellItem; SegmentBindToHandler below returns
	/// the same code without setting *result.
	/// </summary>
	internal static unsafe int SegmentGetShellItem(EvnoVel.PISegmentShellItem* item, IShellItem** shellItem)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int SegmentBindToHandler(EvnoVel.PISegmentShellItem* item, IBindCtx* bindContext, _GUID* handlerId, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	#endregion

	#region Channel

	/// <summary>
	/// The ChannelStore getters cover int, ulong, uint, string, flag, FILETIME, GUID and
	/// PROPVARIANT values. Each returns HResultNotImplemented and writes nothing.
	/// </summary>
	internal static unsafe int ChannelStoreGetInt32Value(EvnoVel.ChannelStore* store, _tagpropertykey* key, int* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int ChannelStoreGetUlongValue(EvnoVel.ChannelStore* store, _tagpropertykey* key, ulong* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int ChannelStoreGetUint32Value(EvnoVel.ChannelStore* store, _tagpropertykey* key, uint* value)
	{
		return HResultNotImplemented;
	}

	/// <summary>
	/// No string is allocated into *value, so after this call the caller has nothing to free.
	/// </summary>
	internal static unsafe int ChannelStoreGetStringValue(EvnoVel.ChannelStore* store, _tagpropertykey* key, char** value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int ChannelStoreGetInt32Flag(EvnoVel.ChannelStore* store, _tagpropertykey* key, int* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int ChannelStoreGetFileTimeValue(EvnoVel.ChannelStore* store, _tagpropertykey* key, _FILETIME* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int ChannelStoreGetGuidValue(EvnoVel.ChannelStore* store, _tagpropertykey* key, _GUID* value)
	{
		return HResultNotImplemented;
	}

	/// <summary>
	/// The PROPVARIANT is neither initialized nor cleared here, so its contents stay as the caller
	/// left them.
	/// </summary>
	internal static unsafe int ChannelStoreGetVariantValue(EvnoVel.ChannelStore* store, _tagpropertykey* key, tagPROPVARIANT* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int ChannelStoreSetBindContext(EvnoVel.ChannelStore* store, IBindCtx* bindContext)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int ChannelStoreBindToObject(EvnoVel.ChannelStore* store, _tagpropertykey* key, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int ChannelStoreGetWithFlags(EvnoVel.ChannelStore* store, _tagpropertykey* keys, uint keyCount, GETPROPERTYSTOREFLAGS flags, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int ChannelStoreBindWithStream(EvnoVel.ChannelStore* store, GETPROPERTYSTOREFLAGS flags, IUnknown* source, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int ChannelStoreBindByFlags(EvnoVel.ChannelStore* store, GETPROPERTYSTOREFLAGS flags, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	/// <summary>
	/// *order is not written. With a failure HRESULT, the caller must ignore the comparison result
	/// rather than read it as equal.
	/// </summary>
	internal static unsafe int ChannelItemCompare(EvnoVel.ChannelItem* item, IShellItem* other, uint hint, int* order)
	{
		return HResultNotImplemented;
	}

	/// <summary>
	/// Unlike SubscribedChannelGetAttributes, this method grants no bits: it returns
	/// HResultNotImplemented and leaves *attributes unset.
	/// </summary>
	internal static unsafe int ChannelItemGetAttributes(EvnoVel.ChannelItem* item, uint mask, uint* attributes)
	{
		return HResultNotImplemented;
	}

	/// <summary>
	/// No display name buffer is allocated into *name, and the nameType argument is not examined.
	/// </summary>
	internal static unsafe int ChannelItemGetDisplayName(EvnoVel.ChannelItem* item, _SIGDN nameType, char** name)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int ChannelItemGetParent(EvnoVel.ChannelItem* item, IShellItem** parent)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int ChannelItemBindToHandler(EvnoVel.ChannelItem* item, IBindCtx* bindContext, _GUID* handlerId, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	#endregion

	#region Native memory

	/// <summary>
	/// Sizes an array of count entries at 64 bytes each and returns the raw memory from one of two
	/// allocation paths, or null for zero.
	/// </summary>
	internal static unsafe Keyword* AllocKeywordArray(KeywordAllocator* allocator, ulong count)
	{
		// 288230376151711743 is 2^58 - 1, the largest count whose product with 64 still fits in a
		// ulong: (2^58 - 1) * 64 = 2^64 - 64, while 2^58 * 64 would wrap to 0. Larger counts go to
		// gxl before the multiplication.
		if (count > 288230376151711743ul)
		{
			gxl();
		}

		// For example, a count of 100 gives 6400 bytes, and a count of 3 gives 192 bytes.
		ulong byteCount = count * 64ul;
		void* memory;
		// Sizes of 4096 bytes or more go to hhn, and smaller nonzero sizes go to @new. A count of
		// 64 gives exactly 4096 bytes and takes the hhn path; a count of 63 gives 4032 bytes and
		// takes @new.
		if (byteCount >= 4096ul)
		{
			memory = hhn(byteCount);
		}
		else if (byteCount != 0ul)
		{
			memory = @new(byteCount);
		}
		else
		{
			// A count of zero returns null without calling either allocator, so callers must
			// accept a null pointer for an empty request.
			memory = null;
		}

		return (Keyword*)memory;
	}

	/// <summary>
	/// When deallocate is true, the block is passed to delete together with its size of 40 bytes.
	/// When it is false, the call does nothing and leaves the memory with whoever owns it.
	/// </summary>
	internal static unsafe void ReleaseBlock40(Block40Holder* block, [MarshalAs(UnmanagedType.U1)] bool deallocate)
	{
		if (deallocate)
		{
			delete(block, 40ul);
		}
	}

	/// <summary>
	/// Returns memory allocated by GDI+ through its flat-API GdipFree. The pointer must come from
	/// GDI+ and must not be used after this call.
	/// </summary>
	internal static unsafe void GdiplusFreeMemory(void* memory)
	{
		GdipFree(memory);
	}

	/// <summary>
	/// Reads the native GDI+ graphics pointer from the first 8 bytes of the Graphics layout and
	/// passes it to GdipDeleteGraphics. The returned status is not checked and the field is not
	/// cleared, so the wrapper must not be used or deleted again afterwards.
	/// </summary>
	internal static unsafe void GdiplusDeleteGraphicsHandle(Gdiplus.Graphics* graphics)
	{
		GdipDeleteGraphics(*(long*)graphics);
	}

	#endregion

	#region Match

	/// <summary>
	/// Returns HResultNotImplemented without setting *shellItem; MatchBindToHandler below does the
	/// same for *result.
	/// </summary>
	internal static unsafe int MatchGetShellItem(EvnoVel.PIMatchShellItem* item, IShellItem** shellItem)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int MatchBindToHandler(EvnoVel.PIMatchShellItem* item, IBindCtx* bindContext, _GUID* handlerId, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	#endregion

	#region Au

	/// <summary>
	/// The AuStore getters, binders and flag methods each return HResultNotImplemented and leave
	/// value and result unwritten.
	/// </summary>
	internal static unsafe int AuGetInt32Value(EvnoVel.AuStore* store, _tagpropertykey* key, int* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int AuGetUlongValue(EvnoVel.AuStore* store, _tagpropertykey* key, ulong* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int AuGetUint32Value(EvnoVel.AuStore* store, _tagpropertykey* key, uint* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int AuGetStringValue(EvnoVel.AuStore* store, _tagpropertykey* key, char** value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int AuGetInt32Flag(EvnoVel.AuStore* store, _tagpropertykey* key, int* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int AuGetFileTimeValue(EvnoVel.AuStore* store, _tagpropertykey* key, _FILETIME* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int AuGetGuidValue(EvnoVel.AuStore* store, _tagpropertykey* key, _GUID* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int AuGetVariantValue(EvnoVel.AuStore* store, _tagpropertykey* key, tagPROPVARIANT* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int AuSetBindContext(EvnoVel.AuStore* store, IBindCtx* bindContext)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int AuBindToObject(EvnoVel.AuStore* store, _tagpropertykey* key, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int AuGetWithFlags(EvnoVel.AuStore* store, _tagpropertykey* keys, uint keyCount, GETPROPERTYSTOREFLAGS flags, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int AuBindWithStream(EvnoVel.AuStore* store, GETPROPERTYSTOREFLAGS flags, IUnknown* source, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int AuBindByFlags(EvnoVel.AuStore* store, GETPROPERTYSTOREFLAGS flags, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	/// <summary>
	/// The AuItem shell-item methods likewise write neither order, attributes, name, parent nor
	/// result.
	/// </summary>
	internal static unsafe int AuItemCompare(EvnoVel.AuItem* item, IShellItem* other, uint hint, int* order)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int AuItemGetAttributes(EvnoVel.AuItem* item, uint mask, uint* attributes)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int AuItemGetDisplayName(EvnoVel.AuItem* item, _SIGDN nameType, char** name)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int AuItemGetParent(EvnoVel.AuItem* item, IShellItem** parent)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int AuItemBindToHandler(EvnoVel.AuItem* item, IBindCtx* bindContext, _GUID* handlerId, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	/// <summary>
	/// Follows the same deallocate-flag rule as ReleaseBlock40, but for a 16-byte layout. The A and
	/// B forms differ only in the layout type they accept.
	/// </summary>
	internal static unsafe void ReleaseBlock16A(Layout16Block54* block, [MarshalAs(UnmanagedType.U1)] bool deallocate)
	{
		if (deallocate)
		{
			delete(block, 16ul);
		}
	}

	internal static unsafe void ReleaseBlock16B(Layout16Block51* block, [MarshalAs(UnmanagedType.U1)] bool deallocate)
	{
		if (deallocate)
		{
			delete(block, 16ul);
		}
	}

	#endregion

	#region Shell item array

	/// <summary>
	/// The shell item array methods return HResultNotImplemented. EnumItems therefore yields no
	/// enumerator, and GetAttributes leaves *attributes unset.
	/// </summary>
	internal static unsafe int ShellItemArrayBindToHandler(EvnoVel.PIShellItemArray* array, IBindCtx* bindContext, _GUID* handlerId, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int ShellItemArrayGetPropertyStore(EvnoVel.PIShellItemArray* array, GETPROPERTYSTOREFLAGS flags, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int ShellItemArrayGetPropertyList(EvnoVel.PIShellItemArray* array, _tagpropertykey* keyType, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int ShellItemArrayGetAttributes(EvnoVel.PIShellItemArray* array, SIATTRIBFLAGS attributeFlags, uint mask, uint* attributes)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int ShellItemArrayEnumItems(EvnoVel.PIShellItemArray* array, IEnumShellItems** enumerator)
	{
		return HResultNotImplemented;
	}

	/// <summary>
	/// Reads the 8-byte handle at the start of the holder and passes it to hwi only when it is
	/// nonzero, so an empty holder is a no-op. The slot keeps its value afterwards, so the holder
	/// must not be released a second time.
	/// </summary>
	internal static unsafe void ReleaseHandleBlock(HandleBlockHolder* holder)
	{
		ulong handle = (ulong)*(long*)holder;
		if (handle != 0ul)
		{
			hwi(handle);
		}
	}

	#endregion

	#region Subscribed channel

	/// <summary>
	/// Returns HResultNotImplemented and leaves *shellItem unset; SubscribedChannelBindToHandler
	/// below does the same for *result.
	/// </summary>
	internal static unsafe int SubscribedChannelGetShellItem(EvnoVel.PISubscribedChannel* channel, IShellItem** shellItem)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int SubscribedChannelBindToHandler(EvnoVel.PISubscribedChannel* channel, IBindCtx* bindContext, _GUID* handlerId, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	/// <summary>
	/// Grants only SfgaoReadOnly among the requested bits and writes that subset. It returns 0
	/// (S_OK) when every requested bit was granted and 1 (S_FALSE) otherwise. For example, mask =
	/// SfgaoReadOnly returns 0, while SfgaoReadOnly plus any other bit writes only SfgaoReadOnly
	/// and returns 1. A mask of 0 writes 0 and returns 0.
	/// </summary>
	internal static unsafe int SubscribedChannelGetAttributes(EvnoVel.PISubscribedChannel* channel, uint mask, uint* attributes)
	{
		uint granted = mask & SfgaoReadOnly;
		*attributes = granted;
		// Because granted is a subset of mask, granted & mask equals granted, so this test checks
		// whether any requested bit fell outside the granted set.
		return (granted & mask) != mask ? 1 : 0;
	}

	/// <summary>
	/// Destroys the image list held in the holder's first 8 bytes and zeroes the slot only when
	/// ImageList_Destroy returns nonzero, which means success. If destruction fails, the handle
	/// stays in the slot for a later attempt, and an empty slot is left alone.
	/// </summary>
	internal static unsafe void ReleaseImageList(WTL.ImageListHolder* holder)
	{
		ulong imageList = (ulong)*(long*)holder;
		if (imageList != 0ul && ImageList_Destroy(imageList) != 0)
		{
			*(long*)holder = 0L;
		}
	}

	/// <summary>
	/// Casts the target of the channel presenter slot to IPresenterItemChannel. It returns null
	/// between ChannelPresenterHandleAlloc and ChannelPresenterSetTarget.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe IPresenterItemChannel ChannelPresenterFromHandle(NativeHandle8P* handle)
	{
		GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		return (IPresenterItemChannel)gcHandle.Target;
	}

	/// <summary>
	/// Has the same body as ChannelPresenterFromHandle and leaves the handle allocated.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe IPresenterItemChannel ChannelPresenterFromHandleRead(NativeHandle8P* handle)
	{
		GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		return (IPresenterItemChannel)gcHandle.Target;
	}

	/// <summary>
	/// Retargets the existing handle in place, like PresenterViewModelSetTarget, so the slot value
	/// native code holds stays valid. A zero slot throws.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe NativeHandle8P* ChannelPresenterSetTarget(NativeHandle8P* handle, IPresenterItemChannel target)
	{
		GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gcHandle.Target = target;
		return handle;
	}

	/// <summary>
	/// Releases the channel presenter handle and zeroes the slot, so both readers above fail for
	/// this slot afterwards.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void ChannelPresenterHandleFree(NativeHandle8P* handle)
	{
		GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gcHandle.Free();
		*(long*)handle = 0L;
	}

	/// <summary>
	/// Allocates an empty Normal handle and stores it, overwriting the slot. This method must run
	/// before ChannelPresenterSetTarget.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe NativeHandle8P* ChannelPresenterHandleAlloc(NativeHandle8P* handle)
	{
		*(long*)handle = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt64();
		return handle;
	}

	/// <summary>
	/// Reads a NativeHandle8AH slot and casts its target to ISubscribedChannel, with the same
	/// zero-slot and cast rules as MediaFromHandle.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe ISubscribedChannel SubscribedChannelFromHandle(NativeHandle8AH* handle)
	{
		GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		return (ISubscribedChannel)gcHandle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void SubscribedChannelHandleFree(NativeHandle8AH* handle)
	{
		GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gcHandle.Free();
		*(long*)handle = 0L;
	}

	#endregion

	#region Sub-channel

	/// <summary>
	/// The SubChannelStore getters and binders each return HResultNotImplemented and write nothing
	/// through value or result.
	/// </summary>
	internal static unsafe int SubChannelGetInt32Value(EvnoVel.SubChannelStore* store, _tagpropertykey* key, int* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int SubChannelGetUlongValue(EvnoVel.SubChannelStore* store, _tagpropertykey* key, ulong* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int SubChannelGetUint32Value(EvnoVel.SubChannelStore* store, _tagpropertykey* key, uint* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int SubChannelGetStringValue(EvnoVel.SubChannelStore* store, _tagpropertykey* key, char** value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int SubChannelGetInt32Flag(EvnoVel.SubChannelStore* store, _tagpropertykey* key, int* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int SubChannelGetFileTimeValue(EvnoVel.SubChannelStore* store, _tagpropertykey* key, _FILETIME* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int SubChannelGetGuidValue(EvnoVel.SubChannelStore* store, _tagpropertykey* key, _GUID* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int SubChannelGetVariantValue(EvnoVel.SubChannelStore* store, _tagpropertykey* key, tagPROPVARIANT* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int SubChannelSetBindContext(EvnoVel.SubChannelStore* store, IBindCtx* bindContext)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int SubChannelBindToObject(EvnoVel.SubChannelStore* store, _tagpropertykey* key, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int SubChannelGetWithFlags(EvnoVel.SubChannelStore* store, _tagpropertykey* keys, uint keyCount, GETPROPERTYSTOREFLAGS flags, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int SubChannelBindWithStream(EvnoVel.SubChannelStore* store, GETPROPERTYSTOREFLAGS flags, IUnknown* source, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int SubChannelBindByFlags(EvnoVel.SubChannelStore* store, GETPROPERTYSTOREFLAGS flags, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	/// <summary>
	/// The SubChannelItem methods write neither order, attributes, name, parent nor result.
	/// </summary>
	internal static unsafe int SubChannelItemCompare(EvnoVel.SubChannelItem* item, IShellItem* other, uint hint, int* order)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int SubChannelItemGetAttributes(EvnoVel.SubChannelItem* item, uint mask, uint* attributes)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int SubChannelItemGetDisplayName(EvnoVel.SubChannelItem* item, _SIGDN nameType, char** name)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int SubChannelItemGetParent(EvnoVel.SubChannelItem* item, IShellItem** parent)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int SubChannelItemBindToHandler(EvnoVel.SubChannelItem* item, IBindCtx* bindContext, _GUID* handlerId, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	/// <summary>
	/// Deletes the 40-byte block only when deallocate is true, like ReleaseBlock40, but for the
	/// Block40HolderB layout.
	/// </summary>
	internal static unsafe void ReleaseBlock40B(Block40HolderB* block, [MarshalAs(UnmanagedType.U1)] bool deallocate)
	{
		if (deallocate)
		{
			delete(block, 40ul);
		}
	}

	#endregion

	#region Subscribed collection

	/// <summary>
	/// Returns HResultNotImplemented without setting *shellItem; SubscribedCollectionBindToHandler
	/// below does the same for *result.
	/// </summary>
	internal static unsafe int SubscribedCollectionGetShellItem(EvnoVel.PISubscribedCollection* collection, IShellItem** shellItem)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int SubscribedCollectionBindToHandler(EvnoVel.PISubscribedCollection* collection, IBindCtx* bindContext, _GUID* handlerId, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	/// <summary>
	/// Applies the same grant-and-compare rule as SubscribedChannelGetAttributes, so a mask that
	/// asks for any bit other than SfgaoReadOnly returns 1.
	/// </summary>
	internal static unsafe int SubscribedCollectionGetAttributes(EvnoVel.PISubscribedCollection* collection, uint mask, uint* attributes)
	{
		uint granted = mask & SfgaoReadOnly;
		*attributes = granted;
		return (granted & mask) != mask ? 1 : 0;
	}

	/// <summary>
	/// Casts the target of a NativeHandle8AI slot to ISubscribedCollection. A zero slot throws.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe ISubscribedCollection SubscribedCollectionFromHandle(NativeHandle8AI* handle)
	{
		GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		return (ISubscribedCollection)gcHandle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void SubscribedCollectionHandleFree(NativeHandle8AI* handle)
	{
		GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gcHandle.Free();
		*(long*)handle = 0L;
	}

	#endregion

	#region Collection

	/// <summary>
	/// The CollectionStore methods return HResultNotImplemented for every key and type and leave
	/// every output unset.
	/// </summary>
	internal static unsafe int CollectionStoreGetInt32Value(EvnoVel.CollectionStore* store, _tagpropertykey* key, int* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int CollectionStoreGetUlongValue(EvnoVel.CollectionStore* store, _tagpropertykey* key, ulong* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int CollectionStoreGetUint32Value(EvnoVel.CollectionStore* store, _tagpropertykey* key, uint* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int CollectionStoreGetStringValue(EvnoVel.CollectionStore* store, _tagpropertykey* key, char** value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int CollectionStoreGetInt32Flag(EvnoVel.CollectionStore* store, _tagpropertykey* key, int* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int CollectionStoreGetFileTimeValue(EvnoVel.CollectionStore* store, _tagpropertykey* key, _FILETIME* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int CollectionStoreGetGuidValue(EvnoVel.CollectionStore* store, _tagpropertykey* key, _GUID* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int CollectionStoreGetVariantValue(EvnoVel.CollectionStore* store, _tagpropertykey* key, tagPROPVARIANT* value)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int CollectionStoreSetBindContext(EvnoVel.CollectionStore* store, IBindCtx* bindContext)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int CollectionStoreBindToObject(EvnoVel.CollectionStore* store, _tagpropertykey* key, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int CollectionStoreGetWithFlags(EvnoVel.CollectionStore* store, _tagpropertykey* keys, uint keyCount, GETPROPERTYSTOREFLAGS flags, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int CollectionStoreBindWithStream(EvnoVel.CollectionStore* store, GETPROPERTYSTOREFLAGS flags, IUnknown* source, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int CollectionStoreBindByFlags(EvnoVel.CollectionStore* store, GETPROPERTYSTOREFLAGS flags, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	/// <summary>
	/// *order is not written, so the caller must not use it to sort collection items.
	/// </summary>
	internal static unsafe int CollectionItemCompare(EvnoVel.CollectionItem* item, IShellItem* other, uint hint, int* order)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int CollectionItemGetAttributes(EvnoVel.CollectionItem* item, uint mask, uint* attributes)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int CollectionItemGetDisplayName(EvnoVel.CollectionItem* item, _SIGDN nameType, char** name)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int CollectionItemGetParent(EvnoVel.CollectionItem* item, IShellItem** parent)
	{
		return HResultNotImplemented;
	}

	internal static unsafe int CollectionItemBindToHandler(EvnoVel.CollectionItem* item, IBindCtx* bindContext, _GUID* handlerId, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	/// <summary>
	/// Deletes the 40-byte Block40HolderC layout only when deallocate is true; otherwise it does
	/// nothing.
	/// </summary>
	internal static unsafe void ReleaseBlock40C(Block40HolderC* block, [MarshalAs(UnmanagedType.U1)] bool deallocate)
	{
		if (deallocate)
		{
			delete(block, 40ul);
		}
	}

	#endregion

	#region Tagging template

	/// <summary>
	/// Returns HResultNotImplemented without setting *shellItem.
	/// </summary>
	internal static unsafe int TaggingTemplateGetShellItem(EvnoVel.PITaggingTemplateShellItem* item, IShellItem** shellItem)
	{
		return HResultNotImplemented;
	}

	/// <summary>
	/// Applies the same grant-and-compare rule as SubscribedChannelGetAttributes against the fixed
	/// set 0x40000072. A mask of 0x2 is a subset, so it writes 0x2 and returns 0. A mask of 0x3
	/// writes 0x2 and returns 1, because bit 0x1 is outside the set.
	/// </summary>
	internal static unsafe int TaggingTemplateGetAttributes(EvnoVel.PITaggingTemplateShellItem* item, uint mask, uint* attributes)
	{
		uint granted = mask & 0x40000072u;
		*attributes = granted;
		return (granted & mask) != mask ? 1 : 0;
	}

	/// <summary>
	/// Returns HResultNotImplemented without setting *result, so the tagging template offers no
	/// property store here.
	/// </summary>
	internal static unsafe int TaggingTemplateGetPropertyStore(EvnoVel.PITaggingTemplateShellItem* item, GETPROPERTYSTOREFLAGS flags, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	/// <summary>
	/// Returns HResultNotImplemented and leaves *result unset, whatever handler and interface ids
	/// are passed.
	/// </summary>
	internal static unsafe int TaggingTemplateBindToHandler(EvnoVel.PITaggingTemplateShellItem* item, IBindCtx* bindContext, _GUID* handlerId, _GUID* interfaceId, void** result)
	{
		return HResultNotImplemented;
	}

	#endregion
}
