using System;

namespace Renmevik.Library
{
    /// <summary>
    /// A position in a media, in ticks.
    /// </summary>
    public struct MediaPosition
    {
        public static readonly MediaPosition Zero = new MediaPosition(0L);

        public MediaPosition(long ticks)
        {
            Ticks = ticks;
        }

        public MediaPosition(TimeSpan position) : this(position.Ticks)
        {
        }

        public long Ticks { get; private set; }

        public static implicit operator MediaPosition(TimeSpan position)
        {
            return new MediaPosition(position);
        }

        public static explicit operator TimeSpan(MediaPosition position)
        {
            return new TimeSpan(position.Ticks);
        }

        public static MediaPosition operator +(MediaPosition left, MediaPosition right)
        {
            return new MediaPosition(left.Ticks + right.Ticks);
        }

        public override string ToString()
        {
            return new TimeSpan(Ticks).ToString();
        }
    }
}
