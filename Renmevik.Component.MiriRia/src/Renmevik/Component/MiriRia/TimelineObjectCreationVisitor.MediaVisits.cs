/*
 * The other half of TimelineObjectCreationVisitor: its constructor, and the visits that put the
 * document's videos and images in the media manager's timeline. A timeline object's id is the
 * path of its media. A video or image that comes back with the same media and range keeps its
 * timeline object; any other gets a new one.
 */
using System.Collections.Generic;
using df_ChannelIO;
using Renmevik.Component.Media;
using Renmevik.Component.MediaCore;
using Renmevik.Math;
using Renmevik.Model.Data;
using Renmevik.Model.Drawing;

namespace Renmevik.Component.MiriRia
{
    public partial class TimelineObjectCreationVisitor
    {
        public unsafe TimelineObjectCreationVisitor(df_MixerSourcePlugIn.IMediaManager* mediaManager, int layerIndex, VideoAccelerationOption videoAccelerationOption)
            : base(0)
        {
            m_mediaManager = new OwnedMediaManagerHandle(null);
            m_mediaManager.op_Assign(mediaManager);
            m_layerIndex = layerIndex;
            m_videoAccelerationOption = videoAccelerationOption;
            m_videoTimelineObjects = new List<ITimelineObject>();
            m_imageTimelineObjectMap = new Dictionary<string, ITimelineObject>();
            m_compositionStart = long.MaxValue;
            m_compositionEnd = long.MinValue;
        }

        /// <summary>
        /// The videos, then the images, of the last document visited.
        /// </summary>
        public List<ITimelineObject> GetTimelineObjects()
        {
            List<ITimelineObject> timelineObjects = new List<ITimelineObject>(m_videoTimelineObjects);
            timelineObjects.AddRange(m_imageTimelineObjectMap.Values);
            return timelineObjects;
        }

        /// <summary>
        /// The part of the document's coordinates that its picture shows: its view box, or the
        /// unit square when it has none.
        /// </summary>
        public static Rect2 GetViewBox(IDocument drawingDocument)
        {
            Rect2 viewBox = drawingDocument.ViewBox;
            return viewBox.IsValid && viewBox.Width > 0.0 && viewBox.Height > 0.0 ? viewBox : new Rect2(0.0, 0.0, 1.0, 1.0);
        }

        /// <summary>
        /// The file of a video node's media; null for a node without media.
        /// </summary>
        public static string GetMediaPath(IVideoNode videoNode)
        {
            VideoNode node = videoNode as VideoNode;
            MediaPathList paths = node != null && node.MediaDescriptor != null ? node.MediaDescriptor.GetMediaPath(PreviewSource.Original) : null;
            return paths != null && paths.MediaCount > 0 ? paths.GetPath(0) : null;
        }

        public virtual unsafe void Visit(IVideoNode videoNode)
        {
            string path = GetMediaPath(videoNode);
            if (path == null)
            {
                return;
            }
            long start = 0L;
            long end = 0L;
            GetTimelineObjectRange(videoNode, CurrentTime, ref start, ref end);
            VideoTimelineObject videoTimelineObject = null;
            foreach (ITimelineObject oldTimelineObject in m_oldVideoTimelineObjects)
            {
                VideoTimelineObject old = oldTimelineObject as VideoTimelineObject;
                if (old != null && IsSame(old.NativeTimelineObject, path, start, end))
                {
                    videoTimelineObject = old;
                    break;
                }
            }
            if (videoTimelineObject == null)
            {
                df_MixerSourcePlugIn.ITimelineObject* native = m_mediaManager.op_MemberSelection()->CreateVideoTimelineObject(path, start, end, 0L);
                SetDestRect(native, videoNode.DestRect);
                videoTimelineObject = new VideoTimelineObject(path, ((VideoNode)videoNode).MediaDescriptor);
                videoTimelineObject.SetNativeTimelineObject(native);
                native->Release();
            }
            m_videoTimelineObjects.Add(videoTimelineObject);
        }

        public virtual unsafe void Visit(IImageNode imageNode)
        {
            long start = 0L;
            long end = 0L;
            GetTimelineObjectRange(imageNode, CurrentTime, ref start, ref end);
            ITimelineObject oldTimelineObject;
            if (m_imageTimelineObjectMap.TryGetValue(imageNode.Path, out oldTimelineObject))
            {
                if (IsSame(((ImageTimelineObject)oldTimelineObject).NativeTimelineObject, imageNode.Path, start, end))
                {
                    return;
                }
                oldTimelineObject.Dispose();
            }
            df_MixerSourcePlugIn.ITimelineObject* native = m_mediaManager.op_MemberSelection()->CreateImageTimelineObject(imageNode.Path, start, end);
            SetDestRect(native, imageNode.DestRect);
            ImageTimelineObject imageTimelineObject = new ImageTimelineObject(imageNode.Path, imageNode.Path);
            imageTimelineObject.SetNativeTimelineObject(native);
            native->Release();
            m_imageTimelineObjectMap[imageNode.Path] = imageTimelineObject;
        }

        private static unsafe bool IsSame(df_MixerSourcePlugIn.ITimelineObject* native, string path, long start, long end)
        {
            return native != null && native->Path == path && native->Start == start && native->End == end;
        }

        private static unsafe void SetDestRect(df_MixerSourcePlugIn.ITimelineObject* native, IData<Rect2> destRect)
        {
            if (destRect != null)
            {
                Rect2 rect = destRect.GetValue(DataTime.Zero);
                native->SetDestRect(rect.P00.X, rect.P00.Y, rect.P11.X, rect.P11.Y);
            }
        }
    }
}
