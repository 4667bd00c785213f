using System;
using Renmevik.Component.Media;
using Renmevik.Component.MediaCore;
using Renmevik.Library.Base;
using Renmevik.Math;
using Renmevik.Model.Data;
using Renmevik.Model.Drawing;
using Renmevik.Model.Presenter;
using Renmevik.Model.Session;

namespace Renmevik.ViewModel.Media
{
    /// <summary>
    /// A composition of videos shown side by side (a split screen), as the drawing document of a
    /// temporary match: each track is a group holding its video node and the drawings made on it.
    /// A track has its time on the composition's timeline (its video starts at its start) and its
    /// own view box manager, whose view port is the track's part of the composition and whose view
    /// box is the part of the video shown (zoom and shift).
    /// </summary>
    public interface IVideoComposition : IDisposable, ICloneable
    {
        IPresenterItemDocument Document { get; }

        IViewBoxManager ViewBoxManager { get; }

        FrameRate FrameRate { get; }

        /// <summary>
        /// The end of the last track.
        /// </summary>
        long Duration { get; }

        int VideoCount { get; }

        void GetTime(int trackIndex, out long start, out long end, out long layoutStart, out long layoutEnd);

        void SetTime(int trackIndex, long start, long end, long layoutStart, long layoutEnd, long animationDuration);

        IViewBoxManager GetViewBoxManager(int trackIndex);

        IGroup GetDrawingGroup(int trackIndex);

        double GetInitialZoom(int trackIndex);

        MediaProperties GetMediaProperties(int trackIndex);

        /// <summary>
        /// The size in which the composition is shown (written, for an export).
        /// </summary>
        void SetViewPort(Rect2 viewPort);

        void RegisterViewBoxManagerEvents();

        void UnregisterViewBoxManagerEvents();
    }

    public class VideoComposition : IVideoComposition
    {
        private readonly IPresenterItemFactory m_presenterItemFactory;
        private IPresenterItemDocument m_document;
        private readonly IViewBoxManager m_viewBoxManager;
        private readonly FrameRate m_frameRate;
        private readonly Track[] m_tracks;
        private bool m_areViewBoxManagerEventsRegistered;

        private class Track
        {
            public string MediaPath;
            public MediaProperties MediaProperties;
            public IGroup Group;
            public VideoNode VideoNode;
            public TrackViewBoxManager ViewBoxManager;
            public long LayoutStart;
            public long LayoutEnd;
            public double InitialZoom = 1.0;
        }

        private VideoComposition(IPresenterItemFactory presenterItemFactory, IViewBoxManager viewBoxManager, FrameRate frameRate, Track[] tracks, IDocument drawingDocument)
        {
            m_presenterItemFactory = presenterItemFactory;
            m_document = CreateDocument(presenterItemFactory, drawingDocument);
            m_viewBoxManager = viewBoxManager;
            m_frameRate = frameRate;
            m_tracks = tracks;
            RegisterViewBoxManagerEvents();
        }

