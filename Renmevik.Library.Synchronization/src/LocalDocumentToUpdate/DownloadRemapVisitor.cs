/*
 * Rewrites a document's media references to point at files downloaded in a given transfer session,
 * visiting each node of the document tree. Every visit method checks its argument with Guard, then
 * passes each remote location to the base Remap. Audio comments and drawings use the Uri overload,
 * and the other nodes use the string overload. When Remap reports a mapping, the matching local
 * property receives the new value and the change is logged. The remote properties are left as they
 * are, so a node keeps both its original and its local location.
 */
using System;
using Renmevik.Library.Publishing;
using Renmevik.Publishing.BackgroundTransferService;
using Renmevik.Model.Session;
using Renmevik.Library.Base;
using Renmevik.Common;
using Renmevik.Component.ReporterLib;

namespace Renmevik.Library.Synchronization.LocalDocumentToUpdate
{
  public class DownloadRemapVisitor : DownloadRemapVisitorBase
  {
    public DownloadRemapVisitor(IBackgroundDownloadManager downloadManager, IMediaManager mediaManager, Guid sessionId)
      : base(downloadManager, mediaManager, sessionId)
    {
    }

    public override void VisitAudioComment(AudioComment comment)
    {
      // Guard.ArgumentNullOrWrongType rejects a null argument, or one not implementing the
      // interface, before any property is read.
      IAudioComment audioComment = Guard.ArgumentNullOrWrongType<IAudioComment>("AudioComment", comment);

      Uri newUri = null;
      // When Remap returns false, AudioURL keeps its current value, and newUri is read only on the
      // true path.
      if (Remap(audioComment.AudioURLRemote, out newUri) == true)
      {
        LogHelper.LogInfo(base.Logger, string.Format("DownloadRemapVisitor: Remapping Audio comment {0} --> {1}", audioComment.AudioURLRemote.OriginalString, newUri.OriginalString));
        audioComment.AudioURL = newUri;
      }
    }
    public override void VisitDocument(Document document)
    {
      IDocument curDoc = Guard.ArgumentNullOrWrongType<IDocument>("Document", document);

      string newPath = null;
      // A document node carries only a thumbnail, so this is the single remap for the document
      // itself.
      if (Remap(curDoc.ThumbnailRemote, out newPath) == true)
      {
        LogHelper.LogInfo(base.Logger, string.Format("DownloadRemapVisitor: Remapping Document thumbnail {0} --> {1}", curDoc.ThumbnailRemote, newPath));
        curDoc.Thumbnail = newPath;
      }      
    }
    public override void VisitDrawing(Drawing drawing)
    {
      IDrawing d = Guard.ArgumentNullOrWrongType<IDrawing>("Drawing", drawing);

      Uri newUri;
      if (Remap(d.ImageUriRemote, out newUri) == true)
      {
        LogHelper.LogInfo(base.Logger, string.Format("DownloadRemapVisitor: Remapping Drawing {0} --> {1}", d.ImageUriRemote.OriginalString, newUri.OriginalString));
        d.ImageUri = newUri;
      }
    }

    public override void VisitFileDescriptionItem(FileDescriptionItem fileDescItem)
    {
      IAttachedFile f = Guard.ArgumentNullOrWrongType<IAttachedFile>("FileDescriptionItem", fileDescItem);

      string newPath = null;
      if (Remap(f.DownloadURLRemote, out newPath) == true)
      {
        LogHelper.LogInfo(base.Logger, string.Format("DownloadRemapVisitor: Remapping File Description Item {0} --> {1}", f.DownloadURLRemote, newPath));
        // Written through the concrete item rather than through the IAttachedFile view used for
        // reading.
        fileDescItem.DownloadURL = newPath;
      }
      
    }

    public override void VisitMedia(Media media)
    {
      IMedia m = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);

      string newPath = null;

      // Thumbnail
      if (Remap(m.ThumbnailRemote, out newPath) == true)
      {
        LogHelper.LogInfo(base.Logger, string.Format("DownloadRemapVisitor: Remapping Media thumbnail {0} --> {1}", m.ThumbnailRemote, newPath));
        m.Thumbnail = newPath;
      }

      // Local URL
      if (Remap(m.LocalURLRemote, out newPath) == true)
      {
        LogHelper.LogInfo(base.Logger, string.Format("DownloadRemapVisitor: Remapping Media LocalURL {0} --> {1}", m.LocalURLRemote, newPath));
        m.LocalURL = newPath;
      }

      // PreviewPDURL
      if (Remap(m.PreviewPDURLRemote, out newPath) == true)
      {
        LogHelper.LogInfo(base.Logger, string.Format("DownloadRemapVisitor: Remapping Media PreviewPDURL {0} --> {1}", m.PreviewPDURLRemote, newPath));
        m.PreviewPDURL = newPath;
      }     
    }

    public override void VisitScene(Scene scene)
    {
      IScene s = Guard.ArgumentNullOrWrongType<IScene>("Scene", scene);

      string newPath = null;
      if (Remap(s.ThumbnailRemote, out newPath) == true)
      {
        LogHelper.LogInfo(base.Logger, string.Format("DownloadRemapVisitor: Remapping Scene Thumbnail {0} --> {1}", s.ThumbnailRemote, newPath));
        s.Thumbnail = newPath;
      }
    }

    public override void VisitSegment(Segment segment)
    {
      ISegment s = Guard.ArgumentNullOrWrongType<ISegment>("Segment", segment);

      string newPath = null;
      if (Remap(s.ThumbnailRemote, out newPath) == true)
      {
        LogHelper.LogInfo(base.Logger, string.Format("DownloadRemapVisitor: Remapping Scene Thumbnail {0} --> {1}", s.ThumbnailRemote, newPath));
          s.Thumbnail = newPath;
      }
    }

    public override void VisitDeviceTrackProperty(DeviceTrackProperty dtp)
    {
      // Nothing to do
    }

    public override void VisitGraphicDataOverlay(GraphicDataOverlay go)
    {
      // No need to remap a local file for delivery on Web
    }
  }
}
