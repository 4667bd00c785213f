/*
 * Wraps a drawing document that may be null, so document code can hold and serialize one whether
 * or not a drawing document factory was registered. Every call is forwarded to the wrapped object
 * when present; with null, writing and copying do nothing and reading skips the element.
 */
using System.Xml;

using Renmevik.Library.Base;

namespace Renmevik.Library
{
	/// <summary>
	/// Wraps an instance of <see cref="Base.IDrawingDocument"/> in an object that implements <see cref="IDrawingDocument"/>.
	/// </summary>
	internal class DrawingDocumentAdapter : IDrawingDocument, Base.IDrawingDocument
	{
		#region Construction, Fields

		public DrawingDocumentAdapter(Base.IDrawingDocument drawingDocument)
		{
			m_drawingDocument = drawingDocument;
		}

		private Base.IDrawingDocument m_drawingDocument;

		#endregion

		#region Public Properties

		/// <summary>
		/// The wrapped instance of <see cref="Base.IDrawingDocument"/>
		/// </summary>
		public Base.IDrawingDocument Document
		{
			get { return m_drawingDocument; }
		}

		#endregion

		#region IDrawingDocument Members

		/// <summary>
		/// Copies only into another adapter, from one wrapped document to the other; any other
		/// target type, or a null wrapped source, leaves the target unchanged.
		/// </summary>
		public void DeepCopyTo(Base.IDrawingDocument target)
		{
			if (m_drawingDocument != null)
			{
				DrawingDocumentAdapter wrappedTarget = target as DrawingDocumentAdapter;
				if (wrappedTarget != null)
				{
					m_drawingDocument.DeepCopyTo(wrappedTarget.m_drawingDocument);
				}
			}
		}

		public void ReadXml(XmlReader reader)
		{
			if (m_drawingDocument != null)
			{
				m_drawingDocument.ReadXml(reader);
			}
			else
			{
				// Consumes the element's inner markup so the reader still moves past it and the
				// enclosing reader stays in step.
				reader.ReadInnerXml();
			}
		}

		public void SetParent(IParentHood parent, Base.IDereferencer dereferencer)
		{
			if (m_drawingDocument != null)
			{
				m_drawingDocument.SetParent(parent, dereferencer);
			}
		}

		public void WriteXml(XmlWriter writer)
		{
			if (m_drawingDocument != null)
			{
				m_drawingDocument.WriteXml(writer);
			}
		}

		#endregion
	}
}
