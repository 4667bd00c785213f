using System;
using System.Xml;

namespace Renmevik.Library.Base
{
    /// <summary>
    /// The drawing of a scene, a segment or a track: its image and its drawing document.
    /// </summary>
    public class Drawing : Element
    {
        internal const string ELEMENT_NAME = "dw";
        private IDrawingDocument m_drawingDocument;

        public Drawing(IElementFactory factory) : base(factory)
        {
            DrawingDocument = factory.CreateDrawingDocument();
        }

        public Uri ImageUri { get; set; }

        public IDrawingDocument DrawingDocument
        {
            get { return m_drawingDocument; }
            set
            {
                m_drawingDocument = value;
                m_drawingDocument?.SetParent(this, OwnerDocument);
            }
        }

        public void DeepCopyTo(Drawing target)
        {
            target.ImageUri = ImageUri;
            if (DrawingDocument != null && target.DrawingDocument != null)
            {
                DrawingDocument.DeepCopyTo(target.DrawingDocument);
            }
            DerivedDeepCopyTo(target);
        }

        public void Accept(ILocalVisitor visitor)
        {
            visitor.VisitDrawing(this);
        }

        protected virtual void DerivedDeepCopyTo(Drawing target)
        {
        }

        protected virtual bool DerivedReadXmlAsEmbedded(XmlReader xmlReader)
        {
            return false;
        }

        protected virtual void DerivedWriteXmlAsEmbedded(XmlWriter writer)
        {
        }

        internal Drawing Copy()
        {
            Drawing copy = Factory.CreateDrawing();
            DeepCopyTo(copy);
            return copy;
        }

        internal void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(ELEMENT_NAME);
            XmlHelper.Write(writer, "iu", ImageUri);
            if (DrawingDocument != null)
            {
                // The drawing document writes inside "dd"; its reader reads the whole "dd" element.
                writer.WriteStartElement("dd");
                DrawingDocument.WriteXml(writer);
                writer.WriteFullEndElement();
            }
            DerivedWriteXmlAsEmbedded(writer);
            writer.WriteEndElement();
        }

        internal void ReadXml(XmlReader reader)
        {
            XmlHelper.ReadChildren(reader, r =>
            {
                switch (r.LocalName)
                {
                    case "iu": ImageUri = XmlHelper.ReadUri(r); return true;
                    case "dd":
                        if (DrawingDocument == null)
                        {
                            return false;
                        }
                        DrawingDocument.SetParent(this, OwnerDocument);
                        DrawingDocument.ReadXml(r);
                        return true;
                    default: return DerivedReadXmlAsEmbedded(r);
                }
            });
        }

