/*
 * Stand-in for the native DF media engine (see README): the timeline that a player plays or a file
 * renderer writes, made of video and image objects in drawing order. An object stays in the
 * timeline until its last reference is released.
 */
using System;
using System.Collections.Generic;
using DFEngine;

namespace df_MixerSourcePlugIn
{
    public unsafe struct IMediaManager
    {
        private IntPtr m_object;

        internal MediaManagerObject Object
        {
            get { return NativeObject.From<MediaManagerObject>(m_object); }
        }

        public static IMediaManager* Create()
        {
            return NativeObject.Wrap<IMediaManager>(new MediaManagerObject());
        }

        public uint AddRef()
        {
            return Object.AddRef();
        }

        public uint Release()
        {
            return Object.Release();
        }

        /// <summary>
        /// Adds a video shown from start to end, playing its media from mediaStart on. The new
        /// object holds one reference, the caller's.
        /// </summary>
        public ITimelineObject* CreateVideoTimelineObject(string path, long start, long end, long mediaStart)
        {
            return Object.Add(new TimelineObjectData { IsVideo = true, Path = path, Start = start, End = end, MediaStart = mediaStart });
        }

        /// <summary>
        /// Adds an image shown from start to end. The new object holds one reference, the caller's.
        /// </summary>
        public ITimelineObject* CreateImageTimelineObject(string path, long start, long end)
        {
            return Object.Add(new TimelineObjectData { Path = path, Start = start, End = end });
        }

        /// <summary>
        /// The end of the last object, 0 for an empty timeline.
        /// </summary>
        public long GetDuration()
        {
            long duration = 0;
            foreach (TimelineObjectData data in Object.Objects)
            {
                duration = System.Math.Max(duration, data.End);
            }
            return duration;
        }
    }
}

namespace DFEngine
{
    using df_MixerSourcePlugIn;

    internal sealed class MediaManagerObject : NativeObject
    {
        private readonly List<TimelineObjectData> m_objects = new List<TimelineObjectData>();

        internal List<TimelineObjectData> Objects
        {
            get
            {
                lock (m_objects)
                {
                    return new List<TimelineObjectData>(m_objects);
                }
            }
        }

        internal unsafe ITimelineObject* Add(TimelineObjectData data)
        {
            data.MediaManager = this;
            lock (m_objects)
            {
                m_objects.Add(data);
            }
            return ITimelineObject.Create(data);
        }

        internal void Remove(TimelineObjectData data)
        {
            lock (m_objects)
            {
                m_objects.Remove(data);
            }
        }
    }
}
