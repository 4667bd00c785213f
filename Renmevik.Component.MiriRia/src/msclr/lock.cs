/*
 * A scoped lock: the constructor enters the object's monitor and Dispose leaves it.
 */
using System;
using System.Threading;

namespace msclr
{
    public sealed class @lock : IDisposable
    {
        private object m_object;

        public @lock(object obj)
        {
            Monitor.Enter(obj);
            m_object = obj;
        }

        public void Dispose()
        {
            if (m_object != null)
            {
                Monitor.Exit(m_object);
                m_object = null;
            }
        }
    }
}
