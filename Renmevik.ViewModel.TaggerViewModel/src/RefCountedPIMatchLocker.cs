/*
 * Wraps a presenter item match's own lock in a reentrant, reference-counted lock, so nested
 * acquires and releases reach the match only on the first acquire and the last release. m_isMyLock
 * and m_refCount change together under m_lockObject: either true with a count of at least 1, or
 * false with 0. After disposal m_match is null, so acquiring reports success without locking and
 * releasing reports false. Exceptions inside the lock methods become a false result.
 */
using System;

namespace Renmevik.ViewModel.Tagger
{
    public class RefCountedPIMatchLocker : Common.DisposableObject, IDocumentLocking
    {
        private Model.Presenter.IPresenterItemMatch m_match;
        private object m_lockObject = new object();

        public RefCountedPIMatchLocker(Model.Presenter.IPresenterItemMatch match)
        {
            m_match = match;
        }
        /// <summary>
        /// Disposal expects no hold to be left; if one is, the thrown exception is caught so the
        /// match's lock is still released and the state reset before the match is dropped. Example:
        /// two acquires and one release leave a count of 1, so disposal calls ReleaseLock2.
        /// </summary>
        protected override void DisposeDerived()
        {
            lock (m_lockObject)
            {
                if (m_match == null)
                    return;

                try
                {
                    if (m_isMyLock)
                        throw new Exception("RefCountedPIMatchLocker.DisposeDerived: " +
                            "m_isMyLock. m_refCount == " + m_refCount.ToString());

                    if (m_refCount != 0)
                        throw new Exception("RefCountedPIMatchLocker.DisposeDerived: " + 
                            "!m_isMyLock. m_refCount == " + m_refCount.ToString());//ReleaseLock should have ensured this!
                }
                catch (Exception)
                {
                    if (m_isMyLock)
                        m_match.ReleaseLock2();
                    m_isMyLock = false;
                    m_refCount = 0;
                }

                m_match = null;
            }
        }

        #region IDocumentLocking Members
        /// <summary>
        /// Number of nested successful acquires; it is nonzero only while m_isMyLock is true.
        /// </summary>
        private int m_refCount = 0;
        private bool m_isMyLock = false;

        public bool TryAcquireLock()
        {
            lock (m_lockObject)
            {
                if (m_match == null)
                    return true; //VS259365: a no-op lock always acquired and everything works ok; if we return false, we will have problems

                try
                {
                    // A reentrant acquire only raises the count, for example from 1 to 2, without
                    // calling the match again.
                    if (m_isMyLock)
                    {
                        if (m_refCount <= 0)
                            throw new Exception("RefCountedPIMatchLocker.TryAcquireLock: " + 
                            "m_isMyLock. m_refCount == " + m_refCount.ToString());

                        m_refCount++;
                        return true;
                    }

                    // Only the first acquire asks the match; a refusal leaves the state at false
                    // and 0.
                    bool acquired = m_match.TryAcquireLock2();

                    if (acquired)
                    {
                        m_isMyLock = true;
                        m_refCount = 1;
                    }
                    else
                    {
                        m_isMyLock = false;
                        m_refCount = 0;
                    }
                    
                    return acquired;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }


        /// <summary>
        /// Example: a count of 2 drops to 1 and returns false; a count of 1 calls ReleaseLock2 and
        /// returns true. A release without a hold throws internally and returns false.
        /// </summary>
        public bool ReleaseLock() //returns true if an actual lock was released and the lock hold count is 0
        {
            lock (m_lockObject)
            {
                if (m_match == null)
                    return false;

                try
                {
                    if (m_isMyLock)
                    {
                        if (m_refCount <= 0)
                            throw new Exception("RefCountedPIMatchLocker.Release: m_refCount == " + m_refCount.ToString());

                        if (m_refCount >= 2)
                        {
                            m_refCount--;
                            return false;
                        }

                        m_match.ReleaseLock2();
                        m_refCount = 0;
                        m_isMyLock = false;
                        return true;
                    }

                    throw new Exception("RefCountedPIMatchLocker.Release: !m_isMyLock. m_refCount=" + m_refCount.ToString());
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }


        /// <summary>
        /// Tests whether the match is really locked by this locker.
        /// </summary>  
        public bool IsLockedByMe()
        {
            // After disposal this is always false, whatever the flag holds.
            if (m_match == null)
                return false;
            return m_isMyLock;
        }
        #endregion
   }
}
