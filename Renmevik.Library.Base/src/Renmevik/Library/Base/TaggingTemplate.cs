using System;
using System.Xml;

namespace Renmevik.Library.Base
{
    /// <summary>
    /// A tagging template: its description and keywords, and the panel of its kind, which comes
    /// from the tagging factory registered with the element factory.
    /// </summary>
    public class TaggingTemplate : Element
    {
        private const string TOP_ELEMENT_NAME = "tt";
        private const string PANEL_ELEMENT_NAME = "tp";
        private ITaggingPanel m_taggingPanel;

        public TaggingTemplate(IElementFactory factory, TaggingTemplateKindEnum kind) : base(factory)
        {
            Uuid = Guid.NewGuid();
            Kind = kind;
            Keywords = factory.CreateKeywordList();
            TaggingPanel = CreatePanel(kind);
        }

        public Guid Uuid { get; protected set; }
        public TaggingTemplateKindEnum Kind { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Language { get; set; }
        public string MediaRootDir { get; set; }
        public string Thumbnail { get; set; }
        public AuthorSignature Signature { get; set; }
        public KeywordList Keywords { get; set; }

        public ITaggingPanel TaggingPanel
        {
            get { return m_taggingPanel; }
            set
            {
                m_taggingPanel = value;
                m_taggingPanel?.SetParent(this);
            }
        }

        private ITaggingPanel CreatePanel(TaggingTemplateKindEnum kind)
        {
            var taggingFactory = Factory as ITaggingElementFactory;
            return taggingFactory == null ? null : taggingFactory.CreateTaggingPanel(kind);
        }

        public void DeepCopyTo(TaggingTemplate target)
        {
            target.Uuid = Uuid;
            target.Kind = Kind;
            target.Name = Name;
            target.Description = Description;
            target.Language = Language;
            target.MediaRootDir = MediaRootDir;
            target.Thumbnail = Thumbnail;
            target.Signature = Signature?.Copy();
            Keywords.CopyTo(target.Keywords);
            if (TaggingPanel != null)
            {
                if (target.TaggingPanel == null || target.TaggingPanel.Kind != TaggingPanel.Kind)
                {
                    target.TaggingPanel = target.CreatePanel(Kind);
                }
                if (target.TaggingPanel != null)
                {
                    TaggingPanel.DeepCopyTo(target.TaggingPanel);
                }
            }
            DerivedDeepCopyTo(target);
        }

        protected virtual void DerivedDeepCopyTo(TaggingTemplate target)
        {
        }

        protected virtual bool DerivedReadXmlAsEmbedded(XmlReader xmlReader)
        {
            return false;
        }

        protected virtual void DerivedWriteXmlAsEmbedded(XmlWriter writer)
        {
        }

        #region XML
        /// <summary>
        /// Writes the content of the template into the element that the caller opened.
        /// </summary>
        public virtual void WriteXml(XmlWriter writer)
        {
            WriteContent(writer);
        }

        /// <summary>
        /// Reads the content of the template, up to the end of the element or to the first element
        /// it does not know, which is left for the caller.
        /// </summary>
        public virtual void ReadXml(XmlReader reader)
        {
            while (reader.IsStartElement() && ReadChild(reader))
            {
            }
        }

        public void FullWriteXmlAsEmbedded(XmlWriter writer)
        {
            writer.WriteStartElement(TOP_ELEMENT_NAME);
            WriteContent(writer);
            writer.WriteEndElement();
        }

        public void FullReadXmlAsEmbedded(XmlReader reader)
        {
            XmlHelper.ReadChildren(reader, ReadChild);
        }

        private void WriteContent(XmlWriter writer)
        {
            writer.WriteElementString("gu", Uuid.ToString());
            writer.WriteElementString("kd", Kind.ToString());
            XmlHelper.Write(writer, "n", Name);
            XmlHelper.Write(writer, "de", Description);
            XmlHelper.Write(writer, "la", Language);
            XmlHelper.Write(writer, "mr", MediaRootDir);
            XmlHelper.Write(writer, "th", Thumbnail);
            Signature?.WriteXml(writer);
            Keywords.WriteXml(writer, "kl");
            if (TaggingPanel != null)
            {
                writer.WriteStartElement(PANEL_ELEMENT_NAME);
                TaggingPanel.WriteXml(writer);
                writer.WriteEndElement();
            }
            DerivedWriteXmlAsEmbedded(writer);
        }

        private bool ReadChild(XmlReader r)
        {
            switch (r.LocalName)
            {
                case "gu": Uuid = Guid.Parse(XmlHelper.ReadString(r)); return true;
                case "kd":
                    Kind = (TaggingTemplateKindEnum)Enum.Parse(typeof(TaggingTemplateKindEnum), XmlHelper.ReadString(r));
                    TaggingPanel = CreatePanel(Kind);
                    return true;
                case "n": Name = XmlHelper.ReadString(r); return true;
                case "de": Description = XmlHelper.ReadString(r); return true;
                case "la": Language = XmlHelper.ReadString(r); return true;
                case "mr": MediaRootDir = XmlHelper.ReadString(r); return true;
                case "th": Thumbnail = XmlHelper.ReadString(r); return true;
                case "sg": Signature = AuthorSignature.ReadXml(r, Factory); return true;
                case "kl": Keywords.Clear(); Keywords.ReadXml(r); return true;
                case PANEL_ELEMENT_NAME:
                    if (TaggingPanel == null || r.IsEmptyElement)
                    {
                        r.Skip();
                        return true;
                    }
                    r.ReadStartElement();
                    TaggingPanel.ReadXml(r);
                    r.ReadEndElement();
                    return true;
                default: return DerivedReadXmlAsEmbedded(r);
            }
        }
        #endregion
    }
}
