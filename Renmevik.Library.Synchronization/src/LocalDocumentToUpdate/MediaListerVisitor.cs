/*
 * Collects the bare file names of the local media referenced by a visited document tree. Each
 * Visit method passes every non-null local media reference of its node to AddToMediaList. That
 * method resolves relative references through the media manager and then keeps only the file name.
 * The resulting list can therefore be compared with the names of files found in a folder.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Renmevik.Library.Synchronization.LocalDocumentToUpdate
{
    public class MediaListerVisitor : Library.Base.ILocalVisitor
    {
        private Model.Session.IMediaManager m_mediaManager;

        public MediaListerVisitor(Model.Session.IMediaManager mediaManager)
        {
            MediaList = new List<string>();
            m_mediaManager = mediaManager;
        }

        #region IVisitor Members

        /// <summary>
        /// Created empty in the constructor and only ever appended to, so reusing one visitor for
        /// several documents accumulates their names; a file referenced twice is listed twice.
        /// </summary>
        public IList<string> MediaList
        { 
            get;
            private set;
        }

        public virtual void VisitAudioComment(Base.AudioComment comment)
        {
            if (comment.AudioURL != null)
            {
                AddToMediaList(comment.AudioURL);
            }
        }

        public virtual void VisitDocument(Base.Document document)
        {
            if (document.Thumbnail != null)
            {
                AddToMediaList(document.Thumbnail);
            }
        }

        public virtual void VisitDrawing(Base.Drawing drawing)
        {
            if (drawing.ImageUri != null)
            {
                AddToMediaList(drawing.ImageUri);
            }
        }

        public virtual void VisitFileDescriptionItem(Base.FileDescriptionItem fileDescItem)
        {
            // Unlike the other node kinds, an empty download URL is skipped here as well as a null
            // one.
            if (!string.IsNullOrEmpty(fileDescItem.DownloadURL))
            {
                AddToMediaList(fileDescItem.DownloadURL);
            }
        }

        public virtual void VisitMedia(Base.Media media)
        {
            if (media.Thumbnail != null)
            {
                AddToMediaList(media.Thumbnail);
            }
            if (media.PreviewPDURL != null)
            {
                AddToMediaList(media.PreviewPDURL);
            }
            if (media.LocalURL != null)
            {
                AddToMediaList(media.LocalURL);
            }
        }

        public virtual void VisitScene(Base.Scene scene)
        {
            if (scene.Thumbnail != null)
            {
                AddToMediaList(scene.Thumbnail);
            }
        }

        public virtual void VisitSegment(Base.Segment segment)
        {
            if (segment.Thumbnail != null)
            {
                AddToMediaList(segment.Thumbnail);
            }
        }

        public virtual void VisitDeviceTrackProperty(Base.DeviceTrackProperty dtp)
        {
            
        }

        public virtual void VisitGraphicDataOverlay(Base.GraphicDataOverlay go)
        {
        
        }
        #endregion

        #region helpers

        protected void AddToMediaList(string media)
        {
            //We only want to save the filename.
            string path = media;
            // Relative paths are made absolute before the name is taken; for example, a relative
            // "media\a.png" resolves to a full path ending in "a.png", and only "a.png" is added.
            if(!Path.IsPathRooted(media))
                path = m_mediaManager.GetFullPath(media);
            
            string fileName = Path.GetFileName(path);	
            MediaList.Add(fileName);
        }

        protected void AddToMediaList(Uri mediaUri)
        {
            //We only want to save the filename.
            Uri path = mediaUri;
            if (!mediaUri.IsAbsoluteUri)
                path = m_mediaManager.GetAbsoluteUri(mediaUri);
            
            // AbsolutePath is the escaped path of the URI, so a name containing a space is added
            // in its escaped form.
            string fileName = Path.GetFileName(path.AbsolutePath);
            MediaList.Add(fileName);
        }

        #endregion
    }
}
