using System.Collections.Generic;

namespace Renmevik.Common
{
    /// <summary>
    /// Keeps released objects for reuse; a request takes one back or creates a new one.
    /// </summary>
    public class ObjectPool<T> where T : new()
    {
        private readonly Stack<T> m_objects = new Stack<T>();

        public T RequestObject()
        {
            lock (m_objects)
            {
                return m_objects.Count > 0 ? m_objects.Pop() : new T();
            }
        }

        public void ReleaseObject(T item)
        {
            lock (m_objects)
            {
                m_objects.Push(item);
            }
        }
    }
}
