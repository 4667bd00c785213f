/*
 * Declares a publishing job with separate switches for thumbnail and video conversion, and
 * write-only profiles, thumbnail settings, destination folder and signature.
 */
using Renmevik.Common;
using Renmevik.LibraryCore.WebServices;

namespace Renmevik.Library.Publishing
{
    public interface IDocumentMediaConverter : IPublishingJob
    {
        bool ConvertThumbnails { get; set; }

        EncodingProfiles EncodingProfiles { set; }

        ThumbnailSettings ThumbnailSettings { set; }

        bool ConvertVideos { get; set; }

        string DestinationFolder { set; }

        string SoftwareCopyrightSignature { set; }
    }
}
