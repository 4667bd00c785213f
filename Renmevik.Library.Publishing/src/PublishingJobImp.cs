/*
 * Base class for publishing jobs built on BackgroundWorker. IsEndOfChain defaults to false and
 * RequiresNetwork reports true unless a subclass overrides it. The worker's log calls go to
 * LogHelper with the settable Logger. Virtual tests sort exceptions into network, timeout or any
 * failure.
 */
using Renmevik.Common;
using Renmevik.Component.ReporterLib;
using System;
using System.Net;
using System.ServiceModel;

namespace Renmevik.Library.Publishing
{
    public abstract class PublishingJobImp : BackgroundWorker, IPublishingJob
    {
        private const int skipFramesCount = 2;

        public PublishingJobImp()
            : base()
        {
            IsEndOfChain = false;
        }

        public PublishingJobImp(Guid sessionId)
            : base(sessionId)
        {
            IsEndOfChain = false;
        }

        #region IPublishingJob
        public virtual bool RequiresNetwork
        {
            get { return true; }
        }

        public virtual bool IsEndOfChain { get; set; }

        #endregion

        #region IComponentBase
        public virtual IComponentLogger Logger { get; set; }

        #endregion

        #region LogHelper
        protected override void LogError(Exception ex) { LogHelper.LogException(Logger, ex, skipFramesCount); }

        protected override void LogError(string msg, Exception ex) { LogHelper.LogException(Logger, msg, ex, skipFramesCount); }

        protected override void LogError(string msg) { LogHelper.LogError(Logger, msg, skipFramesCount); }

        protected override void LogWarning(string msg) { LogHelper.LogWarning(Logger, msg, skipFramesCount); }

        protected override void LogInfo(string msg) { LogHelper.LogInfo(Logger, msg, skipFramesCount); }

        protected override void LogVerbose(string msg) { LogHelper.LogVerbose(Logger, msg, skipFramesCount); }
        #endregion

        #region

        /// <summary>
        /// FaultException and ActionNotSupportedException derive from CommunicationException but
        /// are excluded here. Example: an EndpointNotFoundException counts as a network failure, a
        /// FaultException does not, and any WebException does.
        /// </summary>
        protected virtual bool IsNetworkException(Exception exception)
        {
            if ((exception is CommunicationException) && !(exception is System.ServiceModel.FaultException) && !(exception is System.ServiceModel.ActionNotSupportedException))
            {
                return true;
            }
            else if (exception is WebException)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only TimeoutException and its subclasses match; IsNetworkException does not match them,
        /// so the two tests do not overlap for those types.
        /// </summary>
        protected virtual bool IsTimeOutException(Exception exception)
        {
            if (exception is TimeoutException)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True for any non-null exception, whatever its type.
        /// </summary>
        protected virtual bool IsAnyException(Exception exception)
        {
            if (exception != null)
            {
                return true;
            }

            return false;
        }

        #endregion
    }
}
