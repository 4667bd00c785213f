/*
 * PPRO-kind tagging panel that keeps its panel content as a string and writes it as the text of a
 * ppro element. ReadXml and WriteXml round-trip only SerializedPanel. The TaggingPanel object
 * never touches the XML here and is only cloned by DeepCopyTo.
 */
using System.Xml;
using Renmevik.Library;
using Renmevik.Library.Base;

namespace Renmevik.Model.LocalPresenter
{
    public class TaggingPanelProWrapper : ITaggingPanel, ITaggingPanel2
    {
        private const string TOP_ELEMENT_NAME = "ppro";

        private Renmevik.Model.Tagging.ITaggingPanel m_taggingPanel = new Renmevik.Model.Tagging.TaggingPanel();

        internal TaggingPanelProWrapper()
        {
        }

        public string SerializedPanel { get; set; }

        public Renmevik.Model.Tagging.ITaggingPanel TaggingPanel
        {
            get { return m_taggingPanel; }
            set { m_taggingPanel = value; }
        }

        public TaggingTemplateKindEnum Kind
        {
            get { return TaggingTemplateKindEnum.PPROPanel; }
        }

        /// <summary>
        /// Copies only into another TaggingPanelProWrapper, leaving any other target unchanged. The
        /// panel object is cloned and the string is assigned.
        /// </summary>
        public void DeepCopyTo(ITaggingPanel target)
        {
            var targetTaggingPanel = target as TaggingPanelProWrapper;
            if (targetTaggingPanel != null)
            {
                targetTaggingPanel.TaggingPanel = m_taggingPanel.Clone();
                targetTaggingPanel.SerializedPanel = SerializedPanel;
            }
        }

        public void ReadXml(XmlReader reader)
        {
            reader.ReadStartElement(TOP_ELEMENT_NAME);

            // Reads the element's text content as the panel string. A nested element inside ppro
            // would not be read as text.
            SerializedPanel = reader.ReadContentAsString();

            reader.ReadEndElement();
        }

        public void SetParent(IParentHood parent)
        {
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(TOP_ELEMENT_NAME);

            writer.WriteString(SerializedPanel);

            // A full end tag is written even when the string is empty or null. This keeps the
            // start and end elements that ReadXml expects.
            writer.WriteFullEndElement();
        }
    }
}
