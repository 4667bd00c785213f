using df_CorePlayer;
using Renmevik.Library.Base;

namespace Renmevik.Component.MiriRia.Impl
{
	/// <summary>
	/// Reads a media file's properties by opening it through the engine.
	/// </summary>
	public partial class MediaPropertiesExtractor
	{
		public virtual MediaProperties GetMediaProperties( string path )
		{
			return MediaPropertiesReader.ToMediaProperties( ISourceCache.Probe( path ), path );
		}
	}
}
