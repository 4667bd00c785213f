using System;
using System.Threading;

namespace Renmevik.Common
{
    /// <summary>
    /// Runs an action after a delay; a new call replaces the action still waiting, so only the
    /// last one runs.
    /// </summary>
    public class LastActionDispatcherTimer
    {
        private Timer m_timer;
        private readonly object m_lock = new object();

        public void TimedInvoke(long milliseconds, Action action)
        {
            lock (m_lock)
            {
                m_timer?.Dispose();
                m_timer = new Timer(state => action(), null, milliseconds, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Drops the action still waiting, if any.
        /// </summary>
        public void Cancel()
        {
            lock (m_lock)
            {
                m_timer?.Dispose();
                m_timer = null;
            }
        }
    }
}
