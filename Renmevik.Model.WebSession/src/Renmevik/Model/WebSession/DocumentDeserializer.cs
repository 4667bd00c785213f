using System.Xml;
using Renmevik.Library;
using Renmevik.Model.LibraryExtension;
using Renmevik.Model.Session;

namespace Renmevik.Model.WebSession
{
    /// <summary>
    /// Reads a document body that the cloud library returns into a document of the library, whose
    /// device tracks (image resources, data sources) are read with the library's extension factory,
    /// made over the media manager unless the session has already given one.
    /// </summary>
    public class DocumentDeserializer
    {
        private readonly Library.Data.Document m_document;

        public DocumentDeserializer(IMediaManager mediaManager)
        {
            Factory.Document.InitializeFactoryForDeviceTrackExtension(new DeviceTrackExtensionFactory(mediaManager));
            m_document = (Library.Data.Document)Factory.Document.CreateDocument();
        }

        public void ReadXml(XmlReader reader)
        {
            m_document.ReadXml(reader);
        }

        public void DeepCopyTo(Library.Base.Document target)
        {
            m_document.DeepCopyTo(target);
        }
    }
}
