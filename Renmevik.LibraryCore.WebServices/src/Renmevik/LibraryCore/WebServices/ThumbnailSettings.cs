using System.Runtime.Serialization;

namespace Renmevik.LibraryCore.WebServices
{
    /// <summary>
    /// Sizes (pixels) and JPEG qualities (percent) of the thumbnails made for publishing.
    /// </summary>
    [DataContract(Namespace = "http://schema.renmevik.com/2007/10/DCPSpecific")]
    public class ThumbnailSettings
    {
        [DataMember] public int ThumbnailMatchSizeWidth { get; set; }
        [DataMember] public int ThumbnailMatchSizeHeight { get; set; }
        [DataMember] public int ThumbnailMatchQuality { get; set; }
        [DataMember] public int ThumbnailSceneSizeWidth { get; set; }
        [DataMember] public int ThumbnailSceneSizeHeight { get; set; }
        [DataMember] public int ThumbnailSceneQuality { get; set; }
        [DataMember] public int ThumbnailSegmentSizeWidth { get; set; }
        [DataMember] public int ThumbnailSegmentSizeHeight { get; set; }
        [DataMember] public int ThumbnailSegmentQuality { get; set; }
        [DataMember] public int ThumbnailMediaSizeWidth { get; set; }
        [DataMember] public int ThumbnailMediaSizeHeight { get; set; }
        [DataMember] public int ThumbnailMediaQuality { get; set; }
        [DataMember] public int ThumbnailPrintWidth { get; set; }
        [DataMember] public int ThumbnailPrintHeight { get; set; }
        [DataMember] public int ThumbnailPrintQuality { get; set; }
    }
}
