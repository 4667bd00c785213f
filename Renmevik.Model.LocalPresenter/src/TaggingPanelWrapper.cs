/*
 * Standard tagging panel that wraps a tagging model panel inside a p element. WriteXml passes the
 * writer to the tagging XMLSerializer between the start and end tags. ReadXml passes the reader
 * and the existing panel instance to XMLDeserializer.Read, so the reference is kept rather than
 * replaced. Instances come from the factory through the internal constructor.
 */
using System.Xml;
using Renmevik.Library;
using Renmevik.Library.Base;

namespace Renmevik.Model.LocalPresenter
{
    public class TaggingPanelWrapper : ITaggingPanel, ITaggingPanel2
    {
        private const string TOP_ELEMENT_NAME = "p";

        private Renmevik.Model.Tagging.ITaggingPanel m_taggingPanel = new Renmevik.Model.Tagging.TaggingPanel();

        internal TaggingPanelWrapper()
        {
        }

        public Renmevik.Model.Tagging.ITaggingPanel TaggingPanel
        {
            get { return m_taggingPanel; }
            set { m_taggingPanel = value; }
        }

        public TaggingTemplateKindEnum Kind
        {
            get { return TaggingTemplateKindEnum.StandardPanel; }
        }

        /// <summary>
        /// Copies only the cloned panel object, and only into another TaggingPanelWrapper. Other
        /// targets are ignored.
        /// </summary>
        public void DeepCopyTo(ITaggingPanel target)
        {
            var targetTaggingPanel = target as TaggingPanelWrapper;
            if (targetTaggingPanel != null)
            {
                targetTaggingPanel.TaggingPanel = m_taggingPanel.Clone();
            }
        }

        public void ReadXml(XmlReader reader)
        {
            reader.ReadStartElement(TOP_ELEMENT_NAME);

            var xmlDeserializer = new Renmevik.Model.Tagging.XMLDeserializer(reader);

            xmlDeserializer.Read(m_taggingPanel);

            // The deserializer must leave the reader on the closing p tag for this call to
            // succeed.
            reader.ReadEndElement();
        }

        public void SetParent(IParentHood parent)
        {
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(TOP_ELEMENT_NAME);

            var xmlSerializer = new Renmevik.Model.Tagging.XMLSerializer(writer);

            xmlSerializer.Write(m_taggingPanel);

            // A full end tag is written even if the serializer writes nothing, so ReadXml still
            // finds a closing p.
            writer.WriteFullEndElement();
        }
    }
}