        internal static Drawing Read(XmlReader reader, IElementFactory factory, IParentHood parent)
        {
            Drawing drawing = factory.CreateDrawing();
            drawing.Parent = parent;
            drawing.ReadXml(reader);
            return drawing;
        }
    }

    /// <summary>
    /// The media sources of a graphic data overlay.
    /// </summary>
    public class DDEMediaManager
    {
    }

    /// <summary>
    /// Data drawn over the video of a scene or a track, as an extended drawing document.
    /// </summary>
    public class GraphicDataOverlay : Element
    {
        internal const string ELEMENT_NAME = "go";

        public GraphicDataOverlay(IElementFactory factory) : base(factory)
        {
            MediaManager = factory.CreateGDOMediaSourceManager();
            DrawingDocumentExtended = factory.CreateDrawingDocumentExtended(MediaManager);
            DrawingDocumentExtended?.SetParent(this, null);
        }

        public DDEMediaManager MediaManager { get; private set; }
        public IDrawingDocumentExtended DrawingDocumentExtended { get; private set; }

        public void Accept(ILocalVisitor visitor)
        {
            visitor.VisitGraphicDataOverlay(this);
        }

        internal GraphicDataOverlay Copy()
        {
            GraphicDataOverlay copy = Factory.CreateGraphicDataOverlay();
            if (DrawingDocumentExtended != null && copy.DrawingDocumentExtended != null)
            {
                DrawingDocumentExtended.DeepCopyTo(copy.DrawingDocumentExtended);
            }
            return copy;
        }

        internal void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(ELEMENT_NAME);
            if (DrawingDocumentExtended != null)
            {
                writer.WriteStartElement("dd");
                DrawingDocumentExtended.WriteXml(writer);
                writer.WriteFullEndElement();
            }
            writer.WriteEndElement();
        }

        internal void ReadXml(XmlReader reader)
        {
            XmlHelper.ReadChildren(reader, r =>
            {
                if (r.LocalName != "dd" || DrawingDocumentExtended == null)
                {
                    return false;
                }
                DrawingDocumentExtended.ReadXml(r);
                return true;
            });
        }
    }

    /// <summary>
    /// Thumbnail and drawing of one track of a scene or a segment.
    /// </summary>
    public class DeviceTrackProperty : Element
    {
        public DeviceTrackProperty(IElementFactory factory) : base(factory)
        {
        }

        public int DeviceTrackIndex { get; set; }
        public string Thumbnail { get; set; }
        public Drawing Drawing { get; set; }

        public void DeepCopyTo(DeviceTrackProperty target)
        {
            target.DeviceTrackIndex = DeviceTrackIndex;
            target.Thumbnail = Thumbnail;
            target.Drawing = Drawing?.Copy();
            DerivedDeepCopyTo(target);
        }

        public void Accept(ILocalVisitor visitor)
        {
            visitor.VisitDeviceTrackProperty(this);
            Drawing?.Accept(visitor);
        }

        protected virtual void DerivedDeepCopyTo(DeviceTrackProperty target)
        {
        }

        protected virtual bool DerivedReadXmlAsEmbedded(XmlReader xmlReader)
        {
            return false;
        }

        protected virtual void DerivedWriteXmlAsEmbedded(XmlWriter writer)
        {
        }

        internal void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("tp");
            XmlHelper.Write(writer, "i", DeviceTrackIndex);
            XmlHelper.Write(writer, "th", Thumbnail);
            Drawing?.WriteXml(writer);
            DerivedWriteXmlAsEmbedded(writer);
            writer.WriteEndElement();
        }

        internal void ReadXml(XmlReader reader)
        {
            XmlHelper.ReadChildren(reader, r =>
            {
                switch (r.LocalName)
                {
                    case "i": DeviceTrackIndex = (int)XmlHelper.ReadLong(r); return true;
                    case "th": Thumbnail = XmlHelper.ReadString(r); return true;
                    case Drawing.ELEMENT_NAME: Drawing = Drawing.Read(r, Factory, this); return true;
                    default: return DerivedReadXmlAsEmbedded(r);
                }
            });
        }
    }

    public class DeviceTrackProperties : ElementList<DeviceTrackProperty>
    {
        public DeviceTrackProperties(IElementFactory factory) : base(factory)
        {
        }

        /// <summary>
        /// The property of the track at trackIndex, or null.
        /// </summary>
        public DeviceTrackProperty FindTrackIndex(int trackIndex)
        {
            foreach (DeviceTrackProperty property in this)
            {
                if (property.DeviceTrackIndex == trackIndex)
                {
                    return property;
                }
            }
            return null;
        }

        public DeviceTrackProperty FindOrCreateItem(int trackIndex)
        {
            DeviceTrackProperty property = FindTrackIndex(trackIndex);
            if (property == null)
            {
                property = Factory.CreateDeviceTrackProperty();
                property.DeviceTrackIndex = trackIndex;
                Add(property);
            }
            return property;
        }

        internal void CopyTo(DeviceTrackProperties target)
        {
            DeepCopyTo(target, p =>
            {
                DeviceTrackProperty copy = Factory.CreateDeviceTrackProperty();
                p.DeepCopyTo(copy);
                return copy;
            });
        }

        internal override void WriteItem(XmlWriter writer, DeviceTrackProperty item)
        {
            item.WriteXml(writer);
        }

        internal override DeviceTrackProperty CreateItem(XmlReader reader)
        {
            return Factory.CreateDeviceTrackProperty();
        }

        internal override void ReadItem(XmlReader reader, DeviceTrackProperty item)
        {
            item.ReadXml(reader);
        }
    }
}
