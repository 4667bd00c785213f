/*
 * Stand-in for the native DF media engine (see README): the source cache that players and file
 * renderers share. It opens each media file once and keeps what it read; Probe reads a file
 * without a cache.
 */
using System;
using System.Collections.Generic;
using DFEngine;

namespace df_CorePlayer
{
    public unsafe struct ISourceCache
    {
        private IntPtr m_object;

        internal SourceCacheObject Object
        {
            get { return NativeObject.From<SourceCacheObject>(m_object); }
        }

        public static ISourceCache* Create()
        {
            return NativeObject.Wrap<ISourceCache>(new SourceCacheObject());
        }

        /// <summary>
        /// Opens the file and reads its properties; null when it is no media file.
        /// </summary>
        public static SourceInfo Probe(string path)
        {
            return FFmpeg.Probe(path);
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
        /// The properties of the file, read on the first request and kept after it.
        /// </summary>
        public SourceInfo GetSourceInfo(string path)
        {
            return Object.GetSourceInfo(path);
        }

        internal sealed class SourceCacheObject : NativeObject, ISourceCacheReader
        {
            private readonly Dictionary<string, SourceInfo> m_sources = new Dictionary<string, SourceInfo>();

            public SourceInfo GetSourceInfo(string path)
            {
                lock (m_sources)
                {
                    SourceInfo info;
                    if (!m_sources.TryGetValue(path, out info) || info == null)
                    {
                        info = FFmpeg.Probe(path);
                        m_sources[path] = info;
                    }
                    return info;
                }
            }
        }
    }
}
