/*
 * Answers the platform video capability queries with constants. In-place playback, exact
 * positioning, native stepping and advanced progressive download report true. Initial play, media
 * ready, preloading and preview image report false. The positioning correction is 0. Every member
 * is virtual, so a derived class can change any single answer.
 */
using Renmevik.Component.MediaCore;

namespace Renmevik.Component.MiriRia
{
	/// <summary>
	/// Class PlatformVideoCapabilities.
	/// </summary>
	public class PlatformVideoCapabilities : IPlatformVideoCapabilities
	{
		//--------------------------------------------	PlatformVideoCapabilities::public

		#region public

		public PlatformVideoCapabilities()
		{
		}

		#endregion public

		//--------------------------------------------	PlatformVideoCapabilities::private

		#region private members

		public virtual bool RequiresInitialPlay
		{
			get
			{
				return false;
			}
		}

		public virtual bool SupportsInPlacePlayback
		{
			get
			{
				return true;
			}
		}

		public virtual bool SupportsMediaReady
		{
			get
			{
				return false;
			}
		}

		public virtual bool SupportsExactPositioning
		{
			get
			{
				return true;
			}
		}

		public virtual bool SupportsNativeStepping
		{
			get
			{
				return true;
			}
		}

		public virtual bool SupportsPreloading
		{
			get
			{
				return false;
			}
		}

		public virtual bool SupportsAdvancedProgressiveDownload
		{
			get
			{
				return true;
			}
		}

		public virtual bool SupportsPreviewImage
		{
			get
			{
				return false;
			}
		}

		public virtual long CorrectionForPositioning
		{
			get
			{
				return 0;
			}
		}

		public virtual int NativeSteppingVideoPositionDelayMS
		{
			get 
			{
				return int.MinValue;
			}
		}

		#endregion private
	}
}
