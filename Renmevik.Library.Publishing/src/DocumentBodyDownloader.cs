/*
 * Fills an existing local document from a serialized document body that the base class downloads.
 * The override parses the XML text into a fresh deserializer and deep-copies the result over the
 * target document. It then detaches the target from its remote copy and puts back the media root
 * directory the target had before the copy.
 */
using System;
using System.IO;

using Renmevik.Component.ReporterLib;
using Renmevik.Library.Base;
using Renmevik.Model.LibraryExtension;
using Renmevik.Model.Session;
using Renmevik.Model.WebSession;

namespace Renmevik.Library.Publishing
{
	internal class DocumentBodyDownloader : DocumentBodyDownloaderBase
	{
		private Document m_targetDocument;
		private IMediaManager m_mediaManager;
		public DocumentBodyDownloader(DCPReference srcReference, Document targetDocument, ISessionManager sessionManager, IMediaManager mediaManager)
			: base(srcReference, sessionManager)
		{
			m_targetDocument = targetDocument;
			m_mediaManager = mediaManager;
		}

		protected override void ProcessSerializedDocument(string serializedDocument)
		{
			try
			{
				// Read before the deep copy and written back after it, so the target ends up with
				// its own media root directory whatever the copy sets.
				string mediaRootDir = m_targetDocument.MediaRootDir;
				DocumentDeserializer documentDeserializer = new DocumentDeserializer(m_mediaManager);
				using (StringReader stringReader = new StringReader(serializedDocument))
				{
					using (System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(stringReader))
					{
						documentDeserializer.ReadXml(xmlReader);
					}
				}

				documentDeserializer.DeepCopyTo(m_targetDocument);
				(m_targetDocument as IDocument).DisassociateFromRemote();
				m_targetDocument.MediaRootDir = mediaRootDir;
			}
			catch (Exception ex)
			{
				// The original failure is kept as the inner exception, logged, and rethrown to the
				// caller.
				Exception exception = new Exception("DocumentBodyDownloader: Document deserialization has failed", ex);
				LogHelper.LogException(Logger, exception);
				throw exception;
			}
		}
	}

}