        /// <summary>
        /// Two videos side by side (one above the other for portrait videos), both starting at 0,
        /// in a composition of the first video's size; each video fills its half when stretchMode
        /// is UniformToFill, else shows whole.
        /// </summary>
        public static IVideoComposition CreateSplitScreenComposition(IPresenterItemFactory presenterItemFactory, IViewBoxManager viewBoxManager,
            string mediaPath0, MediaProperties mediaProperties0, string mediaPath1, MediaProperties mediaProperties1, FrameRate frameRate, StretchMode stretchMode)
        {
            Rect2 compositionBox = ViewBoxHelper.ComputeViewBoxFromMediaProperties(mediaProperties0 ?? mediaProperties1);
            bool landscape = compositionBox.Width >= compositionBox.Height;
            Rect2[] viewPorts = landscape
                ? new[] { new Rect2(0, 0, compositionBox.Width / 2, compositionBox.Height), new Rect2(compositionBox.Width / 2, 0, compositionBox.Width / 2, compositionBox.Height) }
                : new[] { new Rect2(0, 0, compositionBox.Width, compositionBox.Height / 2), new Rect2(0, compositionBox.Height / 2, compositionBox.Width, compositionBox.Height / 2) };

            Model.Drawing.Document drawingDocument = new Model.Drawing.Document();
            drawingDocument.ViewBox = compositionBox;
            string[] mediaPaths = { mediaPath0, mediaPath1 };
            MediaProperties[] mediaProperties = { mediaProperties0, mediaProperties1 };
            Track[] tracks = new Track[2];
            for (int i = 0; i < tracks.Length; i++)
            {
                Track track = new Track { MediaPath = mediaPaths[i], MediaProperties = mediaProperties[i], Group = new Group() };
                track.ViewBoxManager = new TrackViewBoxManager(viewPorts[i], ViewBoxHelper.ComputeViewBoxFromMediaProperties(mediaProperties[i]));
                if (track.MediaPath != null)
                {
                    track.VideoNode = new VideoNode(new MediaDescriptor(track.MediaPath, VideoOrientationEnum.Normal));
                    track.VideoNode.Start = 0;
                    track.VideoNode.End = mediaProperties[i] != null ? mediaProperties[i].Duration : 0;
                    track.VideoNode.DestRect = new Rect2ConstData(viewPorts[i]);
                    track.Group.AddChild(track.VideoNode);
                    track.LayoutEnd = track.VideoNode.End;
                }
                if (stretchMode == StretchMode.UniformToFill && track.ViewBoxManager.OriginalViewBox.IsValid)
                {
                    Rect2 media = track.ViewBoxManager.OriginalViewBox;
                    double fit = System.Math.Min(viewPorts[i].Width / media.Width, viewPorts[i].Height / media.Height);
                    double fill = System.Math.Max(viewPorts[i].Width / media.Width, viewPorts[i].Height / media.Height);
                    track.InitialZoom = fill / fit;
                    track.ViewBoxManager.SetZoom(track.ViewBoxManager.ViewBox0.Center, track.InitialZoom, false);
                }
                drawingDocument.AddChild(track.Group);
                tracks[i] = track;
            }

            if (viewBoxManager != null)
            {
                viewBoxManager.OriginalViewBox = compositionBox;
            }

            VideoComposition composition = new VideoComposition(presenterItemFactory, viewBoxManager,
                frameRate != null && frameRate.AverageTimePerFrame > 0 ? frameRate : new FrameRate(25.0), tracks, drawingDocument);
            composition.UpdateSourceRects();
            return composition;
        }

        /// <summary>
        /// A temporary match of one scene whose drawing is the composition's.
        /// </summary>
        private static IPresenterItemDocument CreateDocument(IPresenterItemFactory presenterItemFactory, IDocument drawingDocument)
        {
            IPresenterItemMatch match = presenterItemFactory.CreateTempMatch(true);
            match.AddScene(presenterItemFactory.CreateTempScene(true));
            match.DrawingDocument = drawingDocument;
            return match;
        }

        public IPresenterItemDocument Document
        {
            get { return m_document; }
        }

        public IViewBoxManager ViewBoxManager
        {
            get { return m_viewBoxManager; }
        }

        public FrameRate FrameRate
        {
            get { return m_frameRate; }
        }

        public long Duration
        {
            get
            {
                long duration = 0;
                foreach (Track track in m_tracks)
                {
                    if (track.VideoNode != null)
                    {
                        duration = System.Math.Max(duration, track.VideoNode.End);
                    }
                }
                return duration;
            }
        }

        public int VideoCount
        {
            get { return m_tracks.Length; }
        }

        public void GetTime(int trackIndex, out long start, out long end, out long layoutStart, out long layoutEnd)
        {
            Track track = m_tracks[trackIndex];
            start = track.VideoNode != null ? track.VideoNode.Start : 0;
            end = track.VideoNode != null ? track.VideoNode.End : 0;
            layoutStart = track.LayoutStart;
            layoutEnd = track.LayoutEnd;
        }

