using System;

using Renmevik.Library.Base;
using Renmevik.Library.Publishing;
using Renmevik.Model.Session;
using Renmevik.Common;

using Renmevik.Publishing.BackgroundTransferService;

namespace Renmevik.Library.Synchronization.LocalMediaToDownload
{
  public class MediaDownloadVisitor : LocalMediaDownloadVisitor
  {
    public MediaDownloadVisitor(IBackgroundDownloadManager downloadManager, IMediaManager mediaManager, Guid sessionId)
      : base(downloadManager, mediaManager, sessionId)
    {
    }

    protected override IBackgroundTransferJob CreateJobFor(Uri source)
    {
      IBackgroundTransferJob job = base.CreateJobFor(source);     

      // Make sure we can try the job a few times in a case of a network fault
      job.MaxAttemptsOnNetworkFault = 3;
      job.WaitRetryTimeOut = 2000;

      return job;
    }
  }
}
