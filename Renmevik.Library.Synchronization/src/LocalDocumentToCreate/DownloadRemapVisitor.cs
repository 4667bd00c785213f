/*
 * Rewrites the media references of a downloaded document tree so they point at local copies. Each
 * visit method reads a node's remote address (for example ThumbnailRemote or AudioURLRemote), asks
 * the base class Remap for a local target, and when Remap succeeds writes that target into the
 * matching local property and logs the change. The Uri and string properties go through the
 * matching Remap overload. The remote properties are only read and never overwritten.
 * DeviceTrackProperty and GraphicDataOverlay nodes get no remapping.
 */
using System;
using Renmevik.Library.Base;
using Renmevik.Library.Publishing;
using Renmevik.Publishing.BackgroundTransferService;
using Renmevik.Common;
using Renmevik.Model.PresenterCommon;
using Renmevik.Model.Session;

namespace Renmevik.Library.Synchronization.LocalDocumentToCreate
{
    /// <summary>
    /// Applies the results of the media downloads to the document's nodes; which addresses map to
    /// which local targets is decided in DownloadRemapVisitorBase.
    /// </summary>
    public class DownloadRemapVisitor : DownloadRemapVisitorBase
    {
        /// <summary>
        /// The download manager, media manager and session id are passed to the base, which owns
        /// the Remap lookup.
        /// </summary>
        public DownloadRemapVisitor(IBackgroundDownloadManager downloadManager, IMediaManager mediaManager, Guid sessionId) :
            base(downloadManager, mediaManager, sessionId)
        {
        }

        #region IDCPVisitor

        /// <summary>
        /// Visiting this AudioComment
        /// </summary>
        /// <param name="comment"></param>
        public override void VisitAudioComment(AudioComment comment)
        {
            // Guard returns the node typed as IAudioComment, which exposes both the remote and the
            // local audio address.
            IAudioComment iComment = Guard.ArgumentNullOrWrongType<IAudioComment>("AudioComment", comment);
            // Uri out parameter, so the Uri overload of Remap is used for this node type.
            Uri targetUri;
            // Remap the audioURL
            if (this.Remap(iComment.AudioURLRemote, out targetUri))
            {
                // Both sides are logged with OriginalString, so the log shows the addresses as
                // they were written.
                Component.ReporterLib.LogHelper.LogInfo(this.Logger, String.Format("DownloadRemapVisitor: Remapping Audio comment {0} --> {1}", iComment.AudioURLRemote.OriginalString, targetUri.OriginalString));

                // Only the local AudioURL changes; AudioURLRemote keeps the remote address for
                // later visits.
                iComment.AudioURL = targetUri;
            }
        }

        /// <summary>
        /// Visiting this Document
        /// </summary>
        /// <param name="document"></param>
        public override void VisitDocument(Document document)
        {
            IDocument doc = Guard.ArgumentNullOrWrongType<IDocument>("Document", document);
            // The thumbnail is a string, so the string overload of Remap is used here.
            string targetString;
            // Remap the thumbnail
            if (this.Remap(doc.ThumbnailRemote, out targetString))
            {
                Component.ReporterLib.LogHelper.LogInfo(this.Logger, String.Format("DownloadRemapVisitor: Remapping Document thumbnail {0} --> {1}", doc.ThumbnailRemote, targetString));

                // When Remap returns false, Thumbnail keeps its current value.
                doc.Thumbnail = targetString;
            }
        }

        /// <summary>
        /// Visiting this Drawing
        /// </summary>
        /// <param name="drawing"></param>
        public override void VisitDrawing(Drawing drawing)
        {
            IDrawing iDrawing = Guard.ArgumentNullOrWrongType<IDrawing>("Drawing", drawing);
            // The drawing image is a Uri, so the Uri overload of Remap is used here.
            Uri targetUri;
            // Remap the imageURI
            if (this.Remap(iDrawing.ImageUriRemote, out targetUri))
            {
                Component.ReporterLib.LogHelper.LogInfo(this.Logger, String.Format("DownloadRemapVisitor: Remapping Drawing {0} --> {1}", iDrawing.ImageUriRemote.OriginalString, targetUri.OriginalString));

                // Only ImageUri is replaced; ImageUriRemote stays as the source address.
                iDrawing.ImageUri = targetUri;
            }
        }

