/*
 * Implements IMediaPropertiesRetriever on a reference-counted disposable base. The parameterless
 * constructor chains to the logger constructor with null, and DisposeDerived releases nothing.
 */
using Renmevik.Common;
using Renmevik.Component.Media;
using Renmevik.Component.ReporterLib;

namespace Renmevik.Component.MiriRia.Impl
{
	/// <summary>
	/// Class MediaPropertiesExtractor.
	/// </summary>
	public partial class MediaPropertiesExtractor : RefCountedDisposableObject, IMediaPropertiesRetriever
	{
		#region public

		public MediaPropertiesExtractor( IComponentLogger logger )
		{
		}

		public MediaPropertiesExtractor()		: this( null )
		{
		}

		#endregion

		protected override void DisposeDerived()
		{
		}
	}
}
