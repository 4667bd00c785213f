/*
 * Null-tolerant wrapper for an extended drawing document, used by the factory whether or not an
 * overlay factory was registered. Calls go to the wrapped object when it exists. With null,
 * writing and copying do nothing, and reading skips over the element so the surrounding XML still
 * parses.
 */
using Renmevik.Library.Base;

namespace Renmevik.Library
{
	/// <summary>
	/// Wraps an instance of <see cref="Base.IDrawingDocumentExtended"/> in an object that implements <see cref="IDrawingDocumentExtended"/>.
	/// </summary>
	internal class DrawingDocumentExtendedAdapter : IDrawingDocumentExtended, Base.IDrawingDocumentExtended, Base.IDrawingDocument
	{
		private Base.IDrawingDocumentExtended m_drawingDocumentExt;

		public DrawingDocumentExtendedAdapter(Base.IDrawingDocumentExtended drawingDocument)
		{
			m_drawingDocumentExt = drawingDocument;
		}

		public Base.IDrawingDocumentExtended Document
		{
			get { return m_drawingDocumentExt; }
		}

		#region IDrawingDocument Members

		public void SetParent(Base.IParentHood parent, Base.IDereferencer dereferencer)
		{
			if (m_drawingDocumentExt != null)
			{
				m_drawingDocumentExt.SetParent(parent, dereferencer);
			}
		}

		public void WriteXml(System.Xml.XmlWriter writer)
		{
			if (m_drawingDocumentExt != null)
			{
				m_drawingDocumentExt.WriteXml(writer);
			}
		}

		public void ReadXml(System.Xml.XmlReader reader)
		{
			if (m_drawingDocumentExt != null)
			{
				m_drawingDocumentExt.ReadXml(reader);
			}
			else
			{
				reader.ReadInnerXml();
			}
		}

		public void DeepCopyTo(Base.IDrawingDocument target)
		{
			if (m_drawingDocumentExt != null)
			{
				// Copies only when the target is also this adapter type, from one wrapped document
				// into the other.
				var wrapedTarget = target as DrawingDocumentExtendedAdapter;
				if(wrapedTarget != null)
					m_drawingDocumentExt.DeepCopyTo(wrapedTarget.m_drawingDocumentExt);
			}
		}

		#endregion
	}
}
