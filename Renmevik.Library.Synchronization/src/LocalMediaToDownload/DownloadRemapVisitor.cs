/*
 * Declares a visitor that adds nothing to LocalMediaDownloadVisitor: its constructor passes the
 * download manager, media manager and session id straight to the base.
 */
using System;
using Renmevik.Model.Session;
using Renmevik.Library.Publishing;
using Renmevik.Publishing.BackgroundTransferService;

namespace Renmevik.Library.Synchronization.LocalMediaToDownload
{
	public class DownloadRemapVisitor : LocalMediaDownloadVisitor
	{
		#region public methods

		// ctor
		public DownloadRemapVisitor(IBackgroundDownloadManager downloadManager, IMediaManager mediaManager, 
			Guid sessionId)
			: base(downloadManager, mediaManager, sessionId) {
		}
		#endregion
	}
}
