/*
 * Holds two native window handles, one for the video window and one for the application window. It
 * converts them between 64-bit integers, raw pointers and IntPtr without ever dereferencing them.
 */
using System;
using Renmevik.Component.Media;

namespace Renmevik.Component.MiriRia
{
    /// <summary>
    /// MiriRia.CompositionContainer class
    /// </summary>
    public class CompositionContainer : ICompositionContainer
    {
        #region Construction & Destruction

        #region Constructor

        /// <summary>
        /// Constructor that initialize a CompositionContainer with a video and an application window.
        /// </summary>
        /// <param name="hWnd">Pointer to video window.</param>
        /// <param name="hWndApp">Pointer to application window.</param>
        unsafe public CompositionContainer(UInt64 hWnd, UInt64 hWndApp)
        {
            // The numbers are reinterpreted as pointers with no check, and zero becomes a null
            // pointer.
            m_hWnd = (WindowHandle*)hWnd;
            m_hWndApp = (WindowHandle*)hWndApp;
        }

        #endregion

        #endregion Construction & Destruction

        #region ICompositionContainer Members
       
        unsafe public IntPtr HWnd
        {
            get
            {
                // Returns exactly the stored address, so a value given to the constructor or the
                // setter comes back unchanged.
                return new IntPtr((void*)(m_hWnd));
            }
            set
            {
                m_hWnd = (WindowHandle*)value.ToPointer();
            }
        }

        unsafe public IntPtr HWndApp
        {
            get
            {
                return new IntPtr((void*)(m_hWndApp));
            }
            set
            {
                m_hWndApp = (WindowHandle*)value.ToPointer();
            }
        }

        #endregion //ICompositionContainer Members

        private unsafe WindowHandle * m_hWnd;
        private unsafe WindowHandle * m_hWndApp;

    }
}
