using System.Xml;
using Renmevik.Library;
using Renmevik.Library.Base;
using Renmevik.Model.Drawing;

namespace Renmevik.Model.LibraryExtension
{
    /// <summary>
    /// Holds the drawing (Model.Drawing document) of a match, a scene, a segment or a data overlay
    /// inside the library document, and writes it with the library's XML.
    /// </summary>
    public class DrawingDocumentWrapper : Library.Base.IDrawingDocumentExtended
    {
        private const string ELEMENT_NAME = "drawing";

        public Drawing.IDocument DrawingDocument { get; set; }

        public IParentHood Parent { get; private set; }

        public void DeepCopyTo(Library.Base.IDrawingDocument target)
        {
            var wrapper = target as DrawingDocumentWrapper;
            if (wrapper != null)
            {
                wrapper.DrawingDocument = DrawingDocument == null ? null : (Drawing.IDocument)DrawingDocument.Clone();
            }
        }

        public void SetParent(IParentHood parent, IDereferencer dereferencer)
        {
            Parent = parent;
        }

        /// <summary>
        /// Writes the drawing (nothing when there is none).
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            if (DrawingDocument != null)
            {
                writer.WriteStartElement(ELEMENT_NAME);
                XMLDumper.Write(writer, DrawingDocument);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Reads the whole element that holds the drawing (the library's "dd").
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            DrawingDocument = null;
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.ReadStartElement();
            while (reader.IsStartElement())
            {
                if (reader.IsStartElement(ELEMENT_NAME) && !reader.IsEmptyElement)
                {
                    reader.ReadStartElement();
                    DrawingDocument = reader.IsStartElement() ? XMLReader.Read(reader) as Drawing.IDocument : null;
                    reader.ReadEndElement();
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }
    }

    /// <summary>
    /// The factory of the drawing documents (and of the data overlays' drawings) that the
    /// library's element factory uses.
    /// </summary>
    public class DrawingDocumentWrapperFactory : IDrawingDocumentFactory, IGraphicDataOverlayFactory
    {
        public Library.Base.IDrawingDocument CreateDrawingDocument()
        {
            return new DrawingDocumentWrapper();
        }

        public DDEMediaManager CreateGDOMediaSourceManager()
        {
            return new DDEMediaManager();
        }

        public Library.Base.IDrawingDocumentExtended CreateDrawingDocumentExtended(DDEMediaManager mediaManager)
        {
            return new DrawingDocumentWrapper();
        }
    }
}
