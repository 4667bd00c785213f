/*
 * Declares a downloader for a document's local media that adds nothing of its own: its constructor
 * hands the document and media manager to LocalMediaDownloader.
 */
using rl = Renmevik.Component.ReporterLib;
using Renmevik.Library.Base;
using Renmevik.Common;
using Renmevik.Library.Publishing;
using Renmevik.LibraryCore.WebServices;
using Renmevik.Model.Session;
using Renmevik.Model.WebSession;
using Renmevik.Model.PresenterCommon;

namespace Renmevik.Library.Synchronization.LocalMediaToDownload {
	public class DocumentMediaDownloader : LocalMediaDownloader {

		
		// ctor
		public DocumentMediaDownloader(Document document, IMediaManager mediaManager)
			: base(document, mediaManager) {
		}

	}
}
