namespace Renmevik.Model.Data
{
    /// <summary>
    /// The moment at which data are read or written. Time is the media time of the node's time
    /// frame in reference time (100 ns units), the T of expressions. DrawingObjectTime is the
    /// time elapsed since the drawing object was first shown, in reference time, the S2 of
    /// expressions (in seconds there); long.MaxValue means unresolved: the object is taken as
    /// shown for ever, so animations stand at their end.
    /// </summary>
    public struct DataTime
    {
        public DataTime(long time)
            : this(time, long.MaxValue)
        {
        }

        public DataTime(long time, long drawingObjectTime)
        {
            Time = time;
            DrawingObjectTime = drawingObjectTime;
        }

        public static DataTime Zero
        {
            get { return new DataTime(0); }
        }

        public long Time { get; }

        public long DrawingObjectTime { get; }
    }
}
