using System;
using System.IO;
using System.Xml;
using Renmevik.Library;
using Renmevik.Library.Base;
using Renmevik.Model.Data;
using Renmevik.Model.Session;

namespace Renmevik.Model.LibraryExtension
{
    /// <summary>
    /// An image that a scene holds for its drawings, named by its id.
    /// </summary>
    public interface IImageResource
    {
        string Id { get; }
        string ImagePath { get; }
    }

    /// <summary>
    /// An image resource read back from a document.
    /// </summary>
    public class ImageResource : IImageResource
    {
        public ImageResource(string id, string imagePath)
        {
            Id = id;
            ImagePath = imagePath;
        }

        public string Id { get; private set; }
        public string ImagePath { get; private set; }
    }

    /// <summary>
    /// Creates the extensions of the device tracks that hold an image resource or a data source.
    /// </summary>
    public class DeviceTrackExtensionFactory : IDeviceTrackExtensionFactory
    {
        private readonly IMediaManager m_mediaManager;

        public DeviceTrackExtensionFactory(IMediaManager mediaManager)
        {
            m_mediaManager = mediaManager;
        }

        public IDeviceTrackExtension CreateDeviceTrackExtension(Guid kind)
        {
            if (kind == ImageResourceWrapper.sKind)
            {
                return new ImageResourceWrapper(m_mediaManager);
            }
            if (kind == DataSourceWrapper.sKind)
            {
                return new DataSourceWrapper();
            }
            return null;
        }
    }

    /// <summary>
    /// The extension of a device track that holds an image resource of the scene; the image's
    /// path is stored relative to the media folder.
    /// </summary>
    public class ImageResourceWrapper : IDeviceTrackExtension
    {
        public static readonly Guid sKind = new Guid("5b0c9ad2-6f1e-4c55-9d2b-3a8f0e71c4a1");
        private const string ELEMENT_NAME = "ir";
        private readonly IMediaManager m_mediaManager;

        public ImageResourceWrapper(IMediaManager mediaManager)
        {
            m_mediaManager = mediaManager;
        }

        public string MediaRootDir { get; set; }
        public IImageResource ImageResource { get; set; }

        public void DeepCopyTo(IDeviceTrackExtension target)
        {
            var wrapper = (ImageResourceWrapper)target;
            wrapper.MediaRootDir = MediaRootDir;
            wrapper.ImageResource = ImageResource;
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(ELEMENT_NAME);
            if (ImageResource != null)
            {
                writer.WriteAttributeString("id", ImageResource.Id);
                writer.WriteAttributeString("path", m_mediaManager.GetRelativePath(ImageResource.ImagePath));
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the whole element that holds the extension (the device track's "x").
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            ReadExtensionElement(reader, ELEMENT_NAME, r =>
            {
                string id = r.GetAttribute("id");
                string path = r.GetAttribute("path");
                ImageResource = id == null ? null : new ImageResource(id, Path.IsPathRooted(path) ? path : m_mediaManager.GetFullPath(path));
            });
        }

        /// <summary>
        /// Reads the holder element, and the extension's own element inside it with read.
        /// </summary>
        internal static void ReadExtensionElement(XmlReader reader, string elementName, Action<XmlReader> read)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.ReadStartElement();
            if (reader.IsStartElement(elementName))
            {
                read(reader);
                reader.Skip();
            }
            reader.ReadEndElement();
        }
    }

    /// <summary>
    /// The extension of a device track that holds a data source of the scene. The first writing
    /// of a data source with its document tells DataWritten, so that the scene writes the data
    /// beside it.
    /// </summary>
    public class DataSourceWrapper : IDeviceTrackExtension
    {
        public static readonly Guid sKind = new Guid("c7e2a4f0-1d3b-4e8a-b6f5-92d1e0a3b7c4");
        private const string ELEMENT_NAME = "ds";
        private IDataSource m_dataSource;
        private bool m_isDataWritten;

        public event Action<DataSourceWrapper, string> DataWritten;

        public string MediaRootDir { get; set; }

        public IDataSource DataSource
        {
            get { return m_dataSource; }
            set
            {
                m_dataSource = value;
                m_isDataWritten = false;
            }
        }

        /// <summary>
        /// The tag of the data source, kept when the document is read back.
        /// </summary>
        public string Tag { get; private set; }

        public void DeepCopyTo(IDeviceTrackExtension target)
        {
            var wrapper = (DataSourceWrapper)target;
            wrapper.MediaRootDir = MediaRootDir;
            wrapper.DataSource = DataSource;
            wrapper.Tag = Tag;
        }

        public void WriteXml(XmlWriter writer)
        {
            if (DataSource != null)
            {
                Tag = DataSource.DataSourceInfo.Tag;
            }
            writer.WriteStartElement(ELEMENT_NAME);
            if (Tag != null)
            {
                writer.WriteAttributeString("tag", Tag);
            }
            writer.WriteEndElement();
            if (DataSource != null && !m_isDataWritten)
            {
                m_isDataWritten = true;
                DataWritten?.Invoke(this, MediaRootDir);
            }
        }

        /// <summary>
        /// Reads the whole element that holds the extension (the device track's "x").
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            ImageResourceWrapper.ReadExtensionElement(reader, ELEMENT_NAME, r => Tag = r.GetAttribute("tag"));
        }
    }
}
