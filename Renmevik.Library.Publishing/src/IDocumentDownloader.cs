/*
 * Declares a publishing job configured with a DCPReference Source, a target Document, a media
 * folder and a DownloadMedia switch, exposing a read-only SourceUrl.
 */
using Renmevik.Common;
using Renmevik.Library.Base;
using Renmevik.Model.Session;

namespace Renmevik.Library.Publishing
{
    public interface IDocumentDownloader : IPublishingJob
    {
        DCPReference Source { get; set; }

        Document Document { get; set; }

        IMediaManager MediaManager { set; }

        ISessionManager SessionManager { get; set; }

        string MediaFolder { get; set; }

        string SourceUrl { get; }

        bool DownloadMedia { get; set; }
    }
}
