using System;
using Renmevik.Library.Base;

namespace Renmevik.Library
{
	/// <summary>
	/// A match as a library search lists it: what the listing shows without loading the document.
	/// </summary>
	public class RGMatchExtended : MatchBasic
	{
		public DateTime Date { get; set; }
		public string ThumbnailRemote { get; set; }
		public string Trailer { get; set; }
		public bool HasTrailer
		{
			get { return !string.IsNullOrEmpty(Trailer); }
		}
		public int AnnotationCount { get; set; }
		public int SceneCount { get; set; }
		public int SegmentCount { get; set; }
		public long OverallMediaSizeInBytes { get; set; }
		public long OverallVideoDuration { get; set; }
		public Base.KeywordList Keywords { get; set; }
	}
}
