/*
 * Reports capture devices as a list that is always empty. It exposes a change event whose handler
 * list is guarded by the instance lock. The protected raise method lets a derived class announce
 * that the list has changed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Renmevik.Component.Media;

namespace Renmevik.Component.MiriRia
{
    /// <summary>
    /// MiriRia.CaptureDeviceEnumerator class
    /// </summary>
    public class CaptureDeviceEnumerator : ICaptureDeviceEnumerator
    {
        #region Public Properties Accessors

        #region CaptureDevices
        /// <summary>
        /// Gets the list of capture devices.
        /// <para>The list is created each time this accessor is called.</para>
        /// </summary>
        public virtual List<ICaptureDevice> CaptureDevices
        {
            get
            {
                // A new empty list is built on every read, so a caller that adds to the returned
                // list changes only its own copy, and the next read is empty again.
                return new List<ICaptureDevice>();
            }
        } 
        #endregion

        #endregion

        #region Events

        #region CaptureDeviceListChangedHandler Event

        #region Event declaration

        /// <summary>
        /// Declaration of the event that a class listening to this object could register onto.
        /// </summary>
        private event CaptureDeviceListChangedHandler pevtCaptureDeviceListChanged;

        /// <summary>
        /// The CaptureDeviceListChanged event is signaled each time the list of capture devices changed.
        /// </summary>
        public virtual event CaptureDeviceListChangedHandler CaptureDeviceListChanged
        {
            // Locks on this instance, so concurrent add and remove calls never overwrite each
            // other's result.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                pevtCaptureDeviceListChanged = (CaptureDeviceListChangedHandler)System.Delegate.Combine(this.pevtCaptureDeviceListChanged, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                pevtCaptureDeviceListChanged = (CaptureDeviceListChangedHandler)System.Delegate.Remove(this.pevtCaptureDeviceListChanged, value);
            }
        }

        #endregion

        #region Event raising method


        /// <summary>
        /// Raises the CaptureDeviceListChanged event of an object.
        /// </summary>
        protected virtual void raise_CaptureDeviceListChanged()
        {
            // The local copy keeps the call valid even if the last handler is removed on another
            // thread after the check.
            CaptureDeviceListChangedHandler handler = this.pevtCaptureDeviceListChanged;
            if (handler != null)
            {
                // The handler takes no arguments, so listeners must read CaptureDevices again to
                // learn the new list.
                handler();
            }
        }

        #endregion

        #endregion
 
        #endregion

    }
}
