/*
 * Supplies a base for synchronization jobs on top of the publishing job contractor, with JobType
 * left to subclasses and default identifiers that mean no local or remote item.
 */
using Renmevik.Common;

using Renmevik.Library.Base;

namespace Renmevik.Library.Synchronization
{
    public abstract class SynchronizationJobContractor : Publishing.PublishingJobContractor, ISynchronizationJob
    {
        public abstract SynchronizationJobType JobType
        {
            get;
        }

        public SynchronizationJobContractor()
        { }

        /// <summary>
        /// -1 is the default id for both sides until a subclass overrides it.
        /// </summary>
        public virtual long LocalId
        {
            get
            {
                return (-1);
            }
        }

        public virtual long RemoteId
        {
            get
            {
                return (-1);
            }
        }

        /// <summary>
        /// Each read returns a newly constructed reference rather than a shared one.
        /// </summary>
        public virtual DCPReference LocalReference
        {
            get
            {
                return (new DCPReference());
            }
        }

        public virtual DCPReference RemoteReference
        {
            get
            {
                return (new DCPReference());
            }
        }
    }
}
