/*
 * Downloads all media of a document into the document's media folder and then points the document
 * at the downloaded copies. QueueTransferJobs walks the document with a MediaDownloadVisitor that
 * queues transfers in this job's transfer session, then registers for the jobs of that session.
 * After the download, RemapMediaPaths walks the document again with DownloadRemapVisitor to swap
 * remote locations for local ones. Document must be set before jobs are queued.
 */
using System;
using System.Collections.Generic;

using Renmevik.Component.ReporterLib;
using Renmevik.Library.Base;
using Renmevik.Library.Publishing;
using Renmevik.Publishing.BackgroundTransferService;
using Renmevik.Common;
using Renmevik.Model.Session;
using Renmevik.Model.PresenterCommon;

namespace Renmevik.Library.Synchronization.LocalDocumentToUpdate
{
  public class DocumentMediaDownloader : DocumentMediaDownloaderBase
  {
    public DocumentMediaDownloader(IMediaManager mediaManager)
      : base(null, mediaManager)
    {
    }

    // **************************************************************************
    //  
    // DocumentMediaDownloader
    //
    // **************************************************************************
    public IDocument Document
    {
      set
      {
        // The cast stores null for any document that is not a Library.Base.Document, so
        // QueueTransferJobs then throws instead of visiting it.
        m_document = value as Library.Base.Document;
      }
    }

    protected override void QueueTransferJobs()
    {
      LogHelper.LogInfo(Logger, "DocumentMediaDownloader: queuing transfer jobs");

      // Queue transfer jobs
      if (m_document == null)
      {
        throw new System.InvalidOperationException("DocumentMediaDownloader: Document has not been initalized");
      }
      MediaDownloadVisitor downloadVisitor = new MediaDownloadVisitor(m_backgroundDownloadManager, m_mediaManager, m_transferJobSessionId);
      downloadVisitor.DestinationFolder = m_document.MediaRootDir;
      // MediaReferer.All asks the visitor for every media reference rather than a subset.
      downloadVisitor.MediaSet = MediaReferer.All;
      downloadVisitor.Logger = Logger;
      m_document.Accept(downloadVisitor);

      RegisterToJobsInSession(m_transferJobSessionId);

    }

    protected override void RemapMediaPaths()
    {
      LogHelper.LogInfo(Logger, "DocumentMediaDownloader: remapping media paths");

      // Update document URLs
      try
      {
        DownloadRemapVisitor remapVisitor = new DownloadRemapVisitor(m_backgroundDownloadManager, m_mediaManager, m_transferJobSessionId);
        remapVisitor.Logger = Logger;
        m_document.Accept(remapVisitor);
      }
      catch (Exception e)
      {
        // Error records a wrapped exception that carries context for the job, while the original
        // exception is the one that propagates.
        Error = new Exception("An error occured during the media path remap following the media download", e);
        throw e;
      }
    }
  }
}
