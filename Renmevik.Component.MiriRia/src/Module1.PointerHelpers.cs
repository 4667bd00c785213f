/*
 * Provides static helpers that treat an 8-byte slot, reached through a typed pointer, as one raw
 * pointer or handle that can be read, written, cleared, swapped or reinterpreted. Managed objects
 * are tied to such slots through GCHandle. An Alloc method stores the handle's IntPtr in the slot,
 * a Get method turns it back into the object, and a Free method releases the handle and zeroes the
 * slot, so the order is Alloc, then any number of Gets, then one Free. Other helpers release GDI
 * and library handles, copy memory with size checks, compute element addresses from fixed strides,
 * and map text and interlace settings to native values. Most helpers return the slot pointer they
 * were given so calls can be chained.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using Renmevik.Component.MiriRia;
using Renmevik.Component.MiriRia.Impl;
using Renmevik.Model.Drawing;

internal partial class Module1
{
    /// <summary>
    /// Writes zero over the slot's first 8 bytes and returns the same pointer. Nothing the slot
    /// held is released, so any live reference stored there must be released first or it is simply
    /// dropped. Every Clear...Pointer method in this class follows this same pattern.
    /// </summary>
    internal static unsafe ATL.kj* ClearKjPointer(ATL.kj* a)
    {
        *(long*)a = 0L;
        return a;
    }

    /// <summary>
    /// Reads the slot as the integer form of a GCHandle and returns the handle's target cast to
    /// DrawingDevice. The slot must hold a handle from AllocDrawingDeviceHandle that has not been
    /// freed. The cast throws if the target is an object of another type, and a null target comes
    /// back as null.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe DrawingDevice GetDrawingDeviceFromHandle(ld* a)
    {
        // The IntPtr is rebuilt from the stored 64-bit value, so a zero slot or a value left after
        // Free is not a valid handle here.
        var pNativeHandle = GCHandle.FromIntPtr(new System.IntPtr(*(long*)a));
        return (DrawingDevice)pNativeHandle.Target;
    }

    /// <summary>
    /// Frees the GCHandle stored in the slot, which lets the DrawingDevice be collected once
    /// nothing else refers to it. Then zeroes the slot so the freed value is not read again. Call
    /// it once for each Alloc.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeDrawingDeviceHandle(ld* a)
    {
        var pNativeHandle = GCHandle.FromIntPtr(new System.IntPtr(*(long*)a));
        // Free runs before the zeroing so the value just read is the one released; the zero then
        // marks the slot empty.
        pNativeHandle.Free();
        *(long*)a = 0L;
    }

    /// <summary>
    /// Creates a normal GCHandle for t, which keeps t alive even while only native code holds the
    /// slot, and stores the handle's integer value in the slot. Whatever the slot held before is
    /// overwritten without being freed, so an Alloc on a slot that is still live leaves the earlier
    /// handle allocated.
    /// </summary>
    internal static unsafe ld* AllocDrawingDeviceHandle(ld* a, DrawingDevice t)
    {
        var h = GCHandle.Alloc(t);
        *(long*)a = (long)System.Runtime.InteropServices.GCHandle.ToIntPtr(h);
        return a;
    }

    /// <summary>
    /// Reinterprets the kk slot as an ld slot, so both must keep the handle in their first 8 bytes.
    /// Returns true when the handle's target is non-null.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasDrawingDevice(msclr.kk* a)
    {
        return GetDrawingDeviceFromHandle((ld*)a) != null;
    }

    /// <summary>
    /// Same steps as GetDrawingDeviceFromHandle, but the target is cast to MediaPropertiesExtractor
    /// and must come from AllocMediaPropertiesExtractorHandle.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe MediaPropertiesExtractor GetMediaPropertiesExtractorFromHandle(le* a)
    {
        var pNativeHandle = GCHandle.FromIntPtr(new System.IntPtr(*(long*)a));
        return (MediaPropertiesExtractor)pNativeHandle.Target;
    }

    /// <summary>
    /// Releases the extractor's GCHandle and then zeroes the slot, in the same order as
    /// FreeDrawingDeviceHandle.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeMediaPropertiesExtractorHandle(le* a)
    {
        var pNativeHandle = GCHandle.FromIntPtr(new System.IntPtr(*(long*)a));
        pNativeHandle.Free();
        *(long*)a = 0L;
    }

    /// <summary>
    /// Allocates a normal GCHandle for t and stores its value. Any handle already in the slot is
    /// overwritten, not freed.
    /// </summary>
    internal static unsafe le* AllocMediaPropertiesExtractorHandle(le* a, MediaPropertiesExtractor t)
    {
        var h = GCHandle.Alloc(t);
        *(long*)a = (long)System.Runtime.InteropServices.GCHandle.ToIntPtr(h);
        return a;
    }

    /// <summary>
    /// Reads the kl slot through the le layout and reports whether the handle's target is non-null.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasMediaPropertiesExtractor(msclr.kl* a)
    {
        return GetMediaPropertiesExtractorFromHandle((le*)a) != null;
    }

    internal static unsafe ATL.km* ClearKmPointer(ATL.km* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.kn* ClearKnPointer(ATL.kn* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.kp* ClearKpPointer(ATL.kp* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.kq* ClearKqPointer(ATL.kq* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.kr* ClearKrPointer(ATL.kr* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.ks* ClearKsPointer(ATL.ks* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.kt* ClearKtPointer(ATL.kt* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.ku* ClearKuPointer(ATL.ku* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.kv* ClearKvPointer(ATL.kv* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ia* ClearIaPointer(ia* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ib* ClearIbPointer(ib* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ic* ClearIcPointer(ic* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ie* ClearIePointer(ie* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ig* ClearIgPointer(ig* a)
    {
        *(long*)a = 0L;
        return a;
    }

    /// <summary>
    /// Releases a library handle held in the slot. A zero slot is skipped, and after FreeLibrary
    /// the slot is zeroed, so a second call does nothing. The result of FreeLibrary is not checked,
    /// so the slot is cleared either way.
    /// </summary>
    internal static unsafe void FreeLibraryHandle(ig* a)
    {
        var hLib = (ulong)*(long*)a;
        if (hLib != 0)
        {
            FreeLibrary(hLib);
            *(long*)a = 0L;
        }
    }

    internal static unsafe ATL.kh* ClearKhPointer(ATL.kh* a)
    {
        *(long*)a = 0L;
        return a;
    }

    /// <summary>
    /// Same steps as FreeLibraryHandle on the same slot type: skip zero, call FreeLibrary, then
    /// zero the slot.
    /// </summary>
    internal static unsafe void FreeModuleHandle(ig* a)
    {
        var hLib = (ulong)*(long*)a;
        if (hLib != 0)
        {
            FreeLibrary(hLib);
            *(long*)a = 0L;
        }
    }

    /// <summary>
    /// Copies _SourceSize bytes with memmove, so overlapping ranges are allowed. The checks run in
    /// this order: a zero size returns 0 at once, even with null pointers. A null destination or
    /// source calls _invalid_parameter_noinfo and returns 22. A destination smaller than the source
    /// returns 34. Each failure writes the returned code to errno first. For example, destination
    /// 16 and source 8 copy 8 bytes and return 0, while 8 and 16 copy nothing and return 34.
    /// </summary>
    internal static unsafe int CopyMemorySafe(void* _Destination, ulong _DestinationSize, void* _Source, ulong _SourceSize)
    {
        if (_SourceSize == 0)
        {
            return 0;
        } // nothing to do
        if (_Destination == null)
        {
            *_errno() = 22;
            _invalid_parameter_noinfo();
            return 22;
        }
        if (_Source == null)
        {
            *_errno() = 22;
            _invalid_parameter_noinfo();
            return 22;
        }
        if (_DestinationSize < _SourceSize)
        {
            *_errno() = 34;
            _invalid_parameter_noinfo();
            return 34;
        }
        memmove(_Destination, _Source, _SourceSize);
        return 0;
    }

    /// <summary>
    /// Only forwards to etq.
    /// </summary>
    internal static unsafe void InitializeRuntime()
    {
        etq();
    }

    /// <summary>
    /// Placement form of new. No memory is allocated; the caller's storage _Where is returned
    /// unchanged so an object can be built there. The size and tag arguments are ignored.
    /// </summary>
    internal static unsafe void* PlacementNew(ulong __unnamed000, void* _Where, ai.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static unsafe D2D1.Matrix3x2F* ReturnMatrixPointer(D2D1.Matrix3x2F* a)
    {
        return a;
    }

    /// <summary>
    /// Passes b, a and matrix to flb in that order and returns b. The result is whatever flb leaves
    /// in b, so b is the output even though it is the second parameter.
    /// </summary>
    internal static unsafe D2D1.Matrix3x2F* MultiplyMatrixCopy(D2D1.Matrix3x2F* a, D2D1.Matrix3x2F* b, D2D1.Matrix3x2F* matrix)
    {
        flb(b, a, matrix);
        return b;
    }

    /// <summary>
    /// Passes the message to hez only when hfa(0u) returns at least requiredLevel. For instance, if
    /// hfa returns 3, a level-2 message is passed on and a level-4 message is dropped.
    /// </summary>
    internal static unsafe void LogIfEnabled(df_log.LoggingLevel requiredLevel, sbyte* szFileName, int lineNumber, char* szMsg)
    {
        if (hfa(0u) >= (int)requiredLevel)
        {
            hez(0u, (int)requiredLevel, szFileName, lineNumber, szMsg);
        }
    }

    internal static unsafe int CreateSystemObjectWrapper(object @object, ISystemObjectWrapper** ppInstance)
    {
        var wrapper = (SystemObjectWrapper*)@new(24ul);
        var constructed = false;

        SystemObjectWrapper* instance;

        try
        {
            if (wrapper != null)
            {
                instance = fet(wrapper, @object);
            }
            else
            {
                instance = (SystemObjectWrapper*)0;
            }
            // Set only after construction has finished, so the finally block can tell a throw from
            // a normal exit.
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)wrapper, 24ul);
            }
        }

        *(long*)ppInstance = (long)instance;
        return 0;
    }

    /// <summary>
    /// Runs ffl on the object, then deletes its 48 bytes only when bit 0 of A_0 is set. With A_0 =
    /// 1 the memory is freed and the returned pointer must not be used. With A_0 = 0 only ffl runs
    /// and the storage stays with the caller.
    /// </summary>
    internal static unsafe void* DestroyPimpl(Pimpl* a, uint A_0)
    {
        ffl(a);
        if ((A_0 & 1) != 0)
        {
            delete((void*)a, 48ul);
        }
        return (void*)a;
    }

    internal static unsafe ATL.ny* ClearNyPointer(ATL.ny* a)
    {
        *(long*)a = 0L;
        return a;
    }

    /// <summary>
    /// Reinterprets the slot address as ID2D1SolidColorBrush** so a native out-parameter can write
    /// the brush straight into the slot. Any pointer already there is overwritten, not released.
    /// The other As...PointerPointer helpers follow the same pattern for their interface types.
    /// </summary>
    internal static unsafe ID2D1SolidColorBrush** AsSolidColorBrushPointerPointer(ATL.nz* a)
    {
        return (ID2D1SolidColorBrush**)a;
    }

    /// <summary>
    /// Reads the stored interface pointer without changing the slot or calling any method on the
    /// object. The result is null when the slot has been cleared. The other Get helpers that read a
    /// slot follow this pattern.
    /// </summary>
    internal static unsafe ID2D1SolidColorBrush* GetSolidColorBrush(ATL.nz* a)
    {
        return (ID2D1SolidColorBrush*)*(long*)a;
    }

    internal static unsafe ATL.nx* ClearNxPointer(ATL.nx* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ID2D1Bitmap** AsBitmapPointerPointer(ATL.oa* a)
    {
        return (ID2D1Bitmap**)a;
    }

    internal static unsafe ID2D1Bitmap* GetBitmap(ATL.oa* a)
    {
        return (ID2D1Bitmap*)*(long*)a;
    }

    internal static unsafe ATL.nw* ClearNwPointer(ATL.nw* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe IWICBitmap** AsWicBitmapPointerPointer(ATL.ob* a)
    {
        return (IWICBitmap**)a;
    }

    internal static unsafe IWICBitmap* GetWicBitmap(ATL.ob* a)
    {
        return (IWICBitmap*)*(long*)a;
    }

    internal static unsafe ATL.nv* ClearNvPointer(ATL.nv* a)
    {
        *(long*)a = 0L;
        return a;
    }

    /// <summary>
    /// Returns the stored value typed as od*. It is the same 8 bytes that GetFormatConverter
    /// returns as IWICFormatConverter*.
    /// </summary>
    internal static unsafe ATL.od* GetOcFormatConverterHandle(ATL.oc* a)
    {
        return (ATL.od*)*(long*)a;
    }

    internal static unsafe IWICFormatConverter** AsFormatConverterPointerPointer(ATL.oc* a)
    {
        return (IWICFormatConverter**)a;
    }

    internal static unsafe IWICFormatConverter* GetFormatConverter(ATL.oc* a)
    {
        return (IWICFormatConverter*)*(long*)a;
    }

    internal static unsafe ATL.nu* ClearNuPointer(ATL.nu* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe IWICBitmapFrameDecode** AsBitmapFrameDecodePointerPointer(ATL.oe* a)
    {
        return (IWICBitmapFrameDecode**)a;
    }

    internal static unsafe IWICBitmapFrameDecode* GetBitmapFrameDecode(ATL.oe* a)
    {
        return (IWICBitmapFrameDecode*)*(long*)a;
    }

    internal static unsafe ATL.nt* ClearNtPointer(ATL.nt* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.og* GetOfHandle(ATL.of* a)
    {
        return (ATL.og*)*(long*)a;
    }

    internal static unsafe ATL.ns* ClearNsPointer(ATL.ns* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.oi* GetOhHandle(ATL.oh* a)
    {
        return (ATL.oi*)*(long*)a;
    }

    internal static unsafe IWICBitmapDecoder** AsBitmapDecoderPointerPointer(ATL.oh* a)
    {
        return (IWICBitmapDecoder**)a;
    }

    internal static unsafe ATL.nq* ClearNqPointer(ATL.nq* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.ok* GetOjHandle(ATL.oj* a)
    {
        return (ATL.ok*)*(long*)a;
    }

    internal static unsafe IDWriteFactory** AsDWriteFactoryPointerPointer(ATL.oj* a)
    {
        return (IDWriteFactory**)a;
    }

    internal static unsafe ATL.np* ClearNpPointer(ATL.np* a)
    {
        *(long*)a = 0L;
        return a;
    }

    /// <summary>
    /// Reports whether the ol slot's first 8 bytes are zero. The Matrix3x2F cast only feeds the
    /// null comparison; AsDeviceContextPointerPointer exposes the same slot as
    /// ID2D1DeviceContext**.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsOlEmpty(ATL.ol* a)
    {
        return ((D2D1.Matrix3x2F*)*(long*)a == null);
    }

    internal static unsafe ATL.om* GetOlHandle(ATL.ol* a)
    {
        return (ATL.om*)*(long*)a;
    }

    internal static unsafe ID2D1DeviceContext** AsDeviceContextPointerPointer(ATL.ol* a)
    {
        return (ID2D1DeviceContext**)a;
    }

    internal static unsafe ATL.no* ClearNoPointer(ATL.no* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe df_CorePlayer.ICorePlayerImage** AsCorePlayerImagePointerPointer(ATL.oo* a)
    {
        return (df_CorePlayer.ICorePlayerImage**)a;
    }

    internal static unsafe df_CorePlayer.ICorePlayerImage* GetCorePlayerImage(ATL.oo* a)
    {
        return (df_CorePlayer.ICorePlayerImage*)*(long*)a;
    }

    internal static unsafe ATL.nm* ClearNmPointer(ATL.nm* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.oq* GetOpHandle(ATL.op* a)
    {
        return (ATL.oq*)*(long*)a;
    }

    internal static unsafe ISystemObjectWrapper** AsSystemObjectWrapperPointerPointer(ATL.op* a)
    {
        return (ISystemObjectWrapper**)a;
    }

    internal static unsafe ISystemObjectWrapper* GetSystemObjectWrapper(ATL.op* a)
    {
        return (ISystemObjectWrapper*)*(long*)a;
    }

    internal static unsafe ATL.nl* ClearNlPointer(ATL.nl* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe df_CorePlayer.ICorePlayer** AsCorePlayerPointerPointer(ATL.os* a)
    {
        return (df_CorePlayer.ICorePlayer**)a;
    }

    internal static unsafe df_CorePlayer.ICorePlayer* GetCorePlayer(ATL.os* a)
    {
        return (df_CorePlayer.ICorePlayer*)*(long*)a;
    }

    internal static unsafe ATL.nk* ClearNkPointer(ATL.nk* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.ou* GetOtHandle(ATL.ot* a)
    {
        return (ATL.ou*)*(long*)a;
    }

    internal static unsafe IDWriteTextFormat** AsTextFormatPointerPointer(ATL.ot* a)
    {
        return (IDWriteTextFormat**)a;
    }

    internal static unsafe IDWriteTextFormat* GetTextFormat(ATL.ot* a)
    {
        return (IDWriteTextFormat*)*(long*)a;
    }

    /// <summary>
    /// Recovers the listener from the GCHandle in the slot. The cast throws if the target does not
    /// implement IManagedCorePlayerListener.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe IManagedCorePlayerListener GetManagedCorePlayerListener(ov* a)
    {
        var pNativeHandle = GCHandle.FromIntPtr(new System.IntPtr(*(long*)a));
        return (IManagedCorePlayerListener)pNativeHandle.Target;
    }

    /// <summary>
    /// Frees the listener's GCHandle and then zeroes the slot. The slot must not be read through
    /// GetManagedCorePlayerListener until a new Alloc fills it.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeManagedCorePlayerListenerHandle(ov* a)
    {
        var pNativeHandle = GCHandle.FromIntPtr(new System.IntPtr(*(long*)a));
        pNativeHandle.Free();
        *(long*)a = 0L;
    }

    /// <summary>
    /// Same pattern as AllocDrawingDeviceHandle. Going through ToPointer yields the same integer as
    /// casting the IntPtr directly.
    /// </summary>
    internal static unsafe ov* AllocManagedCorePlayerListenerHandle(ov* a, IManagedCorePlayerListener t)
    {
        var h = GCHandle.Alloc(t);
        *(long*)a = (long)System.Runtime.InteropServices.GCHandle.ToIntPtr(h).ToPointer();
        return a;
    }

    /// <summary>
    /// Stores a normal GCHandle for the object in the slot. The object stays reachable until
    /// GCHandle.Free is called on the stored value.
    /// </summary>
    internal static unsafe lc* AllocObjectHandle(lc* a, object t)
    {

        var pHandle = GCHandle.Alloc(t);
        *(long*)a = (long)System.Runtime.InteropServices.GCHandle.ToIntPtr(pHandle).ToPointer();
        return a;
    }


    internal static unsafe ATL.nz* ClearNzPointer(ATL.nz* a)
    {
        *(long*)a = 0L;
        return a;
    }


    internal static unsafe ATL.oa* ClearOaPointer(ATL.oa* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.ob* ClearObPointer(ATL.ob* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.oc* ClearOcPointer(ATL.oc* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.oe* ClearOePointer(ATL.oe* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.of* ClearOfPointer(ATL.of* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.oh* ClearOhPointer(ATL.oh* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.oj* ClearOjPointer(ATL.oj* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.ol* ClearOlPointer(ATL.ol* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.oo* ClearOoPointer(ATL.oo* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.op* ClearOpPointer(ATL.op* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.os* ClearOsPointer(ATL.os* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.ot* ClearOtPointer(ATL.ot* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.ow* ClearOwPointer(ATL.ow* a)
    {
        *(long*)a = 0L;
        return a;
    }

    /// <summary>
    /// Exchanges the two 8-byte values directly. Neither stream pointer is released or AddRef'd, so
    /// each reference just moves to the other slot.
    /// </summary>
    internal static unsafe void SwapStreamPointers(ATL.oy* a, ATL.oy* other)
    {
        var temp = *(long*)a;
        *(long*)a = *(long*)other;
        *(long*)other = temp;
    }

    internal static unsafe ATL.oy* ClearOyPointer(ATL.oy* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe void** AsVoidPointerPointer(ID2D1DeviceContext** pp)
    {
        return (void**)pp;
    }

    internal static unsafe void** AsVoidFactoryPointerPointer(IDWriteFactory** pp)
    {
        return (void**)pp;
    }

    /// <summary>
    /// Same checks and return codes as CopyMemorySafe, in the same order: zero size returns 0
    /// first, then null pointers give 22, then a short destination gives 34, and only then memmove
    /// runs.
    /// </summary>
    internal static unsafe int CopyMemoryChecked(void* _Destination, ulong _DestinationSize, void* _Source, ulong _SourceSize)
    {
        if (_SourceSize == 0)
        {
            return 0;
        } // nothing to do
        if (_Destination == null)
        {
            *_errno() = 22;
            _invalid_parameter_noinfo();
            return 22;
        }
        if (_Source == null)
        {
            *_errno() = 22;
            _invalid_parameter_noinfo();
            return 22;
        }
        if (_DestinationSize < _SourceSize)
        {
            *_errno() = 34;
            _invalid_parameter_noinfo();
            return 34;
        }
        memmove(_Destination, _Source, _SourceSize);
        return 0;
    }

    /// <summary>
    /// Forwards to etq, exactly like InitializeRuntime.
    /// </summary>
    internal static unsafe void InitializeRuntimeChecked()
    {
        etq();
    }

    internal static unsafe ATL.ox* ClearOxPointer(ATL.ox* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.pa* ClearPaPointer(ATL.pa* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe IStream* GetStream(ATL.oy* a)
    {
        return (IStream*)*(long*)a;
    }

    /// <summary>
    /// Returns the stored value of the ox slot typed as pb*, without changing the slot.
    /// </summary>
    internal static unsafe ATL.pb* GetPbHandle(ATL.ox* a)
    {
        return (ATL.pb*)*(long*)a;
    }

    /// <summary>
    /// Returns the stored HBITMAP. The slot keeps holding it.
    /// </summary>
    internal static unsafe HBITMAP__* GetBitmapHandle(WTL.pc* a)
    {
        return (HBITMAP__*)*(long*)a;
    }

    /// <summary>
    /// Calls GDI DeleteObject on the stored handle and zeroes the slot only when it returns
    /// nonzero, which means success. On failure the handle stays, so the call can be repeated.
    /// DeleteObject's result is returned unchanged. Unlike DeleteBitmapHandleIfSet, a zero slot is
    /// still passed to DeleteObject.
    /// </summary>
    internal static unsafe int DeleteBitmapHandle(WTL.pc* a)
    {
        var result = DeleteObject(*(long*)a);
        if (result != 0)
        {
            *(long*)a = 0L;
        }
        return result;
    }

    /// <summary>
    /// Skips the call when the slot is zero. Otherwise it deletes the handle and zeroes the slot on
    /// success, as DeleteBitmapHandle does, but discards the result.
    /// </summary>
    internal static unsafe void DeleteBitmapHandleIfSet(WTL.pc* a)
    {
        var handle = (ulong)*(long*)a;
        if (handle != 0 && DeleteObject(handle) != 0)
        {
            *(long*)a = 0L;
        }
    }

    /// <summary>
    /// Stores hBitmap in the slot, overwriting any handle already there without deleting it. The
    /// new handle is later released through DeleteBitmapHandle or DeleteBitmapHandleIfSet.
    /// </summary>
    internal static unsafe WTL.pc* AttachBitmapHandle(WTL.pc* a, HBITMAP__* hBitmap)
    {
        *(long*)a = (long)hBitmap;
        return a;
    }

    /// <summary>
    /// A second placement-new overload for another tag type. It also returns _Where unchanged and
    /// allocates nothing.
    /// </summary>
    internal static unsafe void* PlacementNew(ulong __unnamed000, void* _Where, ao.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static unsafe void ReleaseIteratorBase(std._Iterator_base0* a, void* A_0)
    {
    }

    /// <summary>
    /// Returns a unchanged and ignores the allocator and container arguments.
    /// </summary>
    internal static unsafe std._Fake_proxy_ptr_impl* ReturnFakeProxy(std._Fake_proxy_ptr_impl* a, std._Fake_allocator* A_0, std._Container_base0* A_1)
    {
        return a;
    }

    internal static unsafe void ReleaseFakeProxy(std._Fake_proxy_ptr_impl* a)
    {
    }

    /// <summary>
    /// Maps FontWeightBold to the bold weight and FontWeightLight to the light weight. Every other
    /// FontWeight value becomes the normal weight.
    /// </summary>
    internal static DWRITE_FONT_WEIGHT ToDWriteFontWeight(TextAttribute textAttribute)
    {
        if (textAttribute.FontWeight == FontWeight.FontWeightBold)
        {
            return DWRITE_FONT_WEIGHT.DWRITE_FONT_WEIGHT_BOLD;
        }
        return ((textAttribute.FontWeight != FontWeight.FontWeightLight) ? DWRITE_FONT_WEIGHT.DWRITE_FONT_WEIGHT_NORMAL : DWRITE_FONT_WEIGHT.DWRITE_FONT_WEIGHT_LIGHT);
    }

    /// <summary>
    /// Italic true gives the italic style and false gives the normal style; the oblique style is
    /// never produced.
    /// </summary>
    internal static DWRITE_FONT_STYLE ToDWriteFontStyle(TextAttribute textAttribute)
    {
        return textAttribute.Italic ? DWRITE_FONT_STYLE.DWRITE_FONT_STYLE_ITALIC : DWRITE_FONT_STYLE.DWRITE_FONT_STYLE_NORMAL;
    }

    /// <summary>
    /// Passes the same address to fwe as both std.sj* and std.st*, so both views must begin at the
    /// start of the pq object. ReleaseSaStorage makes the same call.
    /// </summary>
    internal static unsafe void SortPairs(std.pq* a)
    {
        fwe((std.sj*)a, (std.st*)a);
    }

    /// <summary>
    /// Passes the same address to fwc as both std.sh* and std.sr*. ReleaseRzStorage makes the
    /// identical call.
    /// </summary>
    internal static unsafe void SortRange(std.pr* a)
    {
        fwc((std.sh*)a, (std.sr*)a);
    }

    /// <summary>
    /// Runs flr, then deletes 160 bytes only when bit 0 of A_0 is set. For example, A_0 = 3 frees
    /// the memory because 3 &amp; 1 = 1, while A_0 = 2 leaves it.
    /// </summary>
    internal static unsafe void* DestroyDrawingDeviceImpl(DrawingDeviceImpl* a, uint A_0)
    {
        flr(a);
        if ((A_0 & 1) != 0)
        {
            delete((void*)a, 160ul);
        }
        return (void*)a;
    }

    /// <summary>
    /// True only when both bits of mask 5 (bits 0 and 2) are set. For example, flags 5 and 7 give
    /// true because 7 &amp; 5 = 5, while flags 1 and 4 give false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsInterlacedFrame(uint dwInterlaceFlags)
    {
        return ((dwInterlaceFlags & 5) == 5);
    }

    /// <summary>
    /// True when bit 0 is set and bit 2 is clear. For example, flags 1 and 3 give true because 3
    /// &amp; 5 = 1, while flag 5 gives false. So for any one flags value, this and
    /// IsInterlacedFrame are never both true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsTopFieldFirst(uint dwInterlaceFlags)
    {
        return ((dwInterlaceFlags & 5) == 1);
    }

    internal static unsafe ATL.qp* GetQpHandle(ATL.qo* a)
    {
        return (ATL.qp*)*(long*)a;
    }

    internal static unsafe ATL.qr* GetQrHandle(ATL.qq* a)
    {
        return (ATL.qr*)*(long*)a;
    }

    /// <summary>
    /// Reads the qq slot as IMediaSample2*. GetQrHandle returns the same 8 bytes typed as qr*.
    /// </summary>
    internal static unsafe IMediaSample2* GetMediaSample2(ATL.qq* a)
    {
        return (IMediaSample2*)*(long*)a;
    }

    internal static unsafe ATL.qt* GetQtHandle(ATL.qs* a)
    {
        return (ATL.qt*)*(long*)a;
    }

    internal static unsafe IImageRenderingResource* GetImageRenderingResource(ATL.qs* a)
    {
        return (IImageRenderingResource*)*(long*)a;
    }

    internal static unsafe ATL.qf* ClearQfPointer(ATL.qf* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe df_ImageDrawing.IGeometryShape** AsGeometryShapePointerPointer(ATL.qu* a)
    {
        return (df_ImageDrawing.IGeometryShape**)a;
    }

    internal static unsafe df_ImageDrawing.IGeometryShape* GetGeometryShape(ATL.qu* a)
    {
        return (df_ImageDrawing.IGeometryShape*)*(long*)a;
    }

    internal static unsafe ATL.qw* GetQwHandle(ATL.qv* a)
    {
        return (ATL.qw*)*(long*)a;
    }

    internal static unsafe ATL.qb* ClearQbPointer(ATL.qb* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.qy* GetQyHandle(ATL.qx* a)
    {
        return (ATL.qy*)*(long*)a;
    }

    internal static unsafe IMediaSample** AsMediaSamplePointerPointer(ATL.qx* a)
    {
        return (IMediaSample**)a;
    }

    internal static unsafe IMediaSample* GetMediaSample(ATL.qx* a)
    {
        return (IMediaSample*)*(long*)a;
    }

    internal static unsafe ATL.ra* GetRaHandle(ATL.qz* a)
    {
        return (ATL.ra*)*(long*)a;
    }

    internal static unsafe df_MixerSourcePlugIn.IImageTimelineObject* GetImageTimelineObject(ATL.qz* a)
    {
        return (df_MixerSourcePlugIn.IImageTimelineObject*)*(long*)a;
    }

    /// <summary>
    /// Reads the object's first 8 bytes as a pointer to a DWRITE_LINE_METRICS element.
    /// </summary>
    internal static unsafe DWRITE_LINE_METRICS* GetLineMetricsPointer(std.rb* a)
    {
        return (DWRITE_LINE_METRICS*)*(long*)a;
    }

    /// <summary>
    /// Computes element _Pos as the stored base plus _Pos * 8, so each element takes 8 bytes. For
    /// example, _Pos 3 on base 0x1000 gives 0x1018. There is no bounds check, so _Pos must be below
    /// the element count.
    /// </summary>
    internal static unsafe DWRITE_CLUSTER_METRICS* GetClusterMetricsAt(std.rc* a, ulong _Pos)
    {
        return (DWRITE_CLUSTER_METRICS*)((long)(_Pos * 8) + *(long*)a);
    }

    /// <summary>
    /// Passes the cluster-metrics storage to fsj.
    /// </summary>
    internal static unsafe void ReleaseClusterMetrics(std.rc* a)
    {
        fsj(a);
    }

    internal static unsafe std.rd* ReturnSelfPointer(std.rd* a)
    {
        return a;
    }

    /// <summary>
    /// Uses a 24-byte stride: _Pos 2 on base 0x1000 gives 0x1030. As with the other indexers, _Pos
    /// must stay below the element count.
    /// </summary>
    internal static unsafe DWRITE_LINE_METRICS* GetLineMetricsAt(std.re* a, ulong _Pos)
    {
        return (DWRITE_LINE_METRICS*)((long)(_Pos * 24) + *(long*)a);
    }

    /// <summary>
    /// Copies the base pointer stored in a into b and returns b, so b then refers to element 0.
    /// </summary>
    internal static unsafe std.rb* CopyLineMetricsPointer(std.re* a, std.rb* b)
    {
        *(long*)b = *(long*)a;
        return b;
    }

    /// <summary>
    /// Passes the line-metrics storage to fsk.
    /// </summary>
    internal static unsafe void ReleaseLineMetrics(std.re* a)
    {
        fsk(a);
    }

    internal static unsafe std.rf* ReturnRfPointer(std.rf* a)
    {
        return a;
    }

    internal static unsafe ATL.pz* ClearPzPointer(ATL.pz* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe IDWriteInlineObject** AsInlineObjectPointerPointer(ATL.rg* a)
    {
        return (IDWriteInlineObject**)a;
    }

    internal static unsafe IDWriteInlineObject* GetInlineObject(ATL.rg* a)
    {
        return (IDWriteInlineObject*)*(long*)a;
    }

    internal static unsafe ATL.py* ClearPyPointer(ATL.py* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.ri* GetRhHandle(ATL.rh* a)
    {
        return (ATL.ri*)*(long*)a;
    }

    internal static unsafe IDWriteTextLayout** AsTextLayoutPointerPointer(ATL.rh* a)
    {
        return (IDWriteTextLayout**)a;
    }

    internal static unsafe IDWriteTextLayout* GetTextLayout(ATL.rh* a)
    {
        return (IDWriteTextLayout*)*(long*)a;
    }

    internal static unsafe std.rj* AsPointVectorPointer(std.px* a)
    {
        return (std.rj*)a;
    }

    internal static unsafe void AssignPointRange(std.px* a, D2D_POINT_2F* A_0, D2D_POINT_2F* A_1)
    {
    }

    /// <summary>
    /// Uses an 8-byte stride per point. For example, _Pos 5 on base 0x2000 gives 0x2028, and no
    /// bounds check is made.
    /// </summary>
    internal static unsafe D2D_POINT_2F* GetPointAt(std.px* a, ulong _Pos)
    {
        return (D2D_POINT_2F*)((long)(_Pos * 8) + *(long*)a);
    }

    /// <summary>
    /// Passes the point storage to fsp.
    /// </summary>
    internal static unsafe void ReleasePointVector(std.px* a)
    {
        fsp(a);
    }

    internal static unsafe ATL.pw* ClearPwPointer(ATL.pw* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.rl* GetRlHandle(ATL.rk* a)
    {
        return (ATL.rl*)*(long*)a;
    }

    internal static unsafe ID2D1GeometrySink** AsGeometrySinkPointerPointer(ATL.rk* a)
    {
        return (ID2D1GeometrySink**)a;
    }

    internal static unsafe ATL.pu* ClearPuPointer(ATL.pu* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.rn* GetRnHandle(ATL.rm* a)
    {
        return (ATL.rn*)*(long*)a;
    }

    internal static unsafe ID2D1PathGeometry** AsPathGeometryPointerPointer(ATL.rm* a)
    {
        return (ID2D1PathGeometry**)a;
    }

    internal static unsafe ID2D1PathGeometry* GetPathGeometry(ATL.rm* a)
    {
        return (ID2D1PathGeometry*)*(long*)a;
    }

    internal static unsafe ATL.pt* ClearPtPointer(ATL.pt* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ID2D1Brush** AsBrushPointerPointer(ATL.ro* a)
    {
        return (ID2D1Brush**)a;
    }

    internal static unsafe ID2D1Brush* GetBrush(ATL.ro* a)
    {
        return (ID2D1Brush*)*(long*)a;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsKgEmpty(ATL.kg* a)
    {
        // Reports whether the kg slot is zero. GetTimelineObject returns the same value as
        // ITimelineObject*.
        return ((df_MixerSourcePlugIn.ITimelineObject*)*(long*)a == null);
    }

    internal static unsafe df_MixerSourcePlugIn.ITimelineObject* GetTimelineObject(ATL.kg* a)
    {
        return (df_MixerSourcePlugIn.ITimelineObject*)*(long*)a;
    }

    /// <summary>
    /// Reads the nz slot, the same slot GetSolidColorBrush reads, but types the value as rp*.
    /// </summary>
    internal static unsafe ATL.rp* GetRpHandle(ATL.nz* a)
    {
        return (ATL.rp*)*(long*)a;
    }

    /// <summary>
    /// Adds 32 bytes to the stored pointer and returns the address 32 bytes into whatever it points
    /// to, typed as rr*. The stored pointer must be non-null.
    /// </summary>
    internal static unsafe std.rr* GetRqEndPointer(std.rq* a)
    {
        return (std.rr*)(*(long*)a + 32);
    }

    /// <summary>
    /// Equal when both slots hold the same pointer value. The objects they point to are not
    /// compared.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsSameRs(std.rs* a, std.rs* _Right)
    {
        return ((std.rr*)*(long*)a == (std.rr*)*(long*)_Right);
    }

    internal static unsafe ATL.pn* ClearPnPointer(ATL.pn* a)
    {
        *(long*)a = 0L;
        return a;
    }

    /// <summary>
    /// Reads the stored stroke style and zeroes the slot before returning it. The slot no longer
    /// refers to the object, so the reference passes to the caller. A zero slot yields null.
    /// </summary>
    internal static unsafe ID2D1StrokeStyle* TakeStrokeStyle(ATL.ru* a)
    {
        long stroke;
        stroke = *(long*)a;
        *(long*)a = 0L;
        return (ID2D1StrokeStyle*)stroke;
    }

    internal static unsafe ID2D1StrokeStyle** AsStrokeStylePointerPointer(ATL.ru* a)
    {
        return (ID2D1StrokeStyle**)a;
    }

    internal static unsafe ID2D1StrokeStyle* GetStrokeStyle(ATL.ru* a)
    {
        return (ID2D1StrokeStyle*)*(long*)a;
    }

    /// <summary>
    /// Like GetRqEndPointer, this adds 32 bytes to the stored pointer, typed here as rw*.
    /// </summary>
    internal static unsafe std.rw* GetRvEndPointer(std.rv* a)
    {
        return (std.rw*)(*(long*)a + 32);
    }

    /// <summary>
    /// Compares only the two stored pointer values, as IsSameRs does.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsSameRx(std.rx* a, std.rx* _Right)
    {
        return ((std.rw*)*(long*)a == (std.rw*)*(long*)_Right);
    }

    internal static unsafe std.ry* AsRyPointer(std.qn* a)
    {
        return (std.ry*)a;
    }

    internal static unsafe void AssignMatrixRange(std.qn* a, D2D_MATRIX_3X2_F* A_0, D2D_MATRIX_3X2_F* A_1)
    {
    }

    internal static unsafe void ReleaseQnStorage(std.qn* a)
    {
        ftf(a);
    }

    /// <summary>
    /// Stores the result of fwb for the key into b and returns b. The rz object itself is left
    /// untouched.
    /// </summary>
    internal static unsafe std.rq* FindRqByKey(std.rz* a, std.rq* b, uint* _Keyval)
    {
        *(long*)b = fwb(a, _Keyval);
        return b;
    }

    /// <summary>
    /// Copies the first 8 bytes of the rz object into b and returns b.
    /// </summary>
    internal static unsafe std.rq* CopyRqPointer(std.rz* a, std.rq* b)
    {
        *(long*)b = *(long*)a;
        return b;
    }

    internal static unsafe void ReleaseRzStorage(std.rz* a)
    {
        fwc((std.sh*)a, (std.sr*)a);
    }

    /// <summary>
    /// Stores the result of fwd for the key into b and returns b, mirroring FindRqByKey for int
    /// keys.
    /// </summary>
    internal static unsafe std.rv* FindRvByKey(std.sa* a, std.rv* b, int* _Keyval)
    {
        *(long*)b = fwd(a, _Keyval);
        return b;
    }

    /// <summary>
    /// Copies the first 8 bytes of the sa object into b and returns b.
    /// </summary>
    internal static unsafe std.rv* CopyRvPointer(std.sa* a, std.rv* b)
    {
        *(long*)b = *(long*)a;
        return b;
    }

    internal static unsafe void ReleaseSaStorage(std.sa* a)
    {
        fwe((std.sj*)a, (std.st*)a);
    }

    internal static unsafe std.sb* AsSbPointer(std.ps* a)
    {
        return (std.sb*)a;
    }

    internal static unsafe void AssignDoubleRange(std.ps* a, double* A_0, double* A_1)
    {
    }

    internal static unsafe void ReleasePsStorage(std.ps* a)
    {
        // Passes the ps storage to ftn.
        ftn(a);
    }

    internal static unsafe ATL.po* ClearPoPointer(ATL.po* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.sd* GetScHandle(ATL.sc* a)
    {
        return (ATL.sd*)*(long*)a;
    }

    internal static unsafe ID2D1Factory** AsFactoryPointerPointer(ATL.sc* a)
    {
        return (ID2D1Factory**)a;
    }

    internal static unsafe ID2D1Factory* GetFactory(ATL.sc* a)
    {
        return (ID2D1Factory*)*(long*)a;
    }

    internal static unsafe ATL.qd* ClearQdPointer(ATL.qd* a)
    {
        *(long*)a = 0L;
        return a;
    }

    /// <summary>
    /// Same hand-off as TakeStrokeStyle: the stored sample pointer is returned and the slot is
    /// zeroed, so the slot no longer refers to it.
    /// </summary>
    internal static unsafe df_ImageDrawing.IImageSample* TakeImageSample(ATL.se* a)
    {
        var sample = *(long*)a;
        *(long*)a = 0L;
        return (df_ImageDrawing.IImageSample*)sample;
    }

    internal static unsafe ATL.sf* GetSfHandle(ATL.se* a)
    {
        return (ATL.sf*)*(long*)a;
    }

    internal static unsafe df_ImageDrawing.IImageSample** AsImageSamplePointerPointer(ATL.se* a)
    {
        return (df_ImageDrawing.IImageSample**)a;
    }

    internal static unsafe df_ImageDrawing.IImageSample* GetImageSample(ATL.se* a)
    {
        return (df_ImageDrawing.IImageSample*)*(long*)a;
    }

    /// <summary>
    /// Stores A_0 as the pointer and ignores A_1. The Set...Pointer helpers that follow do the same
    /// for their own types.
    /// </summary>
    internal static unsafe std.rb* SetLineMetricsPointer(std.rb* a, DWRITE_LINE_METRICS* A_0, std._Container_base0* A_1)
    {
        *(long*)a = (long)A_0;
        return a;
    }

    internal static unsafe std.rq* SetRqPointer(std.rq* a, std.sg* A_0, std.sh* A_1)
    {
        *(long*)a = (long)A_0;
        return a;
    }

    internal static unsafe std.rv* SetRvPointer(std.rv* a, std.si* A_0, std.sj* A_1)
    {
        *(long*)a = (long)A_0;
        return a;
    }

    internal static unsafe std.rs* SetRsPointer(std.rs* a, std.sg* A_0, std.sh* A_1)
    {
        *(long*)a = (long)A_0;
        return a;
    }

    internal static unsafe std.rx* SetRxPointer(std.rx* a, std.si* A_0, std.sj* A_1)
    {
        *(long*)a = (long)A_0;
        return a;
    }

    internal static unsafe std.rw* ReturnRwPointer(std.rw* _Val)
    {
        return _Val;
    }

    internal static unsafe std.rr* ReturnRrPointer(std.rr* _Val)
    {
        return _Val;
    }

    internal static unsafe ATL.qm* ClearQmPointer(ATL.qm* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.ql* ClearQlPointer(ATL.ql* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.qk* ClearQkPointer(ATL.qk* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.qu* ClearQuPointer(ATL.qu* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.qg* ClearQgPointer(ATL.qg* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.qx* ClearQxPointer(ATL.qx* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe ATL.qc* ClearQcPointer(ATL.qc* a)
    {
        *(long*)a = 0L;
        return a;
    }

    /// <summary>
    /// Moves the stored pointer forward by one 24-byte element, so 0x1000 becomes 0x1018. No end
    /// check is made; the caller must stop at the end of the range.
    /// </summary>
    internal static unsafe std.sm* AdvanceSmPointer(std.sm* a)
    {
        *(long*)a += 24;
        return a;
    }
}
