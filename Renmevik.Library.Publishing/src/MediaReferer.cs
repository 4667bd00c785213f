using System;

namespace Renmevik.Library.Publishing
{
	//Purpose: Track media object referer in document body
	//         to be able to upload a media only once, but
	//         able to modify the correct referer in document body
	//         after upload.
	//         Remap functions can be used to change referer to 
	//         media AND to set source for media download job.
	[Flags]
	public enum MediaReferer
	{
		AudioComment        = 1 << 0,
		DocumentThumbnail   = 1 << 1,
		DrawingImage        = 1 << 2,
		FileAttachment      = 1 << 3,
		MarkerThumbnail     = 1 << 4,
		MediaThumbnail      = 1 << 5,
		Video               = 1 << 6,
		SceneThumbnail      = 1 << 7,
		SegmentThumbnail    = 1 << 8,
		DataSource          = 1 << 9,
		ImageResource       = 1 << 10,
		AuxiliaryMedia      = 1 << 11,
		AllButVideo         = All & ~Video,
		All                 = (1 << 12) - 1,

		// Other names the code gives to the same referers
		MediaVideoProxy     = Video,
		VideoMediaLocalURL  = Video,
		MediaFile           = AuxiliaryMedia,
		AudioMediaLocalURL  = AuxiliaryMedia,
		Picture             = AuxiliaryMedia,
		AudioCommentAudioURL = AudioComment,
		FileDescriptionItemDownloadURL = FileAttachment,
		AttachedFile        = FileAttachment,
		Document            = DocumentThumbnail,
		Drawing             = DrawingImage,
		Media               = MediaThumbnail,
		Scene               = SceneThumbnail,
		Segment             = SegmentThumbnail,
		Everything          = All,
	}
}
