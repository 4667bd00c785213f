/*
 * Stand-in for the native DF media engine (see README): one object of a timeline, a video or an
 * image shown from Start to End. A video plays its media from MediaStart on. The destination
 * rectangle is in the coordinates of the document the timeline was built from.
 */
using System;
using DFEngine;

namespace df_MixerSourcePlugIn
{
    public unsafe struct ITimelineObject
    {
        private IntPtr m_object;

        internal TimelineObjectData Object
        {
            get { return NativeObject.From<TimelineObjectData>(m_object); }
        }

        internal static ITimelineObject* Create(TimelineObjectData data)
        {
            return NativeObject.Wrap<ITimelineObject>(data);
        }

        public uint AddRef()
        {
            return Object.AddRef();
        }

        public uint Release()
        {
            return Object.Release();
        }

        public bool IsVideo
        {
            get { return Object.IsVideo; }
        }

        public string Path
        {
            get { return Object.Path; }
        }

        public long Start
        {
            get { return Object.Start; }
        }

        public long End
        {
            get { return Object.End; }
        }

        /// <summary>
        /// Moves the object to be shown from start to end.
        /// </summary>
        public void SetRange(long start, long end)
        {
            Object.Start = start;
            Object.End = end;
        }

        /// <summary>
        /// Sets where the object is drawn; without one it fills the whole image.
        /// </summary>
        public void SetDestRect(double x0, double y0, double x1, double y1)
        {
            Object.DestRect = new[] { x0, y0, x1, y1 };
        }
    }
}

namespace DFEngine
{
    internal sealed class TimelineObjectData : NativeObject
    {
        internal bool IsVideo;
        internal string Path;
        internal long Start;
        internal long End;
        internal long MediaStart;
        internal double[] DestRect;
        internal MediaManagerObject MediaManager;

        protected override void FinalRelease()
        {
            MediaManager.Remove(this);
        }

        internal bool IsActiveAt(long position)
        {
            return Start <= position && position < End;
        }
    }
}
