/*
 * Declares a publishing job that takes a Document, a target collection and an
 * IBackgroundUploadManager, exposing a read-only RemoteDocumentURL.
 */
using Renmevik.Common;
using Renmevik.Library.Base;
using Renmevik.Model.Session;
using Renmevik.Publishing.BackgroundTransferService;

namespace Renmevik.Library.Publishing
{
    public interface IDocumentUploader : IPublishingJob
    {
        string RemoteDocumentURL { get; }
        long TargetCollection { get; set; }
        Document Document { get; set; }
        IMediaManager MediaManager { set; }
        ISessionManager SessionManager{ get; set; }
        IBackgroundUploadManager BackgroundUploadManager { get; set; }
    }
}