        /// <summary>
        /// Moves a track on the timeline. The layout is set at once (the player shows no layout
        /// animation).
        /// </summary>
        public void SetTime(int trackIndex, long start, long end, long layoutStart, long layoutEnd, long animationDuration)
        {
            Track track = m_tracks[trackIndex];
            if (track.VideoNode != null)
            {
                track.VideoNode.Start = start;
                track.VideoNode.End = end;
            }
            track.LayoutStart = layoutStart;
            track.LayoutEnd = layoutEnd;
        }

        public IViewBoxManager GetViewBoxManager(int trackIndex)
        {
            return m_tracks[trackIndex].ViewBoxManager;
        }

        public IGroup GetDrawingGroup(int trackIndex)
        {
            return m_tracks[trackIndex].Group;
        }

        public double GetInitialZoom(int trackIndex)
        {
            return m_tracks[trackIndex].InitialZoom;
        }

        public MediaProperties GetMediaProperties(int trackIndex)
        {
            return m_tracks[trackIndex].MediaProperties;
        }

        public void SetViewPort(Rect2 viewPort)
        {
            TrackViewBoxManager viewBoxManager = m_viewBoxManager as TrackViewBoxManager;
            if (viewBoxManager != null)
            {
                viewBoxManager.ViewPort = viewPort;
            }
        }

        public void RegisterViewBoxManagerEvents()
        {
            if (m_areViewBoxManagerEventsRegistered)
            {
                return;
            }
            foreach (Track track in m_tracks)
            {
                track.ViewBoxManager.ViewBoxChanged += TrackViewBoxManager_ViewBoxChanged;
            }
            m_areViewBoxManagerEventsRegistered = true;
        }

        public void UnregisterViewBoxManagerEvents()
        {
            foreach (Track track in m_tracks)
            {
                track.ViewBoxManager.ViewBoxChanged -= TrackViewBoxManager_ViewBoxChanged;
            }
            m_areViewBoxManagerEventsRegistered = false;
        }

        /// <summary>
        /// A copy in a match of its own, with its own drawing and view box managers, for an export
        /// that runs while the composition goes on changing.
        /// </summary>
        public object Clone()
        {
            IDocument drawingDocument = (IDocument)m_document.DrawingDocument.Clone();
            Track[] tracks = new Track[m_tracks.Length];
            for (int i = 0; i < tracks.Length; i++)
            {
                Track track = m_tracks[i];
                tracks[i] = new Track
                {
                    MediaPath = track.MediaPath,
                    MediaProperties = track.MediaProperties,
                    Group = (IGroup)drawingDocument.Children[i],
                    ViewBoxManager = track.ViewBoxManager.Copy(),
                    LayoutStart = track.LayoutStart,
                    LayoutEnd = track.LayoutEnd,
                    InitialZoom = track.InitialZoom
                };
                foreach (INode node in tracks[i].Group.Children)
                {
                    tracks[i].VideoNode = tracks[i].VideoNode ?? node as VideoNode;
                }
            }

            Rect2 compositionBox = m_viewBoxManager != null ? m_viewBoxManager.OriginalViewBox : drawingDocument.ViewBox;
            TrackViewBoxManager viewBoxManager = new TrackViewBoxManager(m_viewBoxManager != null ? m_viewBoxManager.ViewPort : compositionBox, compositionBox);
            return new VideoComposition(m_presenterItemFactory, viewBoxManager, m_frameRate, tracks, drawingDocument);
        }

        public void Dispose()
        {
            UnregisterViewBoxManagerEvents();
            m_document = null;
        }

        private void TrackViewBoxManager_ViewBoxChanged(IViewBoxManager viewBoxManager)
        {
            UpdateSourceRects();
        }

        /// <summary>
        /// Each video shows the part of it that its view box manager shows.
        /// </summary>
        private void UpdateSourceRects()
        {
            foreach (Track track in m_tracks)
            {
                if (track.VideoNode != null && track.ViewBoxManager.ViewBox.IsValid)
                {
                    track.VideoNode.SourceRect = new Rect2ConstData(track.ViewBoxManager.ViewBox);
                }
            }
        }
    }
}
