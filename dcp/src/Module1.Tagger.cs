/*
 * Connects native callers to managed objects and native memory blocks. Managed view models,
 * templates and listeners are kept reachable by GCHandles whose 64-bit values sit in the first
 * eight bytes of native handle slots. Create* or Set*Handle allocate a handle and store it, Get*
 * read its Target back with a cast, the retarget Set* methods change the target of an existing
 * handle, and Free* release it and zero the slot. A slot must therefore be filled before it is
 * read and freed once at the end. The Release* and Free* block methods pass raw pointers on to
 * other Module1 helpers or delete fixed-size buffers, while the player, shell item and property
 * store entry points return fixed values.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
    /// <summary>
    /// Reads the 64-bit GCHandle value from the first eight bytes of the slot and returns its
    /// Target cast to the retriever interface. A slot holding zero makes the GCHandle conversion
    /// throw InvalidOperationException, and a target of another type makes the cast throw
    /// InvalidCastException. A handle allocated with a null target returns null. The handle is
    /// neither freed nor changed.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static Renmevik.Model.Presenter.IPresenterItemTaggingTemplateListDataRetriever GetTemplateListRetriever(global::NativeHandle8W* handle)
    {
        nint address = new IntPtr(*(long*)handle);
        GCHandle gchandle = (GCHandle)address;
        return (Renmevik.Model.Presenter.IPresenterItemTaggingTemplateListDataRetriever)((GCHandle)(IntPtr)address).Target;
    }

    /// <summary>
    /// Deletes the 40-byte block only when _Dealloc is true. With false the call does nothing and
    /// the memory stays with its owner.
    /// </summary>
    internal unsafe static void FreeAtlBuffer(global::NativeLayouts.Layout40Block121* buffer, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
    {
        if (_Dealloc)
        {
            delete(buffer, 40UL);
        }
    }

    /// <summary>
    /// Same rule as FreeAtlBuffer: the 40-byte delete runs only when _Dealloc is true.
    /// </summary>
    internal unsafe static void FreeAtmBuffer(global::NativeLayouts.Layout40Block122* buffer, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
    {
        if (_Dealloc)
        {
            delete(buffer, 40UL);
        }
    }

    /// <summary>
    /// Reinterprets the handle as a Layout64Block94 pointer and passes it to knh, so it shares
    /// FreeAnfBlock's release path. The cast changes only the pointer type, not the address.
    /// </summary>
    internal unsafe static void FreeOdBlock(global::NativeLayouts.OdBlockHandle* block)
    {
        global::Module1.knh((global::NativeLayouts.Layout64Block94*)block);
    }

    internal unsafe static void FreeAnfBlock(global::NativeLayouts.Layout64Block94* block)
    {
        global::Module1.knh(block);
    }

    /// <summary>
    /// Same conditional 40-byte delete as FreeAtlBuffer. FreeAunBuffer and FreeAurBuffer below
    /// follow the same rule.
    /// </summary>
    internal unsafe static void FreeAueBuffer(global::NativeLayouts.AueBufferHandle* buffer, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
    {
        if (_Dealloc)
        {
            delete(buffer, 40UL);
        }
    }

    /// <summary>
    /// Returns HResultNotImplemented for every input and writes nothing to *ppsiItem, so callers
    /// must not read that out value.
    /// </summary>
    internal unsafe static int GetPublishItem(global::TaggingPanelPublishContext* context, global::NativeLayouts.NativeBlock24Part123* documents, global::IShellItem** ppsiItem)
    {
        return HResultNotImplemented;
    }

    internal unsafe static void FreeAunBuffer(global::NativeLayouts.AunBufferHandle* buffer, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
    {
        if (_Dealloc)
        {
            delete(buffer, 40UL);
        }
    }

    /// <summary>
    /// Reports 0.0 on every call and never reads job.
    /// </summary>
    internal unsafe static double GetPublishProgress(global::TaggingPanelPublishJob* job)
    {
        return 0.0;
    }

    internal unsafe static void FreeAurBuffer(global::NativeLayouts.AurBufferHandle* buffer, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
    {
        if (_Dealloc)
        {
            delete(buffer, 40UL);
        }
    }

    internal unsafe static int CreateTemplateShellItem(global::Renmevik.Library.Base.TaggingTemplateBasic doc, global::IShellItem** ppInstance)
    {
        global::DFShell.TaggingTemplateBasicShellItem* memory = (global::DFShell.TaggingTemplateBasicShellItem*)@new(24UL);
        // constructed stays false only if krg throws. In that case the finally block deletes the
        // 24 bytes before the exception leaves, and on success the memory belongs to the returned
        // item.
        bool constructed = false;
        global::DFShell.TaggingTemplateBasicShellItem* item;
        try
        {
            if (memory != null)
            {
                item = global::Module1.krg(memory, doc);
                constructed = true;
            }
            else
            {
                // When @new gives null, no object is built: *ppInstance is set to null yet the
                // method still returns 0, so callers check the pointer as well as the result.
                item = null;
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
            {
                delete(memory, 24UL);
            }
        }
        *ppInstance = (global::IShellItem*)item;
        return 0;
    }

    /// <summary>
    /// Same read path as GetTemplateListRetriever, cast to TaggingTemplateBasic. It does not free
    /// or change the handle, so the template stays reachable until FreeTemplateHandle runs.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static Renmevik.Library.Base.TaggingTemplateBasic GetTemplateFromHandle(global::NativeHandle8I* handle)
    {
        nint address = new IntPtr(*(long*)handle);
        GCHandle gchandle = (GCHandle)address;
        return (Renmevik.Library.Base.TaggingTemplateBasic)((GCHandle)(IntPtr)address).Target;
    }

    /// <summary>
    /// Frees the GCHandle so the template can be collected, then writes zero into the slot. A later
    /// Get or a second Free on the same slot finds zero and the GCHandle conversion throws
    /// InvalidOperationException, so each handle is freed exactly once.
    /// </summary>
    [DebuggerStepThrough, SecurityCritical]
    internal unsafe static void FreeTemplateHandle(global::NativeHandle8I* handle)
    {
        nint address = new IntPtr(*(long*)handle);
        GCHandle gchandle = (GCHandle)address;
        ((GCHandle)(IntPtr)address).Free();
        *(long*)handle = 0L;
    }

    /// <summary>
    /// Every property store getter from here to GetPropertyGuid returns HResultNotImplemented and
    /// leaves its out value unwritten. Callers must test the result before reading value.
    /// </summary>
    internal unsafe static int GetPropertyInt(global::DFShell.ShellPropertyStore* store, global::_tagpropertykey* key, int* value)
    {
        return HResultNotImplemented;
    }

    internal unsafe static int GetPropertyUInt(global::DFShell.ShellPropertyStore* store, global::_tagpropertykey* key, uint* value)
    {
        return HResultNotImplemented;
    }

    internal unsafe static int GetPropertyBool(global::DFShell.ShellPropertyStore* store, global::_tagpropertykey* key, int* value)
    {
        return HResultNotImplemented;
    }

    internal unsafe static int GetPropertyGuid(global::DFShell.ShellPropertyStore* store, global::_tagpropertykey* key, global::_GUID* value)
    {
        return HResultNotImplemented;
    }

    /// <summary>
    /// The PROPVARIANT behind value is not initialised or cleared here, so it keeps whatever the
    /// caller put in it.
    /// </summary>
    internal unsafe static int GetPropertyVariant(global::DFShell.ShellPropertyStore* store, global::_tagpropertykey* key, global::tagPROPVARIANT* value)
    {
        return HResultNotImplemented;
    }

    /// <summary>
    /// Returns HResultNotImplemented without reading bindContext.
    /// </summary>
    internal unsafe static int CommitPropertyBinding(global::DFShell.ShellPropertyStore* store, global::IBindCtx* bindContext)
    {
        return HResultNotImplemented;
    }

    /// <summary>
    /// This and the three GetPropertyStore variants below return HResultNotImplemented for any key,
    /// flags, interface id or source. *result is never written, so callers must not release it.
    /// </summary>
    internal unsafe static int GetPropertyStoreRaw(global::DFShell.ShellPropertyStore* store, global::_tagpropertykey* key, global::_GUID* interfaceId, void** result)
    {
        return HResultNotImplemented;
    }

    internal unsafe static int GetPropertyStoreWithFlags(global::DFShell.ShellPropertyStore* store, global::_tagpropertykey* key, uint keyCount, global::GETPROPERTYSTOREFLAGS flags, global::_GUID* interfaceId, void** result)
    {
        return HResultNotImplemented;
    }

    internal unsafe static int GetPropertyStoreFromContext(global::DFShell.ShellPropertyStore* store, global::GETPROPERTYSTOREFLAGS flags, global::IUnknown* source, global::_GUID* interfaceId, void** result)
    {
        return HResultNotImplemented;
    }

    internal unsafe static int GetPropertyStoreByFlags(global::DFShell.ShellPropertyStore* store, global::GETPROPERTYSTOREFLAGS flags, global::_GUID* interfaceId, void** result)
    {
        return HResultNotImplemented;
    }

    /// <summary>
    /// The shell item entry points from here to BindShellItemToHandler return
    /// HResultNotImplemented. None of them write order, attributes, name, parent or result.
    /// </summary>
    internal unsafe static int CompareShellItems(global::DFShell.ShellItemHandle* item, global::IShellItem* other, uint hint, int* order)
    {
        return HResultNotImplemented;
    }

    internal unsafe static int GetShellItemCount(global::DFShell.ShellItemHandle* item, uint mask, uint* attributes)
    {
        return HResultNotImplemented;
    }

    internal unsafe static int GetShellItemDisplayName(global::DFShell.ShellItemHandle* item, global::_SIGDN nameType, char** name)
    {
        return HResultNotImplemented;
    }

    internal unsafe static int GetParentShellItem(global::DFShell.ShellItemHandle* item, global::IShellItem** parent)
    {
        return HResultNotImplemented;
    }

    internal unsafe static int BindShellItemToHandler(global::DFShell.ShellItemHandle* item, global::IBindCtx* bindContext, global::_GUID* handlerId, global::_GUID* interfaceId, void** result)
    {
        return HResultNotImplemented;
    }

    /// <summary>
    /// ReleaseOi, ReleaseOg and ReleaseOh pass their pointer on to lol, lok and loj. ReleaseAxa,
    /// ReleaseAwz and ReleaseAwy at the end reach the same three helpers with the pointer already
    /// typed.
    /// </summary>
    internal unsafe static void ReleaseOi(global::NativeLayouts.OiHandle* block)
    {
        global::Module1.lol((global::NativeLayouts.Layout64Block110*)block);
    }

    internal unsafe static void ReleaseOg(global::NativeLayouts.OgHandle* block)
    {
        global::Module1.lok((global::NativeLayouts.Layout64Block111*)block);
    }

    internal unsafe static void ReleaseOh(global::NativeLayouts.OhHandle* block)
    {
        global::Module1.loj((global::NativeLayouts.Layout64Block112*)block);
    }

    /// <summary>
    /// Each ReleaseAv* method passes the same address twice, typed as two different layouts, to its
    /// own Module1 helper. No null check happens at this level.
    /// </summary>
    internal unsafe static void ReleaseAvc(global::NativeLayouts.NativeBlock16Part85* block)
    {
        global::Module1.lvh((global::NativeLayouts.pr*)block, (global::NativeLayouts.rv*)block);
    }

    internal unsafe static void ReleaseAvd(global::NativeLayouts.NativeBlock16Part83* block)
    {
        global::Module1.lvf((global::NativeLayouts.pu*)block, (global::NativeLayouts.ru*)block);
    }

    internal unsafe static void ReleaseAve(global::NativeLayouts.NativeBlock16Part82* block)
    {
        global::Module1.lvd((global::NativeLayouts.px*)block, (global::NativeLayouts.rt*)block);
    }

    internal unsafe static void ReleaseAvf(global::NativeLayouts.NativeBlock16Part84* block)
    {
        global::Module1.lvb((global::NativeLayouts.pz*)block, (global::NativeLayouts.rs*)block);
    }

    internal unsafe static void ReleaseAvh(global::NativeLayouts.NativeBlock16Part76* block)
    {
        global::Module1.luz((global::NativeLayouts.qb*)block, (global::NativeLayouts.rr*)block);
    }

    internal unsafe static void ReleaseAvi(global::NativeLayouts.NativeBlock16Part91* block)
    {
        global::Module1.lux((global::NativeLayouts.qd*)block, (global::NativeLayouts.rq*)block);
    }

    internal unsafe static void ReleaseAvj(global::NativeLayouts.NativeBlock16Part92* block)
    {
        global::Module1.luv((global::NativeLayouts.qf*)block, (global::NativeLayouts.rp*)block);
    }

    internal unsafe static void ReleaseAvk(global::NativeLayouts.NativeBlock16Part100* block)
    {
        global::Module1.lut((global::NativeLayouts.qh*)block, (global::NativeLayouts.ro*)block);
    }

    internal unsafe static void ReleaseAvl(global::NativeLayouts.NativeBlock16Part93* block)
    {
        global::Module1.lur((global::NativeLayouts.ql*)block, (global::NativeLayouts.rm*)block);
    }

    internal unsafe static void ReleaseAvm(global::NativeLayouts.NativeBlock16Part75* block)
    {
        global::Module1.lup((global::NativeLayouts.qn*)block, (global::NativeLayouts.rl*)block);
    }

    internal unsafe static void ReleaseAvn(global::NativeLayouts.NativeBlock16Part90* block)
    {
        global::Module1.lun((global::NativeLayouts.qp*)block, (global::NativeLayouts.rk*)block);
    }

    internal unsafe static void ReleaseAvo(global::NativeLayouts.NativeBlock16Part89* block)
    {
        global::Module1.lul((global::NativeLayouts.qr*)block, (global::NativeLayouts.rj*)block);
    }

    internal unsafe static void ReleaseAvp(global::NativeLayouts.NativeBlock16Part87* block)
    {
        global::Module1.luj((global::NativeLayouts.qt*)block, (global::NativeLayouts.ri*)block);
    }

    internal unsafe static void ReleaseAvq(global::NativeLayouts.NativeBlock16Part94* block)
    {
        global::Module1.luh((global::NativeLayouts.qv*)block, (global::NativeLayouts.rh*)block);
    }

    internal unsafe static void ReleaseAvr(global::NativeLayouts.NativeBlock16Part98* block)
    {
        global::Module1.luf((global::NativeLayouts.qx*)block, (global::NativeLayouts.rg*)block);
    }

    internal unsafe static void ReleaseAvs(global::NativeLayouts.NativeBlock16Part97* block)
    {
        global::Module1.lud((global::NativeLayouts.qz*)block, (global::NativeLayouts.rf*)block);
    }

    internal unsafe static void ReleaseAvt(global::NativeLayouts.NativeBlock16Part99* block)
    {
        global::Module1.lvj((global::NativeLayouts.pl*)block, (global::NativeLayouts.ry*)block);
    }

    internal unsafe static void ReleaseAvu(global::NativeLayouts.NativeBlock16Part88* block)
    {
        global::Module1.lub((global::NativeLayouts.rb*)block, (global::NativeLayouts.re*)block);
    }

    /// <summary>
    /// Passes both pointers unchanged to kvg, whereas OnPropertyChangedHandled below has an empty
    /// body.
    /// </summary>
    internal unsafe static void NotifyPropertyChanged(global::dcp.ManagedVideoPlayer* player, global::NativeLayouts.NativeString* propertyName)
    {
        global::Module1.kvg(player, propertyName);
    }

    /// <summary>
    /// Empty body: the call has no effect on player or propertyName. OnPlayerReset below is the
    /// same.
    /// </summary>
    internal unsafe static void OnPropertyChangedHandled(global::dcp.ManagedVideoPlayer* player, global::NativeLayouts.NativeString* propertyName)
    {
    }

    internal unsafe static void OnPlayerReset(global::dcp.ManagedVideoPlayer* player)
    {
    }

    /// <summary>
    /// Tests item against three presenter interfaces in a fixed order (match, then segment, then
    /// scene) and delegates to the first one it implements, passing 0 as the second argument. An
    /// item implementing both match and segment goes to jmk only.
    /// </summary>
    internal unsafe static int GetPresenterItemShellItem(global::dcp.ManagedVideoPlayer* player, Renmevik.Model.Presenter.IPresenterItem item, global::IShellItem** ppItem)
    {
        Renmevik.Model.Presenter.IPresenterItemMatch match = item as Renmevik.Model.Presenter.IPresenterItemMatch;
        if (match != null)
        {
            return global::Module1.jmk(match, 0L, ppItem);
        }
        Renmevik.Model.Presenter.IPresenterItemSegment segment = item as Renmevik.Model.Presenter.IPresenterItemSegment;
        if (segment != null)
        {
            return global::Module1.jji(segment, 0L, ppItem);
        }
        Renmevik.Model.Presenter.IPresenterItemScene scene = item as Renmevik.Model.Presenter.IPresenterItemScene;
        if (scene != null)
        {
            return global::Module1.jfi(scene, 0L, ppItem);
        }
        // Reached for a null item or one implementing none of the three interfaces. The negative
        // HRESULT marks failure and *ppItem is left unwritten.
        return -2147467259;
    }

    /// <summary>
    /// Returns false for every marker position and delta.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsNearMarker(global::dcp.ManagedVideoPlayer* player, long markerPosition, long maxDelta)
    {
        return false;
    }

    /// <summary>
    /// Writes 0 into *handicap, so handicap must point to writable memory.
    /// </summary>
    internal unsafe static void GetHandicap(global::dcp.ManagedVideoPlayer* player, long* handicap)
    {
        *handicap = 0L;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsMuted(global::dcp.ManagedVideoPlayer* player)
    {
        return false;
    }

    /// <summary>
    /// Both GetCommandAccelerator overloads, by numeric ID or by command string, return
    /// HResultNotImplemented and leave *accel unwritten.
    /// </summary>
    internal unsafe static int GetCommandAccelerator(global::dcp.ManagedVideoPlayer* player, global::_GUID* rguidGroup, uint nID, global::tagACCEL* accel)
    {
        return HResultNotImplemented;
    }

    internal unsafe static int GetCommandAccelerator(global::dcp.ManagedVideoPlayer* player, global::_GUID* rguidGroup, char* szCommandId, global::tagACCEL* accel)
    {
        return HResultNotImplemented;
    }

    /// <summary>
    /// Reports the player as ready on every call, so callers waiting for readiness proceed at once.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsReady(global::dcp.ManagedVideoPlayer* player)
    {
        return true;
    }

    /// <summary>
    /// SetCueIn, SetCueOut and SetLoopMode return 0 without storing anything, so GetLoopMode still
    /// reports LoopNone afterwards.
    /// </summary>
    internal unsafe static int SetCueIn(global::dcp.ManagedVideoPlayer* player, long cueIn)
    {
        return 0;
    }

    internal unsafe static int SetCueOut(global::dcp.ManagedVideoPlayer* player, long cueOut)
    {
        return 0;
    }

    internal unsafe static int SetLoopMode(global::dcp.ManagedVideoPlayer* player, global::df_io.IMediaControl.LoopMode loopMode)
    {
        return 0;
    }

    internal unsafe static global::df_io.IMediaControl.LoopMode GetLoopMode(global::dcp.ManagedVideoPlayer* player)
    {
        return global::df_io.IMediaControl.LoopMode.LoopNone;
    }

    /// <summary>
    /// Accepts only strictly positive rates. For example, 1.5 returns true, while 0.0, -1.0 and NaN
    /// return false because each comparison with 0.0 fails. Nothing is stored, so GetRate still
    /// returns 0.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool TrySetPlaybackRate(global::dcp.ManagedVideoPlayer* player, double rate)
    {
        return rate > 0.0;
    }

    /// <summary>
    /// Returns the fixed state code 7 for every player.
    /// </summary>
    internal unsafe static int GetPlayerState(global::dcp.ManagedVideoPlayer* player)
    {
        return 7;
    }

    /// <summary>
    /// Returns 0 and writes nothing into szBuffer, so the buffer keeps whatever it held before the
    /// call, whatever hres and bufferLength are.
    /// </summary>
    internal unsafe static int GetErrorText(global::dcp.ManagedVideoPlayer* player, int hres, char* szBuffer, int bufferLength)
    {
        return 0;
    }

    /// <summary>
    /// SetLightTheme, SetDisplayEnabled and Refresh have empty bodies, so nothing changes for the
    /// player.
    /// </summary>
    internal unsafe static void SetLightTheme(global::dcp.ManagedVideoPlayer* player, [MarshalAs(UnmanagedType.U1)] bool light)
    {
    }

    internal unsafe static void SetDisplayEnabled(global::dcp.ManagedVideoPlayer* player, [MarshalAs(UnmanagedType.U1)] bool enabled)
    {
    }

    internal unsafe static void Refresh(global::dcp.ManagedVideoPlayer* player)
    {
    }

    internal unsafe static int GetStatus(global::dcp.ManagedVideoPlayer* player)
    {
        return 0;
    }

    /// <summary>
    /// LoadDocument, OpenVideo, Close, SetVideoFilePath and the callback calls return 0 without
    /// reading their arguments. A later GetDuration, GetVideoSize or GetCallback therefore does not
    /// reflect them.
    /// </summary>
    internal unsafe static int LoadDocument(global::dcp.ManagedVideoPlayer* player, global::Renmevik.CoreDOM.IDocument* pDocument, long duration, long startPosition, global::df_ChannelIO.Ratio* streamRate)
    {
        return 0;
    }

    internal unsafe static int OpenVideo(global::dcp.ManagedVideoPlayer* player, global::NativeLayouts.NativeString* videoFilePath, global::NativeLayouts.NativeString* videoFilePathszIndexFilePath, global::df_ChannelIO.ICachedSourceInfo* pCachedSourceInfo, uint interlaceFlagsOverride, global::tagSIZE* aspectRatioOverride, global::df_ChannelIO.VideoOrientation videoOrientationOverride, global::df_ChannelIO.Ratio* videoStreamRateOverride, int rotateMode, [MarshalAs(UnmanagedType.U1)] bool flipVertical, [MarshalAs(UnmanagedType.U1)] bool flipHorizontal, long startPosition)
    {
        return 0;
    }

    internal unsafe static int Close(global::dcp.ManagedVideoPlayer* player)
    {
        return 0;
    }

    internal unsafe static int SetVideoFilePath(global::dcp.ManagedVideoPlayer* player, global::NativeLayouts.NativeString* videoFilePath)
    {
        return 0;
    }

    internal unsafe static int SetCallback(global::dcp.ManagedVideoPlayer* player, global::df_io.IVideoPlayerCallback* pVideoPlayerCB)
    {
        return 0;
    }

    /// <summary>
    /// Returns 0 but leaves *ppVideoPlayerCB unwritten, even after SetCallback.
    /// </summary>
    internal unsafe static int GetCallback(global::dcp.ManagedVideoPlayer* player, global::df_io.IVideoPlayerCallback** ppVideoPlayerCB)
    {
        return 0;
    }

    /// <summary>
    /// GetVideoSize, GetAudioFormat and GetFrameFormat return 0 and write none of their output
    /// pointers. The GetDuration to GetSpeed getters below all return 0.
    /// </summary>
    internal unsafe static int GetVideoSize(global::dcp.ManagedVideoPlayer* player, double* width, double* height)
    {
        return 0;
    }

    internal unsafe static int GetAudioFormat(global::dcp.ManagedVideoPlayer* player, ushort* nChannels, uint* nSamplesPerSec, ushort* wBitsPerSample)
    {
        return 0;
    }

    internal unsafe static int GetFrameFormat(global::dcp.ManagedVideoPlayer* player, global::df_MixerSourcePlugIn.IMixerSourceConfig.FrameType* frameType, global::df_ChannelIO.Ratio* streamRate)
    {
        return 0;
    }

    internal unsafe static int GetDuration(global::dcp.ManagedVideoPlayer* player)
    {
        return 0;
    }

    internal unsafe static int GetStartPosition(global::dcp.ManagedVideoPlayer* player)
    {
        return 0;
    }

    internal unsafe static int GetRate(global::dcp.ManagedVideoPlayer* player)
    {
        return 0;
    }

    internal unsafe static int GetVolume(global::dcp.ManagedVideoPlayer* player)
    {
        return 0;
    }

    internal unsafe static int GetBalance(global::dcp.ManagedVideoPlayer* player)
    {
        return 0;
    }

    internal unsafe static int GetSpeed(global::dcp.ManagedVideoPlayer* player)
    {
        return 0;
    }

    /// <summary>
    /// Empty body; the enableQualityControl flag is discarded.
    /// </summary>
    internal unsafe static void SetQualityControl(global::dcp.ManagedVideoPlayer* player, [MarshalAs(UnmanagedType.U1)] bool enableQualityControl)
    {
    }

    /// <summary>
    /// Both open variants that take only overrides return 0 and keep no state.
    /// </summary>
    internal unsafe static int OpenVideoWithOverrides(global::dcp.ManagedVideoPlayer* player, uint interlaceFlagsOverride, global::tagSIZE* aspectRatioOverride, global::df_ChannelIO.VideoOrientation videoOrientationOverride, global::df_ChannelIO.Ratio* videoStreamRateOverride, int rotateMode, [MarshalAs(UnmanagedType.U1)] bool flipVertical, [MarshalAs(UnmanagedType.U1)] bool flipHorizontal)
    {
        return 0;
    }

    internal unsafe static int OpenVideoAsync(global::dcp.ManagedVideoPlayer* player, uint interlaceFlagsOverride, global::tagSIZE* aspectRatioOverride, global::df_ChannelIO.VideoOrientation videoOrientationOverride, global::df_ChannelIO.Ratio* videoStreamRateOverride, int rotateMode, [MarshalAs(UnmanagedType.U1)] bool flipVertical, [MarshalAs(UnmanagedType.U1)] bool flipHorizontal)
    {
        return 0;
    }

    /// <summary>
    /// SetValueFlag stores nothing, so IsValueFlagSet keeps returning false after any call.
    /// </summary>
    internal unsafe static void SetValueFlag(global::dcp.ManagedVideoPlayer* player, [MarshalAs(UnmanagedType.U1)] bool value)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsValueFlagSet(global::dcp.ManagedVideoPlayer* player)
    {
        return false;
    }

    /// <summary>
    /// Auto is returned whatever SetLayoutMode received earlier.
    /// </summary>
    internal unsafe static global::df_io.IZoomControl.LayoutMode GetLayoutMode(global::dcp.ManagedVideoPlayer* player)
    {
        return global::df_io.IZoomControl.LayoutMode.Auto;
    }

    /// <summary>
    /// SetLayoutEnabled is a no-op, so IsLayoutEnabled reports false even after being set to true.
    /// </summary>
    internal unsafe static void SetLayoutEnabled(global::dcp.ManagedVideoPlayer* player, [MarshalAs(UnmanagedType.U1)] bool value)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsLayoutEnabled(global::dcp.ManagedVideoPlayer* player)
    {
        return false;
    }

    /// <summary>
    /// SetMuted is a no-op and IsMuted returns false, so the mute state never round-trips. The same
    /// holds for SetDisplayEnabled and IsDisplayEnabled.
    /// </summary>
    internal unsafe static void SetMuted(global::dcp.ManagedVideoPlayer* player, [MarshalAs(UnmanagedType.U1)] bool value)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsDisplayEnabled(global::dcp.ManagedVideoPlayer* player)
    {
        return false;
    }

    /// <summary>
    /// SetOwnerWindow and SetBackgroundColor have empty bodies. hWnd and the colour channels are
    /// not stored.
    /// </summary>
    internal unsafe static void SetOwnerWindow(global::dcp.ManagedVideoPlayer* player, global::HWND__* hWnd)
    {
    }

    internal unsafe static void SetBackgroundColor(global::dcp.ManagedVideoPlayer* player, double r, double g, double b, double a)
    {
    }

    /// <summary>
    /// Calls Win32 GetKeyState with key cast to int and returns true only when all three bits of
    /// the mask 28672 are set in the result. If any one of those bits is clear, the result is
    /// false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsKeyDown(uint key)
    {
        return (GetKeyState((int)key) & 28672) == 28672;
    }

    /// <summary>
    /// Writes 0.0 into both outputs, so x and y must be writable.
    /// </summary>
    internal unsafe static void GetOffset(global::dcp.ManagedVideoPlayer* player, double* x, double* y)
    {
        *x = 0.0;
        *y = 0.0;
    }

    internal unsafe static void SetLayoutMode(global::dcp.ManagedVideoPlayer* player, global::df_io.IZoomControl.LayoutMode value)
    {
    }

    /// <summary>
    /// context is received by value and discarded, and pSource is not stored.
    /// </summary>
    internal unsafe static void SetEventSource(global::dcp.ManagedVideoPlayer* player, global::Object* pSource, global::NativeLayouts.NativeBlock16Part70 context)
    {
    }

    /// <summary>
    /// Reports every track index as present, including negative ones.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool HasTrack(global::dcp.ManagedVideoPlayer* player, int trackIndex)
    {
        return true;
    }

    /// <summary>
    /// Passes callback to lmb before returning HResultNotImplemented, so the callback is handed on
    /// even though no overlay is set. rcOverlay is not read.
    /// </summary>
    internal unsafe static int SetOverlay(global::dcp.ManagedVideoPlayer* player, global::D2D_RECT_F* rcOverlay, global::NativeLayouts.OverlayCallback* callback)
    {
        global::Module1.lmb((global::NativeLayouts.Layout64Block88*)callback);
        return HResultNotImplemented;
    }

    /// <summary>
    /// This and the overlay, window and hit-test methods down to SetOverlayAnimated return
    /// HResultNotImplemented and change no state.
    /// </summary>
    internal unsafe static int SetOverlayPosition(global::dcp.ManagedVideoPlayer* player, global::D2D_POINT_2F* position)
    {
        return HResultNotImplemented;
    }

    internal unsafe static int ClearOverlay(global::dcp.ManagedVideoPlayer* player)
    {
        return HResultNotImplemented;
    }

    internal unsafe static int AttachWindow(global::dcp.ManagedVideoPlayer* player, global::HWND__* hWnd)
    {
        return HResultNotImplemented;
    }

    internal unsafe static int DetachWindow(global::dcp.ManagedVideoPlayer* player)
    {
        return HResultNotImplemented;
    }

    internal unsafe static int ShowOverlay(global::dcp.ManagedVideoPlayer* player)
    {
        return HResultNotImplemented;
    }

    internal unsafe static int HitTest(global::dcp.ManagedVideoPlayer* player, global::tagPOINT* pt)
    {
        return HResultNotImplemented;
    }

    internal unsafe static int HitTestDpi(global::dcp.ManagedVideoPlayer* player, global::tagPOINT* pt, uint dpi)
    {
        return HResultNotImplemented;
    }

    internal unsafe static int HideOverlay(global::dcp.ManagedVideoPlayer* player)
    {
        return HResultNotImplemented;
    }

    internal unsafe static int SetOverlayTint(global::dcp.ManagedVideoPlayer* player, uint rgb, float alpha)
    {
        return HResultNotImplemented;
    }

    internal unsafe static int SetOverlayAnimated(global::dcp.ManagedVideoPlayer* player, [MarshalAs(UnmanagedType.U1)] bool animate)
    {
        return HResultNotImplemented;
    }

    /// <summary>
    /// Passes callbackHandle on to lma; player is not read.
    /// </summary>
    internal unsafe static void SetCallbackHandle(global::dcp.ManagedVideoPlayer* player, global::NativeLayouts.NativeBlock24Part134* callbackHandle)
    {
        global::Module1.lma(callbackHandle);
    }

    /// <summary>
    /// ReleaseAvw and ReleaseAvv below pass their blocks on to lmc and lmd unchanged.
    /// </summary>
    internal unsafe static void ReleaseAvw(global::NativeLayouts.NativeBlock24Part129* block)
    {
        global::Module1.lmc(block);
    }

    internal unsafe static void ReleaseAvv(global::NativeLayouts.NativeBlock24F* block)
    {
        global::Module1.lmd(block);
    }

    /// <summary>
    /// Same free-and-zero sequence as FreeTemplateHandle, applied to the playback controls slot.
    /// </summary>
    [DebuggerStepThrough, SecurityCritical]
    internal unsafe static void FreePlaybackControlsHandle(global::PlaybackControlsHandle* handle)
    {
        nint address = new IntPtr(*(long*)handle);
        GCHandle gchandle = (GCHandle)address;
        ((GCHandle)(IntPtr)address).Free();
        *(long*)handle = 0L;
    }

    /// <summary>
    /// Allocates a new normal GCHandle for t, which keeps t reachable until the handle is freed,
    /// and writes its value into the slot. The slot's previous contents are overwritten without
    /// being read or freed. The method returns the pointer it was given, so calls can be chained.
    /// </summary>
    internal unsafe static global::PlaybackControlsHandle* SetPlaybackControlsHandle(global::PlaybackControlsHandle* handle, Renmevik.ViewModel.Tagger.IPlaybackControlsViewModel t)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(t);
        *(long*)handle = (long)value.ToPointer();
        return handle;
    }

    /// <summary>
    /// Frees the search view model handle and zeroes the slot, so it must follow SetSearchHandle
    /// exactly once.
    /// </summary>
    [DebuggerStepThrough, SecurityCritical]
    internal unsafe static void FreeSearchHandle(global::SearchViewModelHandle* handle)
    {
        nint address = new IntPtr(*(long*)handle);
        GCHandle gchandle = (GCHandle)address;
        ((GCHandle)(IntPtr)address).Free();
        *(long*)handle = 0L;
    }

    /// <summary>
    /// Same allocate-and-store steps as SetPlaybackControlsHandle, for the search view model.
    /// </summary>
    internal unsafe static global::SearchViewModelHandle* SetSearchHandle(global::SearchViewModelHandle* handle, Renmevik.ViewModel.Session.ISearchViewModel t)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(t);
        *(long*)handle = (long)value.ToPointer();
        return handle;
    }

    /// <summary>
    /// Same read path as GetTemplateListRetriever, cast to the navigator view model interface.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static Renmevik.ViewModel.Tagger.IPresenterItemNavigatorViewModel GetNavigatorViewModel(global::NavigatorHandle* handle)
    {
        nint address = new IntPtr(*(long*)handle);
        GCHandle gchandle = (GCHandle)address;
        return (Renmevik.ViewModel.Tagger.IPresenterItemNavigatorViewModel)((GCHandle)(IntPtr)address).Target;
    }

    [DebuggerStepThrough, SecurityCritical]
    internal unsafe static void FreeNavigatorHandle(global::NavigatorHandle* handle)
    {
        nint address = new IntPtr(*(long*)handle);
        GCHandle gchandle = (GCHandle)address;
        ((GCHandle)(IntPtr)address).Free();
        *(long*)handle = 0L;
    }

    /// <summary>
    /// Allocates and stores a new handle like SetPlaybackControlsHandle, and FreeNavigatorHandle
    /// above releases it.
    /// </summary>
    internal unsafe static global::NavigatorHandle* SetNavigatorHandle(global::NavigatorHandle* handle, Renmevik.ViewModel.Tagger.IPresenterItemNavigatorViewModel t)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(t);
        *(long*)handle = (long)value.ToPointer();
        return handle;
    }

    [DebuggerStepThrough, SecurityCritical]
    internal unsafe static void FreeTaggingHandle(global::TaggingHandle* handle)
    {
        nint address = new IntPtr(*(long*)handle);
        GCHandle gchandle = (GCHandle)address;
        ((GCHandle)(IntPtr)address).Free();
        *(long*)handle = 0L;
    }

    /// <summary>
    /// Same allocate-and-store steps, for the tagging view model, which FreeTaggingHandle above
    /// releases.
    /// </summary>
    internal unsafe static global::TaggingHandle* SetTaggingHandle(global::TaggingHandle* handle, Renmevik.ViewModel.Tagger.ITaggingViewModel t)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(t);
        *(long*)handle = (long)value.ToPointer();
        return handle;
    }

    /// <summary>
    /// Returns the receiver currently targeted by the slot's handle. The result is null between
    /// CreateEditMeasureHandle and the first SetEditMeasureReceiver.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static global::dcp.EditReferenceMeasureEventReceiver GetEditMeasureReceiver(global::EditMeasureHandle* handle)
    {
        nint address = new IntPtr(*(long*)handle);
        GCHandle gchandle = (GCHandle)address;
        return (global::dcp.EditReferenceMeasureEventReceiver)((GCHandle)(IntPtr)address).Target;
    }

    /// <summary>
    /// Retargets the GCHandle already in the slot instead of allocating one, so the slot value
    /// stays the same and the old target becomes collectable. The slot must hold a live handle,
    /// normally from CreateEditMeasureHandle, because a zero slot makes the conversion throw
    /// InvalidOperationException.
    /// </summary>
    [DebuggerStepThrough, SecurityCritical]
    internal unsafe static global::EditMeasureHandle* SetEditMeasureReceiver(global::EditMeasureHandle* handle, global::dcp.EditReferenceMeasureEventReceiver t)
    {
        nint address = new IntPtr(*(long*)handle);
        GCHandle gchandle = (GCHandle)address;
        // GCHandle is a struct, but its target lives in the runtime's handle table. Setting it on
        // this local copy therefore changes what every reader of the slot sees.
        gchandle.Target = t;
        return handle;
    }

    [DebuggerStepThrough, SecurityCritical]
    internal unsafe static void FreeEditMeasureHandle(global::EditMeasureHandle* handle)
    {
        nint address = new IntPtr(*(long*)handle);
        GCHandle gchandle = (GCHandle)address;
        ((GCHandle)(IntPtr)address).Free();
        *(long*)handle = 0L;
    }

    /// <summary>
    /// Allocates a handle with a null target, so the slot becomes non-zero and can be retargeted
    /// later. Calling it on a slot that already holds a handle overwrites that value without
    /// freeing it.
    /// </summary>
    [DebuggerStepThrough, SecuritySafeCritical]
    internal unsafe static global::EditMeasureHandle* CreateEditMeasureHandle(global::EditMeasureHandle* handle)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(null);
        *(long*)handle = (long)value.ToPointer();
        return handle;
    }

    /// <summary>
    /// Passes the block on to lmi unchanged.
    /// </summary>
    internal unsafe static void ReleaseAwb(global::NativeLayouts.NativeBlock24C* block)
    {
        global::Module1.lmi(block);
    }

    /// <summary>
    /// Clears the slot only when it held a non-zero cursor and DestroyCursor reported success. A
    /// failed destroy leaves the value in place, and an empty slot skips the Win32 call entirely.
    /// </summary>
    internal unsafe static void DestroyCursorHandle(global::WTL.CursorHandle* handle)
    {
        ulong cursor = (ulong)(*(long*)handle);
        if (cursor != 0UL && Module1.DestroyCursor((HICON__*)(void*)cursor) != 0)
        {
            *(long*)handle = 0L;
        }
    }

    /// <summary>
    /// Reads the listener through the slot's handle. The result is null until SetUiEventListener
    /// gives the handle a target.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static Renmevik.ViewModel.Tagger.IUIEventListener GetUiEventListener(global::UiEventHandle* handle)
    {
        nint address = new IntPtr(*(long*)handle);
        GCHandle gchandle = (GCHandle)address;
        return (Renmevik.ViewModel.Tagger.IUIEventListener)((GCHandle)(IntPtr)address).Target;
    }

    /// <summary>
    /// Same retarget steps as SetEditMeasureReceiver. The slot must already hold a handle from
    /// CreateUiEventHandle.
    /// </summary>
    [DebuggerStepThrough, SecurityCritical]
    internal unsafe static global::UiEventHandle* SetUiEventListener(global::UiEventHandle* handle, Renmevik.ViewModel.Tagger.IUIEventListener t)
    {
        nint address = new IntPtr(*(long*)handle);
        GCHandle gchandle = (GCHandle)address;
        gchandle.Target = t;
        return handle;
    }

    [DebuggerStepThrough, SecurityCritical]
    internal unsafe static void FreeUiEventHandle(global::UiEventHandle* handle)
    {
        nint address = new IntPtr(*(long*)handle);
        GCHandle gchandle = (GCHandle)address;
        ((GCHandle)(IntPtr)address).Free();
        *(long*)handle = 0L;
    }

    /// <summary>
    /// Creates the null-target handle that SetUiEventListener expects to find; FreeUiEventHandle
    /// ends its lifetime.
    /// </summary>
    [DebuggerStepThrough, SecuritySafeCritical]
    internal unsafe static global::UiEventHandle* CreateUiEventHandle(global::UiEventHandle* handle)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(null);
        *(long*)handle = (long)value.ToPointer();
        return handle;
    }

    /// <summary>
    /// GetDrawingViewModelRef below runs exactly the same steps. Both return the live target
    /// object, not a copy.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static Renmevik.ViewModel.Tagger.IDrawingViewModel GetDrawingViewModel(global::DrawingHandle* handle)
    {
        nint address = new IntPtr(*(long*)handle);
        GCHandle gchandle = (GCHandle)address;
        return (Renmevik.ViewModel.Tagger.IDrawingViewModel)((GCHandle)(IntPtr)address).Target;
    }

    [SecuritySafeCritical]
    internal unsafe static Renmevik.ViewModel.Tagger.IDrawingViewModel GetDrawingViewModelRef(global::DrawingHandle* handle)
    {
        nint address = new IntPtr(*(long*)handle);
        GCHandle gchandle = (GCHandle)address;
        return (Renmevik.ViewModel.Tagger.IDrawingViewModel)((GCHandle)(IntPtr)address).Target;
    }

    /// <summary>
    /// Changes the target of the handle already in the slot. Unlike SetDrawingHandle, no new handle
    /// is allocated and the slot value does not change.
    /// </summary>
    [DebuggerStepThrough, SecurityCritical]
    internal unsafe static global::DrawingHandle* SetDrawingViewModel(global::DrawingHandle* handle, Renmevik.ViewModel.Tagger.IDrawingViewModel t)
    {
        nint address = new IntPtr(*(long*)handle);
        GCHandle gchandle = (GCHandle)address;
        gchandle.Target = t;
        return handle;
    }

    [DebuggerStepThrough, SecurityCritical]
    internal unsafe static void FreeDrawingHandle(global::DrawingHandle* handle)
    {
        nint address = new IntPtr(*(long*)handle);
        GCHandle gchandle = (GCHandle)address;
        ((GCHandle)(IntPtr)address).Free();
        *(long*)handle = 0L;
    }

    /// <summary>
    /// Two ways to fill a drawing slot: SetDrawingHandle allocates with t as the target, and
    /// CreateEmptyDrawingHandle below allocates with null. Either is followed by
    /// SetDrawingViewModel to change the target and FreeDrawingHandle to release it.
    /// </summary>
    internal unsafe static global::DrawingHandle* SetDrawingHandle(global::DrawingHandle* handle, Renmevik.ViewModel.Tagger.IDrawingViewModel t)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(t);
        *(long*)handle = (long)value.ToPointer();
        return handle;
    }

    [DebuggerStepThrough, SecuritySafeCritical]
    internal unsafe static global::DrawingHandle* CreateEmptyDrawingHandle(global::DrawingHandle* handle)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(null);
        *(long*)handle = (long)value.ToPointer();
        return handle;
    }

    /// <summary>
    /// GetTaggerViewModel and GetTaggerViewModelRef run identical steps. ReplaceTaggerViewModel
    /// uses the Ref form.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static Renmevik.ViewModel.Tagger.TaggerViewModel GetTaggerViewModel(global::TaggerHandle* handle)
    {
        nint address = new IntPtr(*(long*)handle);
        GCHandle gchandle = (GCHandle)address;
        return (Renmevik.ViewModel.Tagger.TaggerViewModel)((GCHandle)(IntPtr)address).Target;
    }

    [SecuritySafeCritical]
    internal unsafe static Renmevik.ViewModel.Tagger.TaggerViewModel GetTaggerViewModelRef(global::TaggerHandle* handle)
    {
        nint address = new IntPtr(*(long*)handle);
        GCHandle gchandle = (GCHandle)address;
        return (Renmevik.ViewModel.Tagger.TaggerViewModel)((GCHandle)(IntPtr)address).Target;
    }

    [DebuggerStepThrough, SecurityCritical]
    internal unsafe static void FreeTaggerHandle(global::TaggerHandle* handle)
    {
        nint address = new IntPtr(*(long*)handle);
        GCHandle gchandle = (GCHandle)address;
        ((GCHandle)(IntPtr)address).Free();
        *(long*)handle = 0L;
    }

    /// <summary>
    /// Allocates a fresh handle for t and stores it, overwriting the slot without freeing any
    /// handle it held.
    /// </summary>
    internal unsafe static global::TaggerHandle* SetTaggerHandle(global::TaggerHandle* handle, Renmevik.ViewModel.Tagger.TaggerViewModel t)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(t);
        *(long*)handle = (long)value.ToPointer();
        return handle;
    }

    /// <summary>
    /// Retargets the existing tagger handle; ReplaceTaggerViewModel relies on this to swap models
    /// without changing the slot value.
    /// </summary>
    [DebuggerStepThrough, SecurityCritical]
    internal unsafe static global::TaggerHandle* SetTaggerViewModelHandleTarget(global::TaggerHandle* handle, Renmevik.ViewModel.Tagger.TaggerViewModel t)
    {
        nint address = new IntPtr(*(long*)handle);
        GCHandle gchandle = (GCHandle)address;
        gchandle.Target = t;
        return handle;
    }

    /// <summary>
    /// Swaps the view model behind a tagger handle and disposes the one it replaces. The wrapper
    /// pointer is read as a TaggerHandle, so its first eight bytes must hold the GCHandle value.
    /// Passing the instance already stored does nothing. Passing null disposes the current model
    /// and leaves the handle with a null target.
    /// </summary>
    internal unsafe static void ReplaceTaggerViewModel(global::msclr.TaggerHandleWrapper* wrapper, Renmevik.ViewModel.Tagger.TaggerViewModel _new_ptr)
    {
        // The comparison is by reference through object casts, so an overloaded equality operator
        // on TaggerViewModel cannot affect the decision.
        if ((object)Module1.GetTaggerViewModelRef((TaggerHandle*)wrapper) != (object)_new_ptr)
        {
            bool hasCurrent = Module1.GetTaggerViewModelRef((TaggerHandle*)wrapper) != null;
            if (hasCurrent)
            {
                // Dispose runs before the retarget, so the old model is torn down while the handle
                // still points at it.
                Renmevik.ViewModel.Tagger.TaggerViewModel taggerViewModel = Module1.GetTaggerViewModelRef((TaggerHandle*)wrapper);
                bool flag = taggerViewModel != null;
                if (flag)
                {
                    ((IDisposable)taggerViewModel).Dispose();
                }
            }
            // Retargets the existing handle rather than allocating a new one, so the slot value
            // held by native code stays valid.
            Module1.SetTaggerViewModelHandleTarget((TaggerHandle*)wrapper, _new_ptr);
        }
    }

    /// <summary>
    /// ReleaseAwy and the two methods below take the already typed block that ReleaseOh, ReleaseOg
    /// and ReleaseOi cast to, ending in loj, lok and lol.
    /// </summary>
    internal unsafe static void ReleaseAwy(global::NativeLayouts.Layout64Block112* block)
    {
        global::Module1.loj(block);
    }

    internal unsafe static void ReleaseAwz(global::NativeLayouts.Layout64Block111* block)
    {
        global::Module1.lok(block);
    }

    internal unsafe static void ReleaseAxa(global::NativeLayouts.Layout64Block110* block)
    {
        global::Module1.lol(block);
    }
}
