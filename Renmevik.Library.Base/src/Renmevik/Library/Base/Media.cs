using System;
using System.Xml;

namespace Renmevik.Library.Base
{
    /// <summary>
    /// A media file of a document (a video, an image).
    /// </summary>
    public class Media : Element
    {
        internal const string ELEMENT_NAME = "m";

        /// <summary>
        /// Value of StartRecTimestampUTC while the recording start is unknown.
        /// </summary>
        public static readonly DateTime UNDEFINED_START_REC_TIMESTAMP = DateTime.MinValue;

        public Media(IElementFactory factory) : base(factory)
        {
            Keywords = factory.CreateKeywordList();
            StartRecTimestampUTC = UNDEFINED_START_REC_TIMESTAMP;
        }

        internal override bool HasReferenceId
        {
            get { return true; }
        }

        public string PreviewPDURL { get; set; }
        public string LocalURL { get; set; }
        public string Thumbnail { get; set; }
        public string OriginalFilename { get; set; }
        public KeywordList Keywords { get; set; }
        public MediaProperties VideoProperties { get; set; }
        public DateTime StartRecTimestampUTC { get; set; }

        public void DeepCopyTo(Media target)
        {
            target.ReferenceId = ReferenceId;
            target.PreviewPDURL = PreviewPDURL;
            target.LocalURL = LocalURL;
            target.Thumbnail = Thumbnail;
            target.OriginalFilename = OriginalFilename;
            Keywords.CopyTo(target.Keywords);
            target.VideoProperties = null;
            if (VideoProperties != null)
            {
                target.VideoProperties = new MediaProperties();
                VideoProperties.DeepCopyTo(target.VideoProperties);
            }
            target.StartRecTimestampUTC = StartRecTimestampUTC;
            DerivedDeepCopyTo(target);
        }

        public void Accept(ILocalVisitor visitor)
        {
            visitor.VisitMedia(this);
            DerivedAccept(visitor);
        }

        protected virtual void DerivedDeepCopyTo(Media target)
        {
        }

        protected virtual bool DerivedReadXmlAsEmbedded(XmlReader xmlReader)
        {
            return false;
        }

        protected virtual void DerivedWriteXmlAsEmbedded(XmlWriter writer)
        {
        }

        protected virtual void DerivedAccept(ILocalVisitor localToAssemblyVisitor)
        {
        }

        internal void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(ELEMENT_NAME);
            XmlHelper.Write(writer, "ri", ReferenceId);
            XmlHelper.Write(writer, "pd", PreviewPDURL);
            XmlHelper.Write(writer, "lo", LocalURL);
            XmlHelper.Write(writer, "th", Thumbnail);
            XmlHelper.Write(writer, "of", OriginalFilename);
            Keywords.WriteXml(writer, "kl");
            VideoProperties?.WriteXml(writer);
            if (StartRecTimestampUTC != UNDEFINED_START_REC_TIMESTAMP)
            {
                XmlHelper.Write(writer, "sr", StartRecTimestampUTC);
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
                    case "ri": ReferenceId = (int)XmlHelper.ReadLong(r); return true;
                    case "pd": PreviewPDURL = XmlHelper.ReadString(r); return true;
                    case "lo": LocalURL = XmlHelper.ReadString(r); return true;
                    case "th": Thumbnail = XmlHelper.ReadString(r); return true;
                    case "of": OriginalFilename = XmlHelper.ReadString(r); return true;
                    case "kl": Keywords.ReadXml(r); return true;
                    case "vp": VideoProperties = MediaProperties.ReadXml(r); return true;
                    case "sr": StartRecTimestampUTC = XmlHelper.ReadDate(r); return true;
                    default: return DerivedReadXmlAsEmbedded(r);
                }
            });
        }
    }

    public class MediaList : ElementList<Media>
    {
        public MediaList(IElementFactory factory) : base(factory)
        {
        }

        internal Media FindByReferenceId(int referenceId)
        {
            foreach (Media media in this)
            {
                if (media.ReferenceId == referenceId)
                {
                    return media;
                }
            }
            return null;
        }

        internal override void WriteItem(XmlWriter writer, Media item)
        {
            item.WriteXml(writer);
        }

        internal override Media CreateItem(XmlReader reader)
        {
            return Factory.CreateMedia();
        }

        internal override void ReadItem(XmlReader reader, Media item)
        {
            item.ReadXml(reader);
        }
    }
}
