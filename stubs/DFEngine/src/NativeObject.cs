/*
 * Stand-in for the native DF media engine (see README, "Stand-ins"). The engine's interfaces are
 * native structs reached through pointers; here each struct is a block that holds a handle to a
 * managed object doing the work. AddRef and Release count references as COM objects do; the last
 * Release frees the block and the object's own resources.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace DFEngine
{
    internal abstract class NativeObject
    {
        private int m_refCount = 1;
        private IntPtr m_block;

        /// <summary>
        /// Allocates the native block of interface T that stands for obj.
        /// </summary>
        internal static unsafe T* Wrap<T>(NativeObject obj) where T : unmanaged
        {
            IntPtr block = Marshal.AllocHGlobal(IntPtr.Size);
            *(IntPtr*)block = GCHandle.ToIntPtr(GCHandle.Alloc(obj));
            obj.m_block = block;
            return (T*)block;
        }

        internal static TObject From<TObject>(IntPtr handle) where TObject : NativeObject
        {
            return (TObject)GCHandle.FromIntPtr(handle).Target;
        }

        internal unsafe T* Block<T>() where T : unmanaged
        {
            return (T*)m_block;
        }

        internal uint AddRef()
        {
            return (uint)Interlocked.Increment(ref m_refCount);
        }

        internal uint Release()
        {
            int count = Interlocked.Decrement(ref m_refCount);
            if (count == 0)
            {
                FinalRelease();
                IntPtr block = m_block;
                m_block = IntPtr.Zero;
                unsafe
                {
                    GCHandle.FromIntPtr(*(IntPtr*)block).Free();
                }
                Marshal.FreeHGlobal(block);
            }
            return (uint)count;
        }

        /// <summary>
        /// Releases what the object holds when its last reference goes.
        /// </summary>
        protected virtual void FinalRelease()
        {
        }
    }
}