        /// <summary>
        /// Visiting this FileDescriptionItem
        /// </summary>
        /// <param name="fileDescItem"></param>
        public override void VisitFileDescriptionItem(FileDescriptionItem fileDescItem)
        {
            IAttachedFile item = Guard.ArgumentNullOrWrongType<IAttachedFile>("FileDescriptionItem", fileDescItem);
            // The download address is a string, so the string overload of Remap is used here.
            string targetString;
            // Remap the DownloadURL
            if (this.Remap(item.DownloadURLRemote, out targetString))
            {
                Component.ReporterLib.LogHelper.LogInfo(this.Logger, String.Format("DownloadRemapVisitor: Remapping File Description Item {0} --> {1}", item.DownloadURLRemote, targetString));

                // The new address is written through the FileDescriptionItem object itself, while
                // the remote address is read through the IAttachedFile view.
                fileDescItem.DownloadURL = targetString;
            }
        }

        /// <summary>
        /// Visiting this media
        /// </summary>
        /// <param name="media"></param>
        public override void VisitMedia(Media media)
        {
            IMedia iMedia = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);
            // One variable serves all three remaps below; each successful Remap overwrites it
            // before it is used, so a value never carries from one property to the next.
            string targetString;
            // Remap the thumbnail
            if (this.Remap(iMedia.ThumbnailRemote, out targetString))
            {
                Component.ReporterLib.LogHelper.LogInfo(this.Logger, String.Format("DownloadRemapVisitor: Remapping Media thumbnail {0} --> {1}", iMedia.ThumbnailRemote, targetString));

                // The three media properties are remapped independently, so a thumbnail that
                // cannot be remapped does not stop LocalURL or PreviewPDURL from being remapped.
                iMedia.Thumbnail = targetString;
            }

            // Remap the LocalURL
            if (this.Remap(iMedia.LocalURLRemote, out targetString))
            {
                Component.ReporterLib.LogHelper.LogInfo(this.Logger, String.Format("DownloadRemapVisitor: Remapping Media LocalURL {0} --> {1}", iMedia.LocalURLRemote, targetString));

                // LocalURL receives the local target of LocalURLRemote.
                iMedia.LocalURL = targetString;
            }

            // Remap the PreviewPDURL
            if (this.Remap(iMedia.PreviewPDURLRemote, out targetString))
            {
                Component.ReporterLib.LogHelper.LogInfo(this.Logger, String.Format("DownloadRemapVisitor: Remapping Media PreviewPDURL {0} --> {1}", iMedia.PreviewPDURLRemote, targetString));

                // PreviewPDURL receives the local target of PreviewPDURLRemote; a false result
                // leaves it unchanged.
                iMedia.PreviewPDURL = targetString;
            }
        }

        /// <summary>
        /// Visiting this scene
        /// </summary>
        /// <param name="scene"></param>
        public override void VisitScene(Scene scene)
        {
            IScene iScene = Guard.ArgumentNullOrWrongType<IScene>("Scene", scene);
            // The scene thumbnail is a string, so the string overload of Remap is used here.
            string targetString;

            // Remap the thumbnail
            if (this.Remap(iScene.ThumbnailRemote, out targetString))
            {
                Component.ReporterLib.LogHelper.LogInfo(this.Logger, String.Format("DownloadRemapVisitor: Remapping Scene Thumbnail {0} --> {1}", iScene.ThumbnailRemote, targetString));

                // Only a successful remap changes Thumbnail.
                iScene.Thumbnail = targetString;
            }
        }

        /// <summary>
        /// Visiting this segment
        /// </summary>
        /// <param name="segment"></param>
        public override void VisitSegment(Segment segment)
        {
            ISegment iseg = Guard.ArgumentNullOrWrongType<ISegment>("Segment", segment);
            // The segment thumbnail is a string, so the string overload of Remap is used here.
            string targetString;

            // Remap the thumbnail
            if (this.Remap(iseg.ThumbnailRemote, out targetString))
            {
                Component.ReporterLib.LogHelper.LogInfo(this.Logger, String.Format("DownloadRemapVisitor: Remapping Scene Thumbnail {0} --> {1}", iseg.ThumbnailRemote, targetString));

                // The segment's Thumbnail is replaced only when Remap finds a target.
                iseg.Thumbnail = targetString;
            }
        }

        /// <summary>
        /// Visiting this DeviceTrackProperty
        /// </summary>
        /// <param name="dtp"></param>
        public override void VisitDeviceTrackProperty(DeviceTrackProperty dtp)
        {
        }

        /// <summary>
        /// Visiting this GraphicDataOverlay
        /// </summary>
        /// <param name="go"></param>
        public override void VisitGraphicDataOverlay(GraphicDataOverlay go)
        {
        }

        #endregion
    }
}
