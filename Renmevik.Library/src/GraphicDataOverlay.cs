/*
 * Overlay element built with the shared factory; it exposes the base media manager and casts the
 * base extended drawing document to the library's interface.
 */
using Renmevik.Library.Base;

namespace Renmevik.Library
{
	internal class GraphicDataOverlay : Renmevik.Library.Base.GraphicDataOverlay, IGraphicDataOverlay
	{
		public GraphicDataOverlay()
			:base((IElementFactory)DocumentFactory.Instance)
		{
		}

		public new Base.DDEMediaManager MediaManager
		{
            get { return base.MediaManager; }
		}

        public new IDrawingDocumentExtended DrawingDocumentExtended
		{
            get { return (IDrawingDocumentExtended)base.DrawingDocumentExtended; }
		}
	}
}
