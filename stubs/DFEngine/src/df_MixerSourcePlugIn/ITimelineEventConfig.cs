/*
 * Stand-in for the native DF media engine (see README): the timeline event settings of a player.
 * The stand-in raises no timeline events; the object only counts its references.
 */
using System;
using DFEngine;

namespace df_MixerSourcePlugIn
{
    public unsafe struct ITimelineEventConfig
    {
        private IntPtr m_object;

        public uint Release()
        {
            return NativeObject.From<TimelineEventConfigObject>(m_object).Release();
        }

        private sealed class TimelineEventConfigObject : NativeObject
        {
        }
    }
}
