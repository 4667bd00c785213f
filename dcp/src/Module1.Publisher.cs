/*
 * Connects native structures to managed view models and callbacks by storing a GCHandle's address
 * in the first eight bytes of each native handle struct. An Alloc method writes that address,
 * Get/Read methods turn it back into the typed target, Set methods swap the target in place, and
 * Free methods release the handle and zero the slot. Replace methods combine a read, a dispose of
 * the old target and a set. Most shell-item and property-store entry points return a fixed failure
 * HRESULT or, for attributes, grant only the read-only bit. The rest are native-memory helpers for
 * standard-library style containers, ATL strings and bounds-checked copying, plus builders for
 * Facebook and Twitter sharing URLs.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using ATL;
using Renmevik.Model.Presenter;
using Renmevik.ViewModel.Publisher;
using Renmevik.ViewModel.Tagger;
using EvnoVel;
using msclr;
using NativeLayouts;

internal partial class Module1
{
    /// <summary>
    /// Standard COM E_OUTOFMEMORY HRESULT. The literal exceeds int.MaxValue, so unchecked is needed
    /// to store it as a negative int.
    /// </summary>
    private const int HResultOutOfMemory = unchecked((int)0x8007000E);
    /// <summary>
    /// Shell attribute bit SFGAO_READONLY, the only attribute the uploadable channel and collection
    /// items can report.
    /// </summary>
    private const uint SfgaoReadOnly = 0x40000u;
    /// <summary>
    /// C runtime errno codes EINVAL and ERANGE, which CopyMemorySafe both writes to errno and
    /// returns.
    /// </summary>
    private const int ErrnoInvalidArgument = 22;
    private const int ErrnoRange = 34;

    /// <summary>
    /// Returns the invalid-argument HRESULT for every key and never writes value, so callers must
    /// not read value after this call.
    /// </summary>
    internal static unsafe int GetTaggingTemplatePropertyValue(PITaggingTemplateShellItem* item, _tagpropertykey* key, uint* value)
    {
        return HResultInvalidArgument;
    }

    [SecuritySafeCritical]
    internal static unsafe IPresenterItemTaggingTemplate GetPresenterTemplateFromHandle(NativeHandle8V* handle)
    {
        // The native struct's first eight bytes hold the IntPtr form of a GCHandle. FromIntPtr
        // throws if that slot is zero, as it is after FreePresenterTemplateHandle.
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        // The cast throws InvalidCastException if the handle holds some other type. A null target
        // casts to null.
        return (IPresenterItemTaggingTemplate)gcHandle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe IPresenterItemTaggingTemplate ReadPresenterTemplateFromHandle(NativeHandle8V* handle)
    {
        // Reads the same slot and casts the same way as GetPresenterTemplateFromHandle, so both
        // return the same object.
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        return (IPresenterItemTaggingTemplate)gcHandle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreePresenterTemplateHandle(NativeHandle8V* handle)
    {
        // Free releases the handle so its target can be collected. Zeroing the slot afterwards
        // makes a later Get or Free on this struct throw in FromIntPtr rather than reuse a
        // released handle value.
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        gcHandle.Free();
        *(long*)handle = 0L;
    }

    /// <summary>
    /// Like every property-store getter in this group, this reports not implemented and never
    /// writes through the output pointer, whatever the key.
    /// </summary>
    internal static unsafe int GetPropertyStoreInt32(PropertyStoreShellItem* item, _tagpropertykey* key, int* value)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetPropertyStoreUInt64(PropertyStoreShellItem* item, _tagpropertykey* key, ulong* value)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetPropertyStoreUInt32(PropertyStoreShellItem* item, _tagpropertykey* key, uint* value)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetPropertyStoreString(PropertyStoreShellItem* item, _tagpropertykey* key, char** value)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetPropertyStoreBoolean(PropertyStoreShellItem* item, _tagpropertykey* key, int* value)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetPropertyStoreFileTime(PropertyStoreShellItem* item, _tagpropertykey* key, _FILETIME* value)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetPropertyStoreGuid(PropertyStoreShellItem* item, _tagpropertykey* key, _GUID* value)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetPropertyStoreVariant(PropertyStoreShellItem* item, _tagpropertykey* key, tagPROPVARIANT* value)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetPropertyStoreBindContext(PropertyStoreShellItem* item, IBindCtx* bindContext)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetPropertyStoreInterface(PropertyStoreShellItem* item, _tagpropertykey* key, _GUID* interfaceId, void** result)
    {
        return HResultNotImplemented;
    }

    /// <summary>
    /// keys and keyCount are not read, so the call fails the same way for an empty or non-empty key
    /// list.
    /// </summary>
    internal static unsafe int GetPropertyStoreWithFlags(PropertyStoreShellItem* item, _tagpropertykey* keys, uint keyCount, GETPROPERTYSTOREFLAGS flags, _GUID* interfaceId, void** result)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetPropertyStoreFromUnknown(PropertyStoreShellItem* item, GETPROPERTYSTOREFLAGS flags, IUnknown* createObject, _GUID* interfaceId, void** result)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetPropertyStoreFromGuid(PropertyStoreShellItem* item, GETPROPERTYSTOREFLAGS flags, _GUID* interfaceId, void** result)
    {
        return HResultNotImplemented;
    }

    /// <summary>
    /// This and the other name-source members return not implemented without setting order,
    /// attributes, name, parent or result.
    /// </summary>
    internal static unsafe int CompareShellItemOrder(ShellItemNameSource* item, IShellItem* other, uint hint, int* order)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetNameSourceAttributes(ShellItemNameSource* item, uint mask, uint* attributes)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetNameSourceDisplayName(ShellItemNameSource* item, _SIGDN nameType, char** name)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetNameSourceParent(ShellItemNameSource* item, IShellItem** parent)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int BindNameSourceToObject(ShellItemNameSource* item, IBindCtx* bindContext, _GUID* handlerId, _GUID* interfaceId, void** result)
    {
        return HResultNotImplemented;
    }

    /// <summary>
    /// Destructor-style helper. The 16-byte block goes to operator delete only when _Dealloc is
    /// true. With false nothing happens and the owner of the storage keeps it.
    /// </summary>
    internal static unsafe void DisposeStdWStringStorage(Layout16Block55* block, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
    {
        if (_Dealloc)
        {
            OperatorDelete((void*)block, 16ul);
        }
    }

    internal static unsafe void DisposeStdStringStorage(Layout16Block52* block, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
    {
        if (_Dealloc)
        {
            OperatorDelete((void*)block, 16ul);
        }
    }

    /// <summary>
    /// Parent lookup and binding for the uploadable channel item report not implemented and leave
    /// ppsi and ppv untouched.
    /// </summary>
    internal static unsafe int GetUploadableChannelParentItem(PIUploadableChannelShellItem* item, IShellItem** ppsi)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int BindUploadableChannelToObject(PIUploadableChannelShellItem* item, IBindCtx* pbc, _GUID* bhid, _GUID* riid, void** ppv)
    {
        return HResultNotImplemented;
    }

    /// <summary>
    /// Grants at most the read-only bit: the mask keeps only SFGAO_READONLY from the requested
    /// bits, so no other attribute is ever reported.
    /// </summary>
    internal static unsafe int GetUploadableChannelAttributes(PIUploadableChannelShellItem* item, uint requested, uint* attributes)
    {
        uint granted = requested & SfgaoReadOnly;
        *attributes = granted;
        // Returns 1 (S_FALSE) when some requested bit was not granted and 0 (S_OK) when all were.
        // Requested 0x40004 gives granted 0x40000 and returns 1. Requested 0x40000 returns 0.
        // Requested 0 gives granted 0 and returns 0.
        return (granted & requested) != requested ? 1 : 0;
    }

    [SecuritySafeCritical]
    internal static unsafe IUploadableChannelViewModel GetUploadableChannelViewModel(UploadableChannelHandle* handle)
    {
        // Uses the same slot layout as the other handle readers, with the target cast to the
        // channel view model interface.
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        return (IUploadableChannelViewModel)gcHandle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe IUploadableChannelViewModel ReadUploadableChannelViewModelHandle(UploadableChannelHandle* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        return (IUploadableChannelViewModel)gcHandle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeUploadableChannelHandle(UploadableChannelHandle* handle)
    {
        // Releases the channel handle, then zeroes the slot so the struct no longer names a live
        // handle.
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        gcHandle.Free();
        *(long*)handle = 0L;
    }

    /// <summary>
    /// The channel property-store getters mirror the generic ones above and return not implemented
    /// for every key, with outputs unwritten.
    /// </summary>
    internal static unsafe int GetChannelPropertyStoreInt32(ChannelPropertyStoreItem* item, _tagpropertykey* key, int* value)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetChannelPropertyStoreUInt32(ChannelPropertyStoreItem* item, _tagpropertykey* key, uint* value)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetChannelPropertyStoreBoolean(ChannelPropertyStoreItem* item, _tagpropertykey* key, int* value)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetChannelPropertyStoreFileTime(ChannelPropertyStoreItem* item, _tagpropertykey* key, _FILETIME* value)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetChannelPropertyStoreGuid(ChannelPropertyStoreItem* item, _tagpropertykey* key, _GUID* value)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetChannelPropertyStoreVariant(ChannelPropertyStoreItem* item, _tagpropertykey* key, tagPROPVARIANT* value)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetChannelPropertyStoreBindContext(ChannelPropertyStoreItem* item, IBindCtx* bindContext)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetChannelPropertyStoreInterface(ChannelPropertyStoreItem* item, _tagpropertykey* key, _GUID* interfaceId, void** result)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetChannelPropertyStoreWithFlags(ChannelPropertyStoreItem* item, _tagpropertykey* keys, uint keyCount, GETPROPERTYSTOREFLAGS flags, _GUID* interfaceId, void** result)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetChannelPropertyStoreFromUnknown(ChannelPropertyStoreItem* item, GETPROPERTYSTOREFLAGS flags, IUnknown* createObject, _GUID* interfaceId, void** result)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetChannelPropertyStoreFromGuid(ChannelPropertyStoreItem* item, GETPROPERTYSTOREFLAGS flags, _GUID* interfaceId, void** result)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetUploadableCollectionParentItem(PIUploadableCollectionShellItem* item, IShellItem** ppsi)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int BindUploadableCollectionToObject(PIUploadableCollectionShellItem* item, IBindCtx* pbc, _GUID* bhid, _GUID* riid, void** ppv)
    {
        return HResultNotImplemented;
    }

    /// <summary>
    /// Follows the same rule as GetUploadableChannelAttributes: only the read-only bit can be
    /// granted, and 1 comes back if anything else was asked for.
    /// </summary>
    internal static unsafe int GetUploadableCollectionAttributes(PIUploadableCollectionShellItem* item, uint requested, uint* attributes)
    {
        uint granted = requested & SfgaoReadOnly;
        *attributes = granted;
        return (granted & requested) != requested ? 1 : 0;
    }

    [SecuritySafeCritical]
    internal static unsafe IUploadableCollectionViewModel GetUploadableCollectionViewModel(UploadableCollectionHandle* handle)
    {
        // Casts the handle target to the collection view model interface. A null target returns
        // null.
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        return (IUploadableCollectionViewModel)gcHandle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe IUploadableCollectionViewModel ReadUploadableCollectionViewModelHandle(UploadableCollectionHandle* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        return (IUploadableCollectionViewModel)gcHandle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeUploadableCollectionHandle(UploadableCollectionHandle* handle)
    {
        // Releases the collection handle and zeroes its slot, matching the other Free methods.
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        gcHandle.Free();
        *(long*)handle = 0L;
    }

    /// <summary>
    /// Collection property-store getters also fail for every key and leave their outputs unwritten.
    /// </summary>
    internal static unsafe int GetCollectionPropertyStoreInt32(CollectionPropertyStoreItem* item, _tagpropertykey* key, int* value)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetCollectionPropertyStoreUInt32(CollectionPropertyStoreItem* item, _tagpropertykey* key, uint* value)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetCollectionPropertyStoreBoolean(CollectionPropertyStoreItem* item, _tagpropertykey* key, int* value)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetCollectionPropertyStoreFileTime(CollectionPropertyStoreItem* item, _tagpropertykey* key, _FILETIME* value)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetCollectionPropertyStoreGuid(CollectionPropertyStoreItem* item, _tagpropertykey* key, _GUID* value)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetCollectionPropertyStoreVariant(CollectionPropertyStoreItem* item, _tagpropertykey* key, tagPROPVARIANT* value)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetCollectionPropertyStoreBindContext(CollectionPropertyStoreItem* item, IBindCtx* bindContext)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetCollectionPropertyStoreInterface(CollectionPropertyStoreItem* item, _tagpropertykey* key, _GUID* interfaceId, void** result)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetCollectionPropertyStoreWithFlags(CollectionPropertyStoreItem* item, _tagpropertykey* keys, uint keyCount, GETPROPERTYSTOREFLAGS flags, _GUID* interfaceId, void** result)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetCollectionPropertyStoreFromUnknown(CollectionPropertyStoreItem* item, GETPROPERTYSTOREFLAGS flags, IUnknown* createObject, _GUID* interfaceId, void** result)
    {
        return HResultNotImplemented;
    }

    internal static unsafe int GetCollectionPropertyStoreFromGuid(CollectionPropertyStoreItem* item, GETPROPERTYSTOREFLAGS flags, _GUID* interfaceId, void** result)
    {
        return HResultNotImplemented;
    }

    internal static unsafe void ResetStdVectorBase(NativeBlock16Part95* block)
    {
        // Passes the same block address as both the list and the node base, so TidyNodeList works
        // on the node stored at the block's start.
        TidyNodeList((StdNodeList*)block, (StdNodeBase*)block);
    }

    internal static unsafe void ReleaseStdVectorRange(NativeBlock24Part122* block)
    {
        // Forwards the 24-byte block to TidyVectorRange unchanged.
        TidyVectorRange(block);
    }

    internal static unsafe void ReleaseStdListNodes(NativeBlock24Part128* block)
    {
        TidyListNodes(block);
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeUploadableChannelListerHandle(UploadableChannelListerHandle* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        gcHandle.Free();
        *(long*)handle = 0L;
    }

    internal static unsafe UploadableChannelListerHandle* AllocUploadableChannelListerHandle(UploadableChannelListerHandle* handle, IUploadableChannelListerViewModel value)
    {
        // GCHandle.Alloc with the default Normal type keeps value reachable until
        // FreeUploadableChannelListerHandle frees it, even when no managed reference remains.
        IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(value));
        *(long*)handle = pointer.ToInt64();
        // Returns the pointer it was given, so the caller can use the struct directly as the
        // constructed handle.
        return handle;
    }

    [SecuritySafeCritical]
    internal static unsafe IChannelManagerViewModel GetChannelManagerViewModel(ChannelManagerHandle* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        return (IChannelManagerViewModel)gcHandle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe IChannelManagerViewModel ReadChannelManagerViewModelHandle(ChannelManagerHandle* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        return (IChannelManagerViewModel)gcHandle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe ChannelManagerHandle* SetChannelManagerViewModel(ChannelManagerHandle* handle, IChannelManagerViewModel value)
    {
        // Swaps the target of the existing handle in place. The handle must already exist, for
        // example from AllocEmptyChannelManagerHandle. The previous target is neither disposed nor
        // otherwise touched.
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        gcHandle.Target = value;
        return handle;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeChannelManagerHandle(ChannelManagerHandle* handle)
    {
        // After Free the slot is set to zero, so this handle must be allocated again before any
        // Get or Set.
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        gcHandle.Free();
        *(long*)handle = 0L;
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe ChannelManagerHandle* AllocEmptyChannelManagerHandle(ChannelManagerHandle* handle)
    {
        // Allocating with a null target gives a valid handle that reads back as null until a Set
        // method fills it, so Get is usable right after this call.
        IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(null));
        *(long*)handle = pointer.ToInt64();
        return handle;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe UploadableChannelHandle* SetUploadableChannelViewModel(UploadableChannelHandle* handle, IUploadableChannelViewModel value)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        gcHandle.Target = value;
        return handle;
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe UploadableChannelHandle* AllocEmptyUploadableChannelHandle(UploadableChannelHandle* handle)
    {
        // Creates an empty channel handle in the same way, ready for
        // SetUploadableChannelViewModel.
        IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(null));
        *(long*)handle = pointer.ToInt64();
        return handle;
    }

    [SecuritySafeCritical]
    internal static unsafe UploadDestinationViewModel GetUploadDestinationViewModel(UploadDestinationHandle* handle)
    {
        // Casts to the concrete UploadDestinationViewModel class rather than an interface.
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        return (UploadDestinationViewModel)gcHandle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe UploadDestinationViewModel ReadUploadDestinationViewModelHandle(UploadDestinationHandle* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        return (UploadDestinationViewModel)gcHandle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeUploadDestinationHandle(UploadDestinationHandle* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        gcHandle.Free();
        *(long*)handle = 0L;
    }

    internal static unsafe UploadDestinationHandle* AllocUploadDestinationHandle(UploadDestinationHandle* handle, UploadDestinationViewModel value)
    {
        // Pins nothing; the Normal handle only keeps value alive until FreeUploadDestinationHandle
        // runs.
        IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(value));
        *(long*)handle = pointer.ToInt64();
        return handle;
    }

    internal static unsafe void ReplaceUploadDestinationViewModel(ManagedHandleUploadDestination* handle, UploadDestinationViewModel newValue)
    {
        // Reinterprets the wrapper as the plain handle struct, so both share the first-eight-byte
        // slot layout.
        UploadDestinationHandle* inner = (UploadDestinationHandle*)handle;
        // Compares by reference. Passing the instance already stored does nothing, so a view model
        // still in use is never disposed.
        if ((object)ReadUploadDestinationViewModelHandle(inner) != (object)newValue)
        {
            if (ReadUploadDestinationViewModelHandle(inner) != null)
            {
                // The old view model is disposed only if it implements IDisposable. Any other
                // object is just dropped from the handle.
                IDisposable disposable = (object)ReadUploadDestinationViewModelHandle(inner) as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            // The new value is stored after the old one is disposed. A null newValue clears the
            // target but keeps the handle allocated.
            SetUploadDestinationViewModel(inner, newValue);
        }
    }

    internal static unsafe StdNodeBase* CastToStdNodeBase(StdNodeCast* node)
    {
        // A plain pointer reinterpretation with no offset, so the node must begin with the base
        // layout.
        return (StdNodeBase*)node;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe UploadDestinationHandle* SetUploadDestinationViewModel(UploadDestinationHandle* handle, UploadDestinationViewModel value)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        gcHandle.Target = value;
        return handle;
    }

    internal static unsafe StdNodeIterator* InitStdNodeIterator(StdNodeIterator* iterator, Block40_069* _Pnode, StdNodeList* _Plist)
    {
        *(long*)iterator = (long)_Pnode;
        return iterator;
    }

    internal static unsafe void ClearCollectionTypeRange(NativeBlock24Part128* block, DCPCommon.IPublishContext.CollectionType* _First, DCPCommon.IPublishContext.CollectionType* _Last)
    {
    }

    internal static unsafe DCPCommon.IPublishContext.CollectionType* AllocateCollectionTypeArray(StdCollectionTypeAllocator* allocator, ulong _Count)
    {
        // 4611686018427387903 is ulong.MaxValue / 4, the largest count whose byte size (count * 4)
        // still fits in a ulong. Larger counts go to ThrowLengthError instead of wrapping.
        if (_Count > 4611686018427387903ul)
        {
            ThrowLengthError();
        }
        ulong byteCount = _Count * 4ul;
        void* memory;
        // Requests of 4096 bytes or more use AllocateManuallyAligned; smaller ones use plain
        // operator new. For example, 1000 items need 4000 bytes and take operator new, while 1024
        // items need 4096 and take the aligned path.
        if (byteCount >= 4096ul)
        {
            memory = AllocateManuallyAligned(byteCount);
        }
        else if (byteCount != 0ul)
        {
            memory = OperatorNew(byteCount);
        }
        else
        {
            // A zero count returns null without allocating anything.
            memory = null;
        }
        return (DCPCommon.IPublishContext.CollectionType*)memory;
    }

    [SecuritySafeCritical]
    internal static unsafe IUploadableChannelListerViewModel GetUploadableChannelListerViewModel(UploadableChannelListerHandle* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        return (IUploadableChannelListerViewModel)gcHandle.Target;
    }

    internal static unsafe Block40_069* AllocateStdNodeArray(StdNodeBase* allocator, ulong _Count)
    {
        // 461168601842738790 is ulong.MaxValue / 40 rounded down, so the 40-bytes-per-node product
        // cannot overflow.
        if (_Count > 461168601842738790ul)
        {
            ThrowLengthError();
        }
        ulong byteCount = _Count * 40ul;
        void* memory;
        // Uses the same size split as AllocateCollectionTypeArray. 100 nodes need 4000 bytes and
        // use operator new, 103 nodes need 4120 bytes and use the aligned path, and zero nodes
        // give null.
        if (byteCount >= 4096ul)
        {
            memory = AllocateManuallyAligned(byteCount);
        }
        else if (byteCount != 0ul)
        {
            memory = OperatorNew(byteCount);
        }
        else
        {
            memory = null;
        }
        return (Block40_069*)memory;
    }

    internal static unsafe void ReleaseStdTreeHead(Block16_098* tree)
    {
        // Both tree helpers reinterpret their tree as the same 16-byte layout and hand it to
        // EraseTreeNodes.
        EraseTreeNodes((Layout16Block09*)tree);
    }

    internal static unsafe void ReleaseStdTreeRoot(Block16_126* tree)
    {
        EraseTreeNodes((Layout16Block09*)tree);
    }

    /// <summary>
    /// Like the 16-byte storage helpers, frees the 40-byte block only when _Dealloc is true.
    /// </summary>
    internal static unsafe void DisposeStdBlockArz(StdBlock40A* block, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
    {
        if (_Dealloc)
        {
            OperatorDelete((void*)block, 40ul);
        }
    }

    internal static unsafe void DisposeStdBlockAsk(StdBlock40B* block, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
    {
        if (_Dealloc)
        {
            OperatorDelete((void*)block, 40ul);
        }
    }

    [SecuritySafeCritical]
    internal static unsafe IVideoCompositionExportViewModel GetVideoCompositionExportViewModel(VideoCompositionExportHandle* handle)
    {
        // Casts the target to the video composition export view model interface. A null target
        // returns null.
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        return (IVideoCompositionExportViewModel)gcHandle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe IVideoCompositionExportViewModel ReadVideoCompositionExportHandle(VideoCompositionExportHandle* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        return (IVideoCompositionExportViewModel)gcHandle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeVideoCompositionExportHandle(VideoCompositionExportHandle* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        // Releases the export handle and zeroes its slot.
        gcHandle.Free();
        *(long*)handle = 0L;
    }

    internal static unsafe void ReplaceVideoCompositionExportCallback(ManagedHandleVideoExport* handle, DCPCommon.VideoCompositionExportViewModelCallback newValue)
    {
        // Reinterprets the managed-handle wrapper as the callback handle struct that holds the
        // GCHandle slot.
        NativeHandle8C* inner = (NativeHandle8C*)handle;
        // A reference comparison skips the whole replacement when the same callback is passed
        // again.
        if ((object)GetVideoCompositionExportCallback(inner) != (object)newValue)
        {
            if (GetVideoCompositionExportCallback(inner) != null)
            {
                // The old callback is read again and cast straight to IDisposable rather than
                // tested with as, so its type is expected to implement IDisposable.
                DCPCommon.VideoCompositionExportViewModelCallback current = GetVideoCompositionExportCallback(inner);
                if (current != null)
                {
                    ((IDisposable)current).Dispose();
                }
            }
            // Stores the new callback after the old one is disposed. A null newValue clears the
            // target.
            SetVideoCompositionExportCallback(inner, newValue);
        }
    }

    [SecuritySafeCritical]
    internal static unsafe DCPCommon.VideoCompositionExportViewModelCallback GetVideoCompositionExportCallback(NativeHandle8C* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        return (DCPCommon.VideoCompositionExportViewModelCallback)gcHandle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe NativeHandle8C* SetVideoCompositionExportCallback(NativeHandle8C* handle, DCPCommon.VideoCompositionExportViewModelCallback value)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        gcHandle.Target = value;
        return handle;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeVideoCompositionExportCallbackHandle(NativeHandle8C* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        // Frees the callback handle itself. Any disposal of the callback must happen before this,
        // as ReplaceVideoCompositionExportCallback does.
        gcHandle.Free();
        *(long*)handle = 0L;
    }

    internal static unsafe uint GetBstrLength(ComBstrWrapper* bstr)
    {
        // The wrapper's first eight bytes hold the BSTR pointer. SysStringLen reads the length
        // prefix stored before the characters and returns the character count without the
        // terminator.
        return SysStringLen(*(long*)bstr);
    }

    internal static string BuildFacebookSharingLink(string sharingUrl)
    {
        // EscapeDataString percent-encodes the whole URL, including ':', '/', '?' and '&', so it
        // travels as a single query value. A null sharingUrl throws ArgumentNullException.
        string escapedUrl = Uri.EscapeDataString(sharingUrl);
        return "https://www.facebook.com/sharer.php?u=" + escapedUrl;
    }

    internal static string BuildTwitterSharingLink(string sharingUrl, string sharingItemName)
    {
        string status = sharingUrl;
        if (!string.IsNullOrEmpty(sharingItemName))
        {
            // Computes the characters left for the name once the URL and one separating space fit
            // into a 140-character status.
            int remaining = 139 - sharingUrl.Length;
            // A name is added only when at least 20 characters remain. A 125-character URL leaves
            // 14, so the status is the URL alone; a null or empty name also leaves just the URL.
            if (remaining >= 20)
            {
                string name = sharingItemName;
                if (sharingItemName.Length > remaining)
                {
                    // Truncates to remaining - 3 characters plus an ellipsis, so the name fills
                    // exactly remaining. With a 100-character URL, remaining is 39, and a
                    // 50-character name becomes 36 characters plus '...', giving 39 + 1 + 100 =
                    // 140 characters.
                    name = sharingItemName.Substring(0, Math.Max(0, remaining - 3)) + "...";
                }
                status = name + " " + sharingUrl;
            }
        }
        // Escaping happens after the name and URL are joined, so the separating space and the
        // name's characters are encoded too.
        string escapedStatus = Uri.EscapeDataString(status);
        return "http://twitter.com/home?status=" + escapedStatus;
    }

    [SecuritySafeCritical]
    internal static unsafe LocalShareItem GetLocalShareItem(LocalShareItemHandle* handle)
    {
        // Casts to the concrete LocalShareItem class. A handle created by
        // AllocEmptyLocalShareItemHandle reads back as null until SetLocalShareItem runs.
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        return (LocalShareItem)gcHandle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe LocalShareItem ReadLocalShareItemHandle(LocalShareItemHandle* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        return (LocalShareItem)gcHandle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe LocalShareItemHandle* SetLocalShareItem(LocalShareItemHandle* handle, LocalShareItem value)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        // Replaces the target without disposing the previous share item.
        gcHandle.Target = value;
        return handle;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeLocalShareItemHandle(LocalShareItemHandle* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        // Releases the share-item handle and zeroes its slot.
        gcHandle.Free();
        *(long*)handle = 0L;
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe LocalShareItemHandle* AllocEmptyLocalShareItemHandle(LocalShareItemHandle* handle)
    {
        IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(null));
        *(long*)handle = pointer.ToInt64();
        return handle;
    }

    internal static unsafe void DisposeStdBlockAsw(StdBlock40C* block, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
    {
        if (_Dealloc)
        {
            OperatorDelete((void*)block, 40ul);
        }
    }

    internal static unsafe void RegisterAtExitCallback()
    {
        // Passes a static function pointer to the managed _atexit_m so OnProcessExit is called at
        // exit. No delegate object has to be kept alive for it.
        _atexit_m((delegate*<void>)(&OnProcessExit));
    }

    internal static unsafe void FreeAtlAllocationA(AtlAllocationA* allocation)
    {
        // The stored pointer addresses the string characters. Stepping back 24 bytes gives the
        // block start that ReleaseStringData takes.
        ReleaseStringData(*(long*)allocation - 24L);
    }

    internal static unsafe void FreeAtlAllocationB(AtlAllocationB* allocation)
    {
        ReleaseStringData(*(long*)allocation - 24L);
    }

    internal static void ThrowOutOfMemory2()
    {
        // Raises the ATL exception for E_OUTOFMEMORY; control does not come back to the caller
        // normally.
        AtlThrow(HResultOutOfMemory);
    }

    internal static unsafe int CopyMemorySafe(void* _Destination, ulong _DestinationSize, void* _Source, ulong _SourceSize)
    {
        // A zero-length copy succeeds before any pointer check, so null pointers are accepted when
        // nothing is copied.
        if (_SourceSize == 0ul)
        {
            return 0;
        }
        // Each failure sets errno, calls the runtime invalid-parameter handler and returns the
        // same code. The destination is checked before the source, so two null pointers report on
        // the destination.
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
        // A destination smaller than the source fails with ERANGE and copies nothing, not even a
        // prefix. For example, copying 8 bytes into a 4-byte buffer returns 34.
        if (_DestinationSize < _SourceSize)
        {
            *_errno() = ErrnoRange;
            _invalid_parameter_noinfo();
            return ErrnoRange;
        }
        // memmove is used, so overlapping source and destination ranges are copied correctly.
        memmove(_Destination, _Source, _SourceSize);
        return 0;
    }

    internal static unsafe void ReleaseStdLinkedNodeHead(StdLinkedNodeHead* head)
    {
        // Reinterprets the head as the 64-byte layout that ReleaseLinkedNodeLayout works on.
        ReleaseLinkedNodeLayout((Layout64Block120*)head);
    }

    internal static unsafe void OnTaggingPanelPropertyChanged(DCPCommon.TaggingPanelDownloadContext* context, NativeString* propertyName)
    {
    }

    internal static unsafe void ReplaceDataRetrieverListenerHolder(NativeBlock8Part119* holderPointer, DCPCommon.DataRetrieverListenerHolder* _Ptr)
    {
        // Reads the old holder pointer from the slot's first eight bytes before overwriting it.
        DCPCommon.DataRetrieverListenerHolder* previous = (DCPCommon.DataRetrieverListenerHolder*)*(long*)holderPointer;
        *(long*)holderPointer = (long)_Ptr;
        // The new pointer is stored before the old holder is destroyed, so the slot never refers
        // to freed memory while DestroyDataRetrieverListenerHolder runs. A null _Ptr simply
        // empties the slot.
        if (previous != null)
        {
            DestroyDataRetrieverListenerHolder(previous);
            // Holders are 72-byte blocks. Destruction runs first, then the memory is returned with
            // that size.
            OperatorDelete((void*)previous, 72ul);
        }
    }

    internal static unsafe void ReleaseDataRetrieverListenerHolder(NativeBlock8Part119* holderPointer)
    {
        // Reads the slot as an address. Zero means there is no holder and nothing is released.
        ulong address = (ulong)(*(long*)holderPointer);
        if (address != 0ul)
        {
            DCPCommon.DataRetrieverListenerHolder* holder = (DCPCommon.DataRetrieverListenerHolder*)address;
            DestroyDataRetrieverListenerHolder(holder);
            OperatorDelete((void*)holder, 72ul);
        }
    }

    [SecuritySafeCritical]
    internal static unsafe IPresenterItemTaggingTemplateListDataRetriever GetTemplateListDataRetriever(NativeHandle8W* handle)
    {
        // Casts the handle target to the template list data retriever interface.
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        return (IPresenterItemTaggingTemplateListDataRetriever)gcHandle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe NativeHandle8W* SetTemplateListDataRetriever(NativeHandle8W* handle, IPresenterItemTaggingTemplateListDataRetriever value)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        // Swaps the retriever in place. The old retriever is not disposed here.
        gcHandle.Target = value;
        return handle;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeTemplateListDataRetrieverHandle(NativeHandle8W* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        // Releases the retriever handle and zeroes its slot.
        gcHandle.Free();
        *(long*)handle = 0L;
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe NativeHandle8W* AllocEmptyTemplateListDataRetrieverHandle(NativeHandle8W* handle)
    {
        IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(null));
        *(long*)handle = pointer.ToInt64();
        return handle;
    }

    [SecuritySafeCritical]
    internal static unsafe DCPCommon.DataRetrieverListener GetDataRetrieverListener(NativeHandle8B* handle)
    {
        // Get and Read below are identical: both cast the slot's target to DataRetrieverListener.
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        return (DCPCommon.DataRetrieverListener)gcHandle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe DCPCommon.DataRetrieverListener ReadDataRetrieverListenerHandle(NativeHandle8B* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        return (DCPCommon.DataRetrieverListener)gcHandle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe NativeHandle8B* SetDataRetrieverListener(NativeHandle8B* handle, DCPCommon.DataRetrieverListener value)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        // The handle must already be allocated, for example by
        // AllocEmptyDataRetrieverListenerHandle, or FromIntPtr throws on a zero slot.
        gcHandle.Target = value;
        return handle;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeDataRetrieverListenerHandle(NativeHandle8B* handle)
    {
        GCHandle gcHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
        // Frees only the GCHandle. The listener holder memory is released separately through
        // ReleaseDataRetrieverListenerHolder.
        gcHandle.Free();
        *(long*)handle = 0L;
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe NativeHandle8B* AllocEmptyDataRetrieverListenerHandle(NativeHandle8B* handle)
    {
        // Starts the listener handle with a null target, which reads back as null until
        // SetDataRetrieverListener fills it.
        IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(null));
        *(long*)handle = pointer.ToInt64();
        return handle;
    }
}
