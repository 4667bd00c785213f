using System;

using Renmevik.Model.Session;
using Renmevik.Publishing.BackgroundTransferService;

using Renmevik.Library.Publishing;

namespace Renmevik.Library.Synchronization
{
    /// <summary>
    /// Performs the tasks required after the download of a media successfully completes
    /// </summary>
    public abstract class MediaDownloadVisitorBase : Renmevik.Library.Publishing.MediaDownloadVisitorBase
    {
        public MediaDownloadVisitorBase(IBackgroundDownloadManager downloadManager, IMediaManager mediaManager, Guid sessionId) : base(downloadManager, mediaManager, sessionId)
        { }

        protected override IBackgroundTransferJob CreateJobFor(Uri source)
        {
            var job = base.CreateJobFor(source);
            if (job == null)
                return null;

            // Special timeout parameters for media files (big, prone to failure)
            job.MaxAttemptsOnNetworkFault = 3;
            job.WaitRetryTimeOut = 2000;

            return (job);
        }
    }

    public abstract class MediaUploadVisitorBase : Renmevik.Library.Publishing.MediaUploadVisitorBase
    {
        public MediaUploadVisitorBase(IBackgroundTransferManager transferManager, IMediaManager mediaManager, Guid sessionId) : base(transferManager, mediaManager, sessionId)
        { }

        protected override IBackgroundTransferJob CreateJobFor(Uri source)
        {
            var job = base.CreateJobFor(source);

            // Special timeout parameters for media files (big, prone to failure)
            job.MaxAttemptsOnNetworkFault = 4;
            job.WaitRetryTimeOut = 4000;

            return (job);
        }
    }
}
