/*
 * Wraps a presenter item match's lock for one owner. It tracks whether this instance holds the
 * lock, so acquiring twice succeeds without calling the match again. Releasing calls the match
 * only when the lock is held. With no match, acquiring always succeeds and releasing always
 * returns false.
 */
#region Using Directives


using Renmevik.Model.Presenter;

#endregion // Using Directives

namespace Renmevik.ViewModel.Tagger
{
    public class PIMatchLocker : IDocumentLocking
    {
        private IPresenterItemMatch m_match;

        private bool m_isMyLock;

        private object m_lockObject = new object();

        public PIMatchLocker(IPresenterItemMatch match)
        {
            m_match = match;
        }

        public bool TryAcquireLock()
        {
            if (m_match == null)
            {
                return true;
            }

            lock (m_lockObject)
            {
                // If this instance already holds the lock, TryAcquireLock2 is not called again.
                // One ReleaseLock therefore undoes any number of acquires.
                if (m_isMyLock)
                {
                    return true;
                }

                m_isMyLock = m_match.TryAcquireLock2();
                return m_isMyLock;
            }
        }

        public bool ReleaseLock()
        {
            if (m_match == null)
            {
                return false;
            }

            lock (m_lockObject)
            {
                if (m_isMyLock)
                {
                    m_match.ReleaseLock2();
                    m_isMyLock = false;
                    return true;
                }
                else
                {
                    return false; // Not my lock.
                }
            }
        }
    }
}
