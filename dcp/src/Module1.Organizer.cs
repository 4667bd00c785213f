internal partial class Module1
{
    /// <summary>
    /// Reads the 64-bit value stored in the first 8 bytes of the native struct, turns it back into
    /// a GCHandle and returns the handle's target cast to the lister interface. A null target comes
    /// back as null, and a target of another type makes the cast throw. The slot must have been
    /// filled by AllocPresenterItemListerHandle and not yet cleared by
    /// FreePresenterItemListerHandle, because only then does it hold a live handle value.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static unsafe Renmevik.ViewModel.Organizer.IPresenterItemListerViewModel GetPresenterItemListerViewModel(NativeHandle8AF* self) {
        // The native side keeps the handle as a plain long, so it is widened back into an IntPtr
        // before the GCHandle conversion.
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        return ((Renmevik.ViewModel.Organizer.IPresenterItemListerViewModel)(pin.Target));
    }
    /// <summary>
    /// Replaces the object the existing GCHandle refers to instead of allocating a new handle. The
    /// value stored in the native slot therefore stays the same, and any other copy of it sees the
    /// new target. Returns the same pointer so a call can be chained after
    /// AllocPresenterItemListerHandle.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe NativeHandle8AF* SetPresenterItemListerViewModel(NativeHandle8AF* self, Renmevik.ViewModel.Organizer.IPresenterItemListerViewModel t) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        pin.Target = t;
        return self;
    }
    /// <summary>
    /// Frees the GCHandle, so the garbage collector can reclaim the target once nothing else refers
    /// to it, and then writes 0 into the slot. The slot is zeroed only after Free because its value
    /// is the only way to rebuild the handle. Get and Set must not be called on this struct again
    /// until a new Alloc.
    /// </summary>
    [System.Security.SecurityCriticalAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal static unsafe void FreePresenterItemListerHandle(NativeHandle8AF* self) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        pin.Free();
        *((long*)(self)) = 0;
    }
    /// <summary>
    /// Creates a normal, non-pinned GCHandle with a null target and stores its numeric value in the
    /// first 8 bytes of the struct, overwriting whatever was there. It must run before any Get or
    /// Set on the same struct. Calling it a second time without a Free in between overwrites the
    /// first handle's value, so that handle can no longer be reached through this struct.
    /// </summary>
    [System.Security.SecuritySafeCriticalAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal static unsafe NativeHandle8AF* AllocPresenterItemListerHandle(NativeHandle8AF* self) {
        System.IntPtr pointer = System.IntPtr.Zero;
        // The explicit conversion yields the handle's raw value, which the Get, Set and Free
        // methods later convert back into the same GCHandle.
        pointer = ((System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(null)));
        *((long*)(self)) = ((long)(pointer.ToPointer()));
        return self;
    }
    /// <summary>
    /// Uses the same slot layout as the presenter item lister handle: the first 8 bytes hold a
    /// GCHandle value, and its target is returned cast to the organizer base interface.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static unsafe Renmevik.ViewModel.Organizer.IOrganizerViewModelBase GetOrganizerViewModelBase(NativeHandle8AE* self) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        return ((Renmevik.ViewModel.Organizer.IOrganizerViewModelBase)(pin.Target));
    }
    /// <summary>
    /// Swaps the target in place, so the slot keeps naming the same GCHandle and only the
    /// referenced view model changes.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe NativeHandle8AE* SetOrganizerViewModelBase(NativeHandle8AE* self, Renmevik.ViewModel.Organizer.IOrganizerViewModelBase t) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        pin.Target = t;
        return self;
    }
    /// <summary>
    /// Frees the handle first and then clears the slot to 0, because the slot value is the only
    /// route back to the handle.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe void FreeOrganizerViewModelBaseHandle(NativeHandle8AE* self) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        pin.Free();
        *((long*)(self)) = 0;
    }
    /// <summary>
    /// Must come before any Get or Set on this struct, since this is what writes a live handle
    /// value into the slot. The handle's target stays null until SetOrganizerViewModelBase runs.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecuritySafeCriticalAttribute()]
    internal static unsafe NativeHandle8AE* AllocOrganizerViewModelBaseHandle(NativeHandle8AE* self) {
        System.IntPtr pointer = System.IntPtr.Zero;
        pointer = ((System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(null)));
        *((long*)(self)) = ((long)(pointer.ToPointer()));
        return self;
    }
    /// <summary>
    /// Returns the match lister held behind this struct's GCHandle.
    /// ReadPresenterItemMatchListerViewModel performs exactly the same read.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static unsafe Renmevik.ViewModel.Organizer.IPresenterItemMatchListerViewModel GetPresenterItemMatchListerViewModel(NativeHandle8AG* self) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        return ((Renmevik.ViewModel.Organizer.IPresenterItemMatchListerViewModel)(pin.Target));
    }
    /// <summary>
    /// Changes only the handle's target; the slot value and the returned pointer are unchanged.
    /// </summary>
    [System.Security.SecurityCriticalAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal static unsafe NativeHandle8AG* SetPresenterItemMatchListerViewModel(NativeHandle8AG* self, Renmevik.ViewModel.Organizer.IPresenterItemMatchListerViewModel t) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        pin.Target = t;
        return self;
    }
    /// <summary>
    /// Releases the match lister handle and zeroes the slot, in that order.
    /// </summary>
    [System.Security.SecurityCriticalAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal static unsafe void FreePresenterItemMatchListerHandle(NativeHandle8AG* self) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        pin.Free();
        *((long*)(self)) = 0;
    }
    /// <summary>
    /// Allocates an empty GCHandle for the match lister and records its value in the slot.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecuritySafeCriticalAttribute()]
    internal static unsafe NativeHandle8AG* AllocPresenterItemMatchListerHandle(NativeHandle8AG* self) {
        System.IntPtr pointer = System.IntPtr.Zero;
        pointer = ((System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(null)));
        *((long*)(self)) = ((long)(pointer.ToPointer()));
        return self;
    }
    /// <summary>
    /// Reads the GCHandle from the first 8 bytes and casts its target to the concrete collection
    /// lister view model class, not to an interface.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static unsafe Renmevik.ViewModel.Presenter.PresenterItemCollectionListerViewModel GetPresenterItemCollectionListerViewModel(PresenterItemCollectionListerHandle* self) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        return ((Renmevik.ViewModel.Presenter.PresenterItemCollectionListerViewModel)(pin.Target));
    }
    /// <summary>
    /// Performs the same steps as GetPresenterItemCollectionListerViewModel, so either can be used.
    /// Both return null while the handle's target has not been set.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static unsafe Renmevik.ViewModel.Presenter.PresenterItemCollectionListerViewModel ReadPresenterItemCollectionListerViewModel(PresenterItemCollectionListerHandle* self) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        return ((Renmevik.ViewModel.Presenter.PresenterItemCollectionListerViewModel)(pin.Target));
    }
    /// <summary>
    /// Stores the collection lister view model as the target of the existing handle;
    /// AllocPresenterItemCollectionListerHandle must have run first.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe PresenterItemCollectionListerHandle* SetPresenterItemCollectionListerViewModel(PresenterItemCollectionListerHandle* self, Renmevik.ViewModel.Presenter.PresenterItemCollectionListerViewModel t) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        pin.Target = t;
        return self;
    }
    /// <summary>
    /// Frees the collection lister's handle and then resets the slot to 0.
    /// </summary>
    [System.Security.SecurityCriticalAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal static unsafe void FreePresenterItemCollectionListerHandle(PresenterItemCollectionListerHandle* self) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        pin.Free();
        *((long*)(self)) = 0;
    }
    /// <summary>
    /// Creates the collection lister's GCHandle with a null target and writes its value into the
    /// slot.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecuritySafeCriticalAttribute()]
    internal static unsafe PresenterItemCollectionListerHandle* AllocPresenterItemCollectionListerHandle(PresenterItemCollectionListerHandle* self) {
        System.IntPtr pointer = System.IntPtr.Zero;
        pointer = ((System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(null)));
        *((long*)(self)) = ((long)(pointer.ToPointer()));
        return self;
    }
    /// <summary>
    /// Passes the raw 64-bit image list handle stored in the first 8 bytes of the wrapper to
    /// ImageList_GetIcon, together with the image index and the drawing flags, and returns the icon
    /// it produces. The wrapper's slot is not changed.
    /// </summary>
    internal static unsafe HICON__* GetImageListIcon(WTL.IconHandle* self, int nIndex, uint uFlags) {
        return ImageList_GetIcon(*((long*)(self)), nIndex, uFlags);
    }
    /// <summary>
    /// Returns the media properties extractor held by this struct's GCHandle. The target is cast to
    /// the concrete extractor class, so a target of any other type makes the cast throw.
    /// </summary>
    [System.Security.SecuritySafeCriticalAttribute()]
    internal static unsafe Renmevik.Component.MiriRia.Impl.MediaPropertiesExtractor GetMediaPropertiesExtractor(NativeHandle8F* self) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        return ((Renmevik.Component.MiriRia.Impl.MediaPropertiesExtractor)(pin.Target));
    }
    /// <summary>
    /// Frees the extractor's handle and then zeroes the slot.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe void FreeMediaPropertiesExtractorHandle(NativeHandle8F* self) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        pin.Free();
        *((long*)(self)) = 0;
    }
    /// <summary>
    /// Points the iterator at a list node by writing the node's address into the iterator's first 8
    /// bytes, then returns the iterator so calls can be chained.
    /// </summary>
    internal static unsafe NativeLayouts.ListIterator* SetListIteratorNode(NativeLayouts.ListIterator* self, NativeLayouts.Block48_077* _Pnode, NativeLayouts.ListContainer* _Plist) {
        *((long*)(self)) = (long)_Pnode;
        return self;
    }
    /// <summary>
    /// Works like SetListIteratorNode for the vector iterator layout: the address of the 48-byte
    /// element becomes the iterator's first field.
    /// </summary>
    internal static unsafe NativeLayouts.VectorIterator* SetVectorIteratorNode(NativeLayouts.VectorIterator* self, NativeLayouts.Block48_078* _Pnode, NativeLayouts.VectorContainer* _Plist) {
        *((long*)(self)) = (long)_Pnode;
        return self;
    }
    /// <summary>
    /// Returns the user subscriptions view model held behind this struct's GCHandle.
    /// SetUserSubscriptionsViewModel relies on this read to compare the current object with the new
    /// one.
    /// </summary>
    [System.Security.SecuritySafeCriticalAttribute()]
    internal static unsafe Renmevik.ViewModel.Organizer.IUserSubscriptionsViewModel GetUserSubscriptionsViewModel(NativeHandle8AJ* self) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        return ((Renmevik.ViewModel.Organizer.IUserSubscriptionsViewModel)(pin.Target));
    }
    /// <summary>
    /// Frees the subscriptions handle and then zeroes the slot. The target is not disposed here.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe void FreeUserSubscriptionsViewModelHandle(NativeHandle8AJ* self) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        pin.Free();
        *((long*)(self)) = 0;
    }
    /// <summary>
    /// Returns the global cache listener stored as the target of this struct's GCHandle.
    /// </summary>
    [System.Security.SecuritySafeCriticalAttribute()]
    internal static unsafe GlobalCacheListener GetGlobalCacheListener(GlobalCacheListenerHandle* self) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        return ((GlobalCacheListener)(pin.Target));
    }
    /// <summary>
    /// Releases the listener's GCHandle and resets the slot to 0. The listener is not disposed by
    /// this call.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe void FreeGlobalCacheListenerHandle(GlobalCacheListenerHandle* self) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        pin.Free();
        *((long*)(self)) = 0;
    }
    /// <summary>
    /// Returns the remote organizer view model held by the GCHandle in the first 8 bytes.
    /// </summary>
    [System.Security.SecuritySafeCriticalAttribute()]
    internal static unsafe Renmevik.ViewModel.Organizer.RemoteOrganizerViewModel GetRemoteOrganizerViewModel(NativeHandle8AL* self) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        return ((Renmevik.ViewModel.Organizer.RemoteOrganizerViewModel)(pin.Target));
    }
    /// <summary>
    /// Frees the remote organizer handle and then zeroes the slot.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe void FreeRemoteOrganizerViewModelHandle(NativeHandle8AL* self) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        pin.Free();
        *((long*)(self)) = 0;
    }
    /// <summary>
    /// Returns the local organizer view model held by the GCHandle in the first 8 bytes.
    /// </summary>
    [System.Security.SecuritySafeCriticalAttribute()]
    internal static unsafe Renmevik.ViewModel.Organizer.LocalOrganizerViewModel GetLocalOrganizerViewModel(NativeHandle8AK* self) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        return ((Renmevik.ViewModel.Organizer.LocalOrganizerViewModel)(pin.Target));
    }
    /// <summary>
    /// Frees the local organizer handle and then zeroes the slot.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe void FreeLocalOrganizerViewModelHandle(NativeHandle8AK* self) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        pin.Free();
        *((long*)(self)) = 0;
    }
    /// <summary>
    /// Returns the same address viewed as the allocator layout, so the allocator is read from the
    /// start of the container. The result is what AllocateMatchElements expects.
    /// </summary>
    internal static unsafe NativeLayouts.MatchNodeAllocator* ReinterpretSdPointer(NativeLayouts.MatchNodeContainer* self) {
        return ((NativeLayouts.MatchNodeAllocator*)(self));
    }
    /// <summary>
    /// Gives the same address typed as NodeAllocatorA, which AllocateAElements takes.
    /// </summary>
    internal static unsafe NativeLayouts.NodeAllocatorA* ReinterpretSaPointer(NativeLayouts.NodeContainerA* self) {
        return ((NativeLayouts.NodeAllocatorA*)(self));
    }
    /// <summary>
    /// Gives the same address typed as NodeAllocatorB, which AllocateBElements takes.
    /// </summary>
    internal static unsafe NativeLayouts.NodeAllocatorB* ReinterpretSbPointer(NativeLayouts.NodeContainerB* self) {
        return ((NativeLayouts.NodeAllocatorB*)(self));
    }
    /// <summary>
    /// Gives the same address typed as NodeAllocatorC, which AllocateCElements takes.
    /// </summary>
    internal static unsafe NativeLayouts.NodeAllocatorC* ReinterpretScPointer(NativeLayouts.NodeContainerC* self) {
        return ((NativeLayouts.NodeAllocatorC*)(self));
    }
    /// <summary>
    /// Stores the 40-byte node address, the block type that AllocateCElements returns, as the map
    /// iterator's first field.
    /// </summary>
    internal static unsafe NativeLayouts.MapIterator* SetMapIteratorNode(NativeLayouts.MapIterator* self, NativeLayouts.Block40_051* _Pnode, NativeLayouts.MapContainer* _Plist) {
        *((long*)(self)) = (long)_Pnode;
        return self;
    }
    /// <summary>
    /// Stores the 40-byte node address, the type that AllocateBElements returns, as the set
    /// iterator's first field.
    /// </summary>
    internal static unsafe NativeLayouts.SetIterator* SetSetIteratorNode(NativeLayouts.SetIterator* self, NativeLayouts.Block40_052* _Pnode, NativeLayouts.SetContainer* _Plist) {
        *((long*)(self)) = (long)_Pnode;
        return self;
    }
    /// <summary>
    /// Stores the 40-byte node address, the type that AllocateAElements returns, as the hash
    /// iterator's first field.
    /// </summary>
    internal static unsafe NativeLayouts.HashIterator* SetHashIteratorNode(NativeLayouts.HashIterator* self, NativeLayouts.Block40_053* _Pnode, NativeLayouts.HashContainer* _Plist) {
        *((long*)(self)) = (long)_Pnode;
        return self;
    }
    internal static unsafe void ClearRange(NativeLayouts.NativeBlock24Part132* self, NativeLayouts.NativeBlock16Part06* _First, NativeLayouts.NativeBlock16Part06* _Last) {
    }
    /// <summary>
    /// Views the 24-byte block as a byte allocator without changing the address.
    /// </summary>
    internal static unsafe NativeLayouts.ByteAllocator* ReinterpretAsAjrPointer(NativeLayouts.NativeBlock24E* self) {
        return ((NativeLayouts.ByteAllocator*)(self));
    }
    internal static unsafe void ClearByteRange(NativeLayouts.NativeBlock24E* self, System.Byte* _First, System.Byte* _Last) {
    }
    /// <summary>
    /// Views the holder as a 48-byte element allocator, asks AllocateHeadElement for a head element
    /// and stores the returned address in the holder's first 8 bytes. Any pointer that was there
    /// before is overwritten.
    /// </summary>
    internal static unsafe void AssignWrappedPointer(NativeLayouts.WrappedPointerHolder* self) {
        *((long*)(self)) = (long)AllocateHeadElement(((NativeLayouts.Block48Allocator*)(self)));
    }
    /// <summary>
    /// Does the same for node storage: AllocateHeadNode receives the holder viewed as its
    /// allocator, and the resulting node address fills the first 8 bytes.
    /// </summary>
    internal static unsafe void AssignWrappedNode(NativeLayouts.WrappedNodeHolder* self) {
        *((long*)(self)) = (long)AllocateHeadNode(((NativeLayouts.NodeStorageAllocator48*)(self)));
    }
    /// <summary>
    /// Replaces the object held by the auto handle only when the new object is a different
    /// reference. An old object that is non-null and IDisposable is disposed before the new one is
    /// stored. Passing the object that is already held does nothing and never disposes it. Example:
    /// while holding A, passing B disposes A and then stores B; passing null disposes A and leaves
    /// the target null.
    /// </summary>
    internal static unsafe void SetUserSubscriptionsViewModel(msclr.UserSubscriptionsAutoHandle* self, Renmevik.ViewModel.Organizer.IUserSubscriptionsViewModel _new_ptr) {
        // The casts to object make this a reference comparison, so two distinct instances are
        // always treated as different even if they compare equal in another sense.
        if (((object)(GetUserSubscriptionsViewModel(((NativeHandle8AJ*)(self))))) != _new_ptr) {
            if (((object)(GetUserSubscriptionsViewModel(((NativeHandle8AJ*)(self))))) != null) {
                // The pattern test skips disposal when the held view model does not implement
                // IDisposable.
                if (GetUserSubscriptionsViewModel(((NativeHandle8AJ*)(self))) is System.IDisposable disp) {
                    disp.Dispose();
                }
            }
            // The store goes through the existing GCHandle, so the auto handle must already hold a
            // live handle value in its first 8 bytes.
            SetUserSubscriptionsHandle(((NativeHandle8AJ*)(self)), _new_ptr);
        }
    }
    /// <summary>
    /// Uses the same replace-then-dispose order as SetUserSubscriptionsViewModel, but the old
    /// listener is cast directly to IDisposable, so the listener type is expected to implement it.
    /// </summary>
    internal static unsafe void SetGlobalCacheListener(msclr.GlobalCacheListenerAutoHandle* self, GlobalCacheListener _new_ptr) {
        if (((object)(GetGlobalCacheListener(((GlobalCacheListenerHandle*)(self))))) != _new_ptr) {
            if (((object)(GetGlobalCacheListener(((GlobalCacheListenerHandle*)(self))))) != null) {
                var disp = GetGlobalCacheListener(((GlobalCacheListenerHandle*)(self)));
                if (disp != null) {
                    ((System.IDisposable)disp).Dispose();
                }
            }
            // The new listener, which may be null, becomes the target only after the old listener
            // has been disposed.
            SetGlobalCacheListenerHandle(((GlobalCacheListenerHandle*)(self)), _new_ptr);
        }
    }
    /// <summary>
    /// Replaces the remote organizer view model with the same rules: nothing happens for the same
    /// reference, and otherwise the old object is disposed through a direct IDisposable cast before
    /// the new one is stored.
    /// </summary>
    internal static unsafe void SetRemoteOrganizerViewModel(msclr.RemoteOrganizerAutoHandle* self, Renmevik.ViewModel.Organizer.RemoteOrganizerViewModel _new_ptr) {
        if (((object)(GetRemoteOrganizerViewModel(((NativeHandle8AL*)(self))))) != _new_ptr) {
            if (((object)(GetRemoteOrganizerViewModel(((NativeHandle8AL*)(self))))) != null) {
                var disp = GetRemoteOrganizerViewModel(((NativeHandle8AL*)(self)));
                if (disp != null) {
                    ((System.IDisposable)disp).Dispose();
                }
            }
            SetRemoteOrganizerHandle(((NativeHandle8AL*)(self)), _new_ptr);
        }
    }
    /// <summary>
    /// Works like SetRemoteOrganizerViewModel for the local organizer view model. Disposal happens
    /// before the handle's target changes.
    /// </summary>
    internal static unsafe void SetLocalOrganizerViewModel(msclr.LocalOrganizerAutoHandle* self, Renmevik.ViewModel.Organizer.LocalOrganizerViewModel _new_ptr) {
        if (((object)(GetLocalOrganizerViewModel(((NativeHandle8AK*)(self))))) != _new_ptr) {
            if (((object)(GetLocalOrganizerViewModel(((NativeHandle8AK*)(self))))) != null) {
                var disp = GetLocalOrganizerViewModel(((NativeHandle8AK*)(self)));
                if (disp != null) {
                    ((System.IDisposable)disp).Dispose();
                }
            }
            SetLocalOrganizerHandle(((NativeHandle8AK*)(self)), _new_ptr);
        }
    }
    /// <summary>
    /// The store step that SetUserSubscriptionsViewModel uses after disposal. It only swaps the
    /// GCHandle target and does no disposal of its own, so calling it directly replaces the old
    /// object without disposing it.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe NativeHandle8AJ* SetUserSubscriptionsHandle(NativeHandle8AJ* self, Renmevik.ViewModel.Organizer.IUserSubscriptionsViewModel t) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        pin.Target = t;
        return self;
    }
    /// <summary>
    /// Store step for the global cache listener. It sets the handle target and returns the same
    /// pointer.
    /// </summary>
    [System.Security.SecurityCriticalAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal static unsafe GlobalCacheListenerHandle* SetGlobalCacheListenerHandle(GlobalCacheListenerHandle* self, GlobalCacheListener t) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        pin.Target = t;
        return self;
    }
    /// <summary>
    /// Store step for the remote organizer view model, used after the old one has been disposed.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe NativeHandle8AL* SetRemoteOrganizerHandle(NativeHandle8AL* self, Renmevik.ViewModel.Organizer.RemoteOrganizerViewModel t) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        pin.Target = t;
        return self;
    }
    /// <summary>
    /// Store step for the local organizer view model, used after the old one has been disposed.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe NativeHandle8AK* SetLocalOrganizerHandle(NativeHandle8AK* self, Renmevik.ViewModel.Organizer.LocalOrganizerViewModel t) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        pin.Target = t;
        return self;
    }
    /// <summary>
    /// Reads the first 8 bytes as an unsigned value and passes it to ReleaseBufferValue only when
    /// it is nonzero, so an empty holder is skipped. The slot is not cleared here.
    /// </summary>
    internal static unsafe void ReleaseBuffer(NativeLayouts.BufferHolder* self) {
        System.UInt64 value = ((System.UInt64)((*((long*)(self)))));
        if (value != 0) {
            ReleaseBufferValue(value);
        }
    }
    internal static unsafe NativeLayouts.NativeBlock16Part06* AllocateElementsOfSize16(NativeLayouts.Block16Allocator* self, System.UInt64 _Count) {
        if (_Count > 1152921504606846975) {
            ThrowLengthError();
        }
        System.UInt64 _Size = ((System.UInt64)((_Count * 16)));
        void* _Ptr;
        // 4096 bytes is the dividing point between the two allocation routines; a request of
        // exactly 4096 bytes already goes to AllocateLargeBlock.
        if (_Size >= 4096) {
            _Ptr = AllocateLargeBlock(_Size);
        }
        else {
            if (_Size != 0)  {
                _Ptr = @new(_Size);
            }
            else  {
                // A count of zero yields a null pointer with no allocation, so callers must accept
                // null for an empty request.
                _Ptr = ((void*)(0));
            }
        }
        return ((NativeLayouts.NativeBlock16Part06*)(_Ptr));
    }
    /// <summary>
    /// Returns the data updater scheduler held by this struct's GCHandle, cast to its concrete
    /// class.
    /// </summary>
    [System.Security.SecuritySafeCriticalAttribute()]
    internal static unsafe Renmevik.Model.RemotePresenter.DataUpdaterScheduler GetDataUpdaterScheduler(NativeHandle8X* self) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        return ((Renmevik.Model.RemotePresenter.DataUpdaterScheduler)(pin.Target));
    }
    /// <summary>
    /// Returns the synchronization scheduler stored as the target of this struct's GCHandle, cast
    /// to its interface.
    /// </summary>
    [System.Security.SecuritySafeCriticalAttribute()]
    internal static unsafe Renmevik.Library.Synchronization.ISynchronizationScheduler GetSynchronizationScheduler(NativeHandle8L* self) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        return ((Renmevik.Library.Synchronization.ISynchronizationScheduler)(pin.Target));
    }
    internal static unsafe NativeLayouts.Block48_078* AllocateElementsOfSize48(NativeLayouts.Block48Allocator* self, System.UInt64 _Count) {
        if (_Count > 384307168202282325) {
            ThrowLengthError();
        }
        System.UInt64 _Size = ((System.UInt64)((_Count * 48)));
        void* _Ptr;
        if (_Size >= 4096) {
            _Ptr = AllocateLargeBlock(_Size);
        }
        else {
            if (_Size != 0)  {
                _Ptr = @new(_Size);
            }
            else  {
                _Ptr = ((void*)(0));
            }
        }
        return ((NativeLayouts.Block48_078*)(_Ptr));
    }
    /// <summary>
    /// The node storage version of the 48-byte allocator. Its count limit, 4096-byte cut-off and
    /// null result for zero match AllocateElementsOfSize48; it returns the node type that
    /// SetListIteratorNode accepts.
    /// </summary>
    internal static unsafe NativeLayouts.Block48_077* AllocateNodeStorage48(NativeLayouts.NodeStorageAllocator48* self, System.UInt64 _Count) {
        if (_Count > 384307168202282325) {
            ThrowLengthError();
        }
        System.UInt64 _Size = ((System.UInt64)((_Count * 48)));
        void* _Ptr;
        if (_Size >= 4096) {
            _Ptr = AllocateLargeBlock(_Size);
        }
        else {
            if (_Size != 0)  {
                _Ptr = @new(_Size);
            }
            else  {
                _Ptr = ((void*)(0));
            }
        }
        return ((NativeLayouts.Block48_077*)(_Ptr));
    }
    /// <summary>
    /// Performs the same read as GetPresenterItemMatchListerViewModel: the GCHandle in the first 8
    /// bytes supplies the match lister.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static unsafe Renmevik.ViewModel.Organizer.IPresenterItemMatchListerViewModel ReadPresenterItemMatchListerViewModel(NativeHandle8AG* self) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        return ((Renmevik.ViewModel.Organizer.IPresenterItemMatchListerViewModel)(pin.Target));
    }
    internal static unsafe NativeLayouts.Block40_055* AllocateMatchElements(NativeLayouts.MatchNodeAllocator* self, System.UInt64 _Count) {
        if (_Count > 461168601842738790) {
            ThrowLengthError();
        }
        System.UInt64 _Size = ((System.UInt64)((_Count * 40)));
        void* _Ptr;
        if (_Size >= 4096) {
            _Ptr = AllocateLargeBlock(_Size);
        }
        else {
            if (_Size != 0)  {
                _Ptr = @new(_Size);
            }
            else  {
                _Ptr = ((void*)(0));
            }
        }
        return ((NativeLayouts.Block40_055*)(_Ptr));
    }
    /// <summary>
    /// Uses the same 40-byte limit and size cut-offs as AllocateMatchElements and returns the block
    /// typed for the hash iterator's node layout.
    /// </summary>
    internal static unsafe NativeLayouts.Block40_053* AllocateAElements(NativeLayouts.NodeAllocatorA* self, System.UInt64 _Count) {
        if (_Count > 461168601842738790) {
            ThrowLengthError();
        }
        System.UInt64 _Size = ((System.UInt64)((_Count * 40)));
        void* _Ptr;
        if (_Size >= 4096) {
            _Ptr = AllocateLargeBlock(_Size);
        }
        else {
            if (_Size != 0)  {
                _Ptr = @new(_Size);
            }
            else  {
                _Ptr = ((void*)(0));
            }
        }
        return ((NativeLayouts.Block40_053*)(_Ptr));
    }
    /// <summary>
    /// Uses the same 40-byte limit and size cut-offs and returns the node type that
    /// SetSetIteratorNode accepts.
    /// </summary>
    internal static unsafe NativeLayouts.Block40_052* AllocateBElements(NativeLayouts.NodeAllocatorB* self, System.UInt64 _Count) {
        if (_Count > 461168601842738790) {
            ThrowLengthError();
        }
        System.UInt64 _Size = ((System.UInt64)((_Count * 40)));
        void* _Ptr;
        if (_Size >= 4096) {
            _Ptr = AllocateLargeBlock(_Size);
        }
        else {
            if (_Size != 0)  {
                _Ptr = @new(_Size);
            }
            else  {
                _Ptr = ((void*)(0));
            }
        }
        return ((NativeLayouts.Block40_052*)(_Ptr));
    }
    /// <summary>
    /// Uses the same 40-byte limit and size cut-offs and returns the node type that
    /// SetMapIteratorNode accepts.
    /// </summary>
    internal static unsafe NativeLayouts.Block40_051* AllocateCElements(NativeLayouts.NodeAllocatorC* self, System.UInt64 _Count) {
        if (_Count > 461168601842738790) {
            ThrowLengthError();
        }
        System.UInt64 _Size = ((System.UInt64)((_Count * 40)));
        void* _Ptr;
        if (_Size >= 4096) {
            _Ptr = AllocateLargeBlock(_Size);
        }
        else {
            if (_Size != 0)  {
                _Ptr = @new(_Size);
            }
            else  {
                _Ptr = ((void*)(0));
            }
        }
        return ((NativeLayouts.Block40_051*)(_Ptr));
    }
    /// <summary>
    /// Another 40-byte allocator with the same count limit, 4096-byte cut-off and null result for a
    /// zero count.
    /// </summary>
    internal static unsafe NativeLayouts.Block40_048* AllocateFuElements(NativeLayouts.Block40Allocator* self, System.UInt64 _Count) {
        if (_Count > 461168601842738790) {
            ThrowLengthError();
        }
        System.UInt64 _Size = ((System.UInt64)((_Count * 40)));
        void* _Ptr;
        if (_Size >= 4096) {
            _Ptr = AllocateLargeBlock(_Size);
        }
        else {
            if (_Size != 0)  {
                _Ptr = @new(_Size);
            }
            else  {
                _Ptr = ((void*)(0));
            }
        }
        return ((NativeLayouts.Block40_048*)(_Ptr));
    }
    internal static unsafe void ClearPlaceholderState(NativeLayouts.PlaceholderState* self) {
    }
    /// <summary>
    /// Releases the element by viewing its 16 bytes as ElementStorageA. ReleaseXvElement sends a
    /// different block type to the same routine.
    /// </summary>
    internal static unsafe void ReleaseVyElement(NativeLayouts.Block16_081* self) {
        ReleaseElementStorageA(((NativeLayouts.ElementStorageA*)(self)));
    }
    /// <summary>
    /// Views the block as ElementStorageB and releases it; ReleaseXwElement shares this target.
    /// </summary>
    internal static unsafe void ReleaseWaElement(NativeLayouts.Block16_082* self) {
        ReleaseElementStorageB(((NativeLayouts.ElementStorageB*)(self)));
    }
    /// <summary>
    /// Views the block as ElementStorageC and releases it; ReleaseXxElement shares this target.
    /// </summary>
    internal static unsafe void ReleaseWcElement(NativeLayouts.Block16_083* self) {
        ReleaseElementStorageC(((NativeLayouts.ElementStorageC*)(self)));
    }
    internal static unsafe void ReleaseXvElement(NativeLayouts.Block16_109* self) {
        ReleaseElementStorageA(((NativeLayouts.ElementStorageA*)(self)));
    }
    internal static unsafe void ReleaseXwElement(NativeLayouts.Block16_110* self) {
        ReleaseElementStorageB(((NativeLayouts.ElementStorageB*)(self)));
    }
    internal static unsafe void ReleaseXxElement(NativeLayouts.Block16_111* self) {
        ReleaseElementStorageC(((NativeLayouts.ElementStorageC*)(self)));
    }
    /// <summary>
    /// Releases the block by viewing it as Layout16Block17 at the same address.
    /// </summary>
    internal static unsafe void ReleaseAlwElement(NativeLayouts.Block16_133* self) {
        ReleaseLayout16Block17(((NativeLayouts.Layout16Block17*)(self)));
    }
    /// <summary>
    /// Releases the block by viewing it as Layout16Block18 at the same address.
    /// </summary>
    internal static unsafe void ReleaseAlxElement(NativeLayouts.Block16_134* self) {
        ReleaseLayout16Block18(((NativeLayouts.Layout16Block18*)(self)));
    }
    /// <summary>
    /// Frees the 40-byte node with a sized delete only when _Dealloc is true; when it is false
    /// nothing happens. The flag is marshalled as a one-byte value, matching a native bool.
    /// </summary>
    internal static unsafe void FreeAlzStorage(NativeLayouts.NodeAllocator40* self, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool _Dealloc) {
        if (_Dealloc) {
            delete(self, 40UL);
        }
    }
    /// <summary>
    /// A bounds-checked copy that returns 0 on success or an errno code on failure. A zero
    /// _SourceSize returns 0 before any pointer check, so null pointers are accepted when there is
    /// nothing to copy. Each failure sets errno, calls the invalid parameter handler, copies
    /// nothing and returns the code. Example: copying 16 bytes into an 8-byte destination returns
    /// ErrnoRange.
    /// </summary>
    internal static unsafe int SafeMemoryCopy(void* _Destination, System.UInt64 _DestinationSize, void* _Source, System.UInt64 _SourceSize) {
        if (_SourceSize == 0) {
            return 0;
        }
        if (_Destination == null) {
            *_errno() = ErrnoInvalidArgument;
            _invalid_parameter_noinfo();
            return ErrnoInvalidArgument;
        }
        if (_Source == null) {
            *_errno() = ErrnoInvalidArgument;
            _invalid_parameter_noinfo();
            return ErrnoInvalidArgument;
        }
        if (_DestinationSize < _SourceSize) {
            *_errno() = ErrnoRange;
            _invalid_parameter_noinfo();
            return ErrnoRange;
        }
        // memmove allows the source and destination to overlap. Exactly _SourceSize bytes are
        // written, and the rest of the destination stays untouched.
        memmove(_Destination, _Source, _SourceSize);
        return 0;
    }
    /// <summary>
    /// Forwards to CopyFileW with wide-character paths. A nonzero bFailIfExists makes the copy fail
    /// when the target file already exists, and the Win32 result, nonzero on success, is returned
    /// unchanged.
    /// </summary>
    internal static unsafe int CopyFile(char* lpExistingFileName, char* lpNewFileName, int bFailIfExists) {
        return CopyFileW(lpExistingFileName, lpNewFileName, bFailIfExists);
    }
    /// <summary>
    /// Deletes the GDI object whose handle is stored in the first 8 bytes. A zero slot is skipped,
    /// the slot is cleared only when DeleteObject reports success, and a failed delete leaves the
    /// handle in place.
    /// </summary>
    internal static unsafe void FreeGdiObjectHandle(WTL.GdiObjectHandle* self) {
        System.UInt64 val = ((System.UInt64)((*((long*)(self)))));
        if ((val != 0) && (DeleteObject(val) != 0)) {
            *((long*)(self)) = 0;
        }
    }
    internal static unsafe void ReleaseIconPlaceholder(WTL.IconHandle* self) {
    }
    internal static void InitializeTitlePropertyKey() {
        titlePropertyKey = PKEY_Title;
    }
    /// <summary>
    /// Reports a property count of exactly 1 and returns 0 (S_OK) without reading the store's own
    /// state.
    /// </summary>
    internal static unsafe int GetPropertyCount(EvnoVel.PICollectionPropertyStore* self, System.UInt32* cProps) {
        *cProps = 1;
        return 0;
    }
    /// <summary>
    /// Releases the container's storage by passing the whole block to ReleaseContainerStorage.
    /// </summary>
    internal static unsafe void ClearAmtContainer(NativeLayouts.NativeBlock24Part133* self) {
        ReleaseContainerStorage(self);
    }
    /// <summary>
    /// Returns the presenter item collection held by the GCHandle in the first 8 bytes, cast to its
    /// interface.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static unsafe Renmevik.Model.Presenter.IPresenterItemCollection GetPresenterItemCollection(NativeHandle8Q* self) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        return ((Renmevik.Model.Presenter.IPresenterItemCollection)(pin.Target));
    }
    /// <summary>
    /// Frees the collection handle and then zeroes the slot. It pairs with
    /// AllocatePresenterItemCollectionHandle.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe void FreePresenterItemCollectionHandle(NativeHandle8Q* self) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        pin.Free();
        *((long*)(self)) = 0;
    }
    internal static unsafe void ClearAmtRange(NativeLayouts.NativeBlock24Part133* self, NativeLayouts.NativeBlock48Part07* _First, NativeLayouts.NativeBlock48Part07* _Last) {
    }
    /// <summary>
    /// A 48-byte allocation for the Amt container's elements, with the same count limit, 4096-byte
    /// cut-off and null result for zero as AllocateElementsOfSize48.
    /// </summary>
    internal static unsafe NativeLayouts.NativeBlock48Part07* AllocateAmrElements(NativeLayouts.Block48ElementAllocator* self, System.UInt64 _Count) {
        if (_Count > 384307168202282325) {
            ThrowLengthError();
        }
        System.UInt64 _Size = ((System.UInt64)((_Count * 48)));
        void* _Ptr;
        if (_Size >= 4096) {
            _Ptr = AllocateLargeBlock(_Size);
        }
        else {
            if (_Size != 0)  {
                _Ptr = @new(_Size);
            }
            else  {
                _Ptr = ((void*)(0));
            }
        }
        return ((NativeLayouts.NativeBlock48Part07*)(_Ptr));
    }
    internal static unsafe void ClearAmwState(NativeLayouts.ClearableState* self) {
    }
    /// <summary>
    /// Releases the element through ReleaseStorage. ReleaseFbElement sends a different block type
    /// to the same routine.
    /// </summary>
    internal static unsafe void ReleaseDeElement(NativeLayouts.ReleasableBlock* self) {
        ReleaseStorage(((NativeLayouts.ReleasableStorage*)(self)));
    }
    /// <summary>
    /// Passes one address as both the sequence container and its allocator, so ReleaseSequenceNodes
    /// reads both views from the start of the same block.
    /// </summary>
    internal static unsafe void ReleaseAncElement(NativeLayouts.NativeBlock16Part80* self) {
        ReleaseSequenceNodes(((NativeLayouts.SequenceContainer*)(self)), ((NativeLayouts.SequenceNodeAllocator*)(self)));
    }
    /// <summary>
    /// Always answers HResultNotImplemented and leaves *ppsi unwritten, so callers must check the
    /// returned code before using the out pointer.
    /// </summary>
    internal static unsafe int GetShellItemUnsupported(EvnoVel.PICollectionShellItem* self, IShellItem** ppsi) {
        return HResultNotImplemented;
    }
    /// <summary>
    /// Returns HResultNotImplemented for every handler and interface id, and *ppv is not written.
    /// </summary>
    internal static unsafe int BindShellItemUnsupported(EvnoVel.PICollectionShellItem* self, IBindCtx* pbc, _GUID* bhid, _GUID* riid, void** ppv) {
        return HResultNotImplemented;
    }
    /// <summary>
    /// Destroys the icon whose handle is stored in the first 8 bytes when that value is nonzero.
    /// The slot is not reset, so the wrapper still holds the old value afterwards.
    /// </summary>
    internal static unsafe void DestroyShellIconHandle(WTL.ShellIconHandle* self) {
        System.UInt64 value = ((System.UInt64)((*((long*)(self)))));
        if (value != 0)  {
            DestroyIcon(value);
        }
    }
    /// <summary>
    /// Creates the collection's GCHandle with a null target and stores its value in the first 8
    /// bytes. GetPresenterItemCollection returns null until a target is set, and
    /// FreePresenterItemCollectionHandle releases the handle.
    /// </summary>
    [System.Security.SecuritySafeCriticalAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal static unsafe NativeHandle8Q* AllocatePresenterItemCollectionHandle(NativeHandle8Q* self) {
        System.IntPtr pointer = System.IntPtr.Zero;
        pointer = ((System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(null)));
        *((long*)(self)) = ((long)(pointer.ToPointer()));
        return self;
    }
    /// <summary>
    /// This and each following property store stub returns HResultNotImplemented whatever the key,
    /// and none of them writes its out parameter.
    /// </summary>
    internal static unsafe int GetPropertyStoreInt32(EvnoVel.PropertyStoreStub* self, _tagpropertykey* key, System.Int32* value) {
        return HResultNotImplemented;
    }
    internal static unsafe int GetPropertyStoreUInt64(EvnoVel.PropertyStoreStub* self, _tagpropertykey* key, System.UInt64* value) {
        return HResultNotImplemented;
    }
    internal static unsafe int GetPropertyStoreUInt32(EvnoVel.PropertyStoreStub* self, _tagpropertykey* key, System.UInt32* value) {
        return HResultNotImplemented;
    }
    /// <summary>
    /// *value is not set, so no string passes to the caller and there is nothing for it to free.
    /// </summary>
    internal static unsafe int GetPropertyStoreString(EvnoVel.PropertyStoreStub* self, _tagpropertykey* key, char** value) {
        return HResultNotImplemented;
    }
    internal static unsafe int GetPropertyStoreBoolean(EvnoVel.PropertyStoreStub* self, _tagpropertykey* key, System.Int32* value) {
        return HResultNotImplemented;
    }
    internal static unsafe int GetPropertyStoreFileTime(EvnoVel.PropertyStoreStub* self, _tagpropertykey* key, _FILETIME* value) {
        return HResultNotImplemented;
    }
    internal static unsafe int GetPropertyStoreGuid(EvnoVel.PropertyStoreStub* self, _tagpropertykey* key, _GUID* value) {
        return HResultNotImplemented;
    }
    internal static unsafe int GetPropertyStoreVariant(EvnoVel.PropertyStoreStub* self, _tagpropertykey* key, tagPROPVARIANT* value) {
        return HResultNotImplemented;
    }
    /// <summary>
    /// The bind context is ignored and the store stays uninitialized; the result is always
    /// HResultNotImplemented.
    /// </summary>
    internal static unsafe int InitializePropertyStore(EvnoVel.PropertyStoreStub* self, IBindCtx* bindContext) {
        return HResultNotImplemented;
    }
    internal static unsafe int GetPropertyStoreInterface(EvnoVel.PropertyStoreStub* self, _tagpropertykey* key, _GUID* interfaceId, void** result) {
        return HResultNotImplemented;
    }
    /// <summary>
    /// None of the open variants writes *result, so a caller must not use or release it after this
    /// result.
    /// </summary>
    internal static unsafe int OpenPropertyStore(EvnoVel.PropertyStoreStub* self, _tagpropertykey* keys, System.UInt32 keyCount, GETPROPERTYSTOREFLAGS flags, _GUID* interfaceId, void** result) {
        return HResultNotImplemented;
    }
    internal static unsafe int OpenPropertyStoreFromObject(EvnoVel.PropertyStoreStub* self, GETPROPERTYSTOREFLAGS flags, IUnknown* creator, _GUID* interfaceId, void** result) {
        return HResultNotImplemented;
    }
    internal static unsafe int OpenPropertyStoreByFlags(EvnoVel.PropertyStoreStub* self, GETPROPERTYSTOREFLAGS flags, _GUID* interfaceId, void** result) {
        return HResultNotImplemented;
    }
    /// <summary>
    /// The shell item stub methods also return HResultNotImplemented regardless of their arguments,
    /// and *order is left unset.
    /// </summary>
    internal static unsafe int GetShellItemAttributesUnsupported(EvnoVel.ShellItemStub* self, IShellItem* other, System.UInt32 hint, System.Int32* order) {
        return HResultNotImplemented;
    }
    internal static unsafe int GetShellItemCountUnsupported(EvnoVel.ShellItemStub* self, System.UInt32 mask, System.UInt32* attributes) {
        return HResultNotImplemented;
    }
    /// <summary>
    /// *name is not allocated, so there is nothing for a caller to free.
    /// </summary>
    internal static unsafe int GetShellItemDisplayName(EvnoVel.ShellItemStub* self, _SIGDN nameType, char** name) {
        return HResultNotImplemented;
    }
    internal static unsafe int GetShellItemAtIndex(EvnoVel.ShellItemStub* self, IShellItem** item) {
        return HResultNotImplemented;
    }
    internal static unsafe int BindShellItemArray(EvnoVel.ShellItemStub* self, IBindCtx* bindContext, _GUID* handlerId, _GUID* interfaceId, void** result) {
        return HResultNotImplemented;
    }
    /// <summary>
    /// Releases the block through ReleaseStorage, the same routine that ReleaseDeElement uses.
    /// </summary>
    internal static unsafe void ReleaseFbElement(NativeLayouts.NativeBlock16A* self) {
        ReleaseStorage(((NativeLayouts.ReleasableStorage*)(self)));
    }
    /// <summary>
    /// Returns the same address typed as the sequence node allocator that AllocatePmElements takes.
    /// </summary>
    internal static unsafe NativeLayouts.SequenceNodeAllocator* CastToRxPointer(NativeLayouts.SequenceAllocatorSource* self) {
        return ((NativeLayouts.SequenceNodeAllocator*)(self));
    }
    /// <summary>
    /// Points the sequence iterator at a 40-byte node, the layout that AllocatePmElements hands
    /// out, by storing the node's address in the iterator's first field.
    /// </summary>
    internal static unsafe NativeLayouts.SequenceIterator* SetSequenceIteratorNode(NativeLayouts.SequenceIterator* self, NativeLayouts.Block40_054* _Pnode, NativeLayouts.SequenceContainer* _Plist) {
        *((long*)(self)) = (long)_Pnode;
        return self;
    }
    /// <summary>
    /// A 40-byte sequence node allocation with the same count limit and size thresholds as
    /// AllocateMatchElements; a zero count gives null.
    /// </summary>
    internal static unsafe NativeLayouts.Block40_054* AllocatePmElements(NativeLayouts.SequenceNodeAllocator* self, System.UInt64 _Count) {
        if (_Count > 461168601842738790) {
            ThrowLengthError();
        }
        System.UInt64 _Size = ((System.UInt64)((_Count * 40)));
        void* _Ptr;
        if (_Size >= 4096) {
            _Ptr = AllocateLargeBlock(_Size);
        }
        else {
            if (_Size != 0)  {
                _Ptr = @new(_Size);
            }
            else  {
                _Ptr = ((void*)(0));
            }
        }
        return ((NativeLayouts.Block40_054*)(_Ptr));
    }
    /// <summary>
    /// Both Wh and Xz blocks are released through ReleaseSharedElementStorage, which sees their 16
    /// bytes as that storage type.
    /// </summary>
    internal static unsafe void ReleaseWhElement(NativeLayouts.Block16_084* self) {
        ReleaseSharedElementStorage(((NativeLayouts.SharedElementStorage*)(self)));
    }
    internal static unsafe void ReleaseXzElement(NativeLayouts.Block16_112* self) {
        ReleaseSharedElementStorage(((NativeLayouts.SharedElementStorage*)(self)));
    }
    /// <summary>
    /// A sized delete of 16 bytes, done only when _Dealloc is true, like the 40-byte delete in
    /// FreeAlzStorage.
    /// </summary>
    internal static unsafe void FreeAniStorage(NativeLayouts.Layout16Block50* self, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool _Dealloc) {
        if (_Dealloc) {
            delete(self, 16UL);
        }
    }
    /// <summary>
    /// Reports a fixed count of 3 properties and returns 0 (S_OK), whereas the collection store
    /// reports 1.
    /// </summary>
    internal static unsafe int GetMatchPropertyCount(EvnoVel.PIMatchPropertyStore* self, System.UInt32* cProps) {
        *cProps = 3;
        return 0;
    }
    /// <summary>
    /// Returns the fast update hint factory held by this struct's GCHandle, cast to its interface.
    /// </summary>
    [System.Security.SecuritySafeCriticalAttribute()]
    internal static unsafe Renmevik.Model.Presenter.IDocumentFastUpdateHintFactory GetDocumentFastUpdateHintFactory(NativeHandle8N* self) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        return ((Renmevik.Model.Presenter.IDocumentFastUpdateHintFactory)(pin.Target));
    }
    /// <summary>
    /// Frees the hint factory's handle and then zeroes the slot.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe void FreeDocumentFastUpdateHintFactoryHandle(NativeHandle8N* self) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        pin.Free();
        *((long*)(self)) = 0;
    }
    /// <summary>
    /// Returns the presenter item match stored as the target of this struct's GCHandle.
    /// </summary>
    [System.Security.SecuritySafeCriticalAttribute()]
    internal static unsafe Renmevik.Model.Presenter.IPresenterItemMatch GetPresenterItemMatch(NativeHandle8R* self) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        return ((Renmevik.Model.Presenter.IPresenterItemMatch)(pin.Target));
    }
    /// <summary>
    /// Frees the match handle and then resets the slot to 0.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Security.SecurityCriticalAttribute()]
    internal static unsafe void FreePresenterItemMatchHandle(NativeHandle8R* self) {
        System.IntPtr pointer = new System.IntPtr(*((long*)(self)));
        System.Runtime.InteropServices.GCHandle pin = ((System.Runtime.InteropServices.GCHandle)(pointer));
        pin.Free();
        *((long*)(self)) = 0;
    }
    /// <summary>
    /// Returns HResultNotImplemented and leaves *ppsi unwritten.
    /// </summary>
    internal static unsafe int GetMediaShellItemUnsupported(EvnoVel.PIMediaShellItem* self, IShellItem** ppsi) {
        return HResultNotImplemented;
    }
    /// <summary>
    /// Clears *attributes to 0 and returns 1 (S_FALSE) whenever any attribute bit is requested,
    /// because all-zero attributes differ from any nonzero mask. A zero mask returns 0 (S_OK).
    /// Example: mask 0x4 gives attributes 0 and result 1.
    /// </summary>
    internal static unsafe int GetMediaShellItemFlag(EvnoVel.PIMediaShellItem* self, System.UInt32 mask, System.UInt32* attributes) {
        *attributes = 0;
        return (0 != mask) ? 1 : 0;
    }
    /// <summary>
    /// Binding is not provided: the call returns HResultNotImplemented and *ppv is not written.
    /// </summary>
    internal static unsafe int BindMediaShellItemUnsupported(EvnoVel.PIMediaShellItem* self, IBindCtx* pbc, _GUID* bhid, _GUID* riid, void** ppv) {
        return HResultNotImplemented;
    }
    /// <summary>
    /// Returns 1 (S_FALSE) for every comparison without writing *piOrder, so any two items are
    /// reported as not the same.
    /// </summary>
    internal static unsafe int CompareMediaShellItems(EvnoVel.PIMediaShellItem* self, IShellItem* psi, System.UInt32 hint, System.Int32* piOrder) {
        return 1;
    }
}
