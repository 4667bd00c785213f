/*
 * The constructors of DFSoftwareBasicVideoComponentFactory. The players and converters it makes
 * share its source cache: the one handed in by the host, or a new one.
 */
using System;
using df_CorePlayer;
using Renmevik.Component.ReporterLib;

namespace Renmevik.Component.MiriRia
{
	public partial class DFSoftwareBasicVideoComponentFactory
	{
		public unsafe DFSoftwareBasicVideoComponentFactory( IComponentLogger logger )
			: this( null, 0L )
		{
		}

		/// <summary>
		/// sourceCache is the host's source cache pointer as a boxed IntPtr; without one the
		/// factory makes its own.
		/// </summary>
		public unsafe DFSoftwareBasicVideoComponentFactory( ValueType sourceCache, long hWndParent )
		{
			m_sourceCache = new SourceCacheHandle();
			m_hWndParent = ( WindowHandle* )hWndParent;
			if ( sourceCache != null )
			{
				m_sourceCache.op_Assign( ( ISourceCache* )( ( IntPtr )sourceCache ).ToPointer() );
			}
			else
			{
				ISourceCache* newSourceCache = ISourceCache.Create();
				m_sourceCache.op_Assign( newSourceCache );
				newSourceCache->Release();
			}
		}
	}
}
