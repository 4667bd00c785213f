/*
 * Declares a publishing job configured with a Document, target collection, channel, keywords,
 * conversion switches, managers and automatic login info, exposing a read-only RemoteDocumentURL.
 */
using System;

using Renmevik.Common;
using Renmevik.DCPSecurity.Base;
using Renmevik.Library.Base;
using Renmevik.Model.Session;

namespace Renmevik.Library.Publishing
{
    /// <summary>
    /// Callback shapes for a publisher job finishing or failing; the scheduler's events use them,
    /// and the failure shape also carries the exception.
    /// </summary>
    public delegate void PublishingJobCompletedHandler(IDocumentPublisher job);
    public delegate void PublishingJobFailedHandler(IDocumentPublisher job, Exception ex);

    public interface IDocumentPublisher : IPublishingJob
    {
        Document Document { get; set; }

        IMediaManager MediaManager  { set; }

        ILibrarySession LibrarySession { set; }

        bool ConvertThumbnails { get; set; }

        bool ConvertVideos { get; set; }

        string RemoteDocumentURL { get; }

        long TargetCollection { get; set; }

        long ChannelId { get; set; }

        KeywordList Keywords { get; set; }

        ISessionManager SessionManager { get; set; }

        AutomaticLoginInfo AutomaticLoginInfo { get; set;  }
    }
}
