using System;

namespace Renmevik.Model.Data
{
    /// <summary>
    /// The text of a time code: the time elapsed since RefTime, as [-][h:]mm:ss.ff, negative
    /// before RefTime. Times are in reference time (100 ns units). It is computed, not set.
    /// </summary>
    public class TimeCodeData : IData<string>
    {
        public TimeCodeData(long refTime)
        {
            RefTime = refTime;
        }

        public long RefTime { get; set; }

        public string GetValue(DataTime time)
        {
            long delta = time.Time - RefTime;
            TimeSpan span = TimeSpan.FromTicks(System.Math.Abs(delta));
            string sign = delta < 0 ? "-" : string.Empty;
            string hours = span.TotalHours >= 1 ? (long)span.TotalHours + ":" : string.Empty;
            return string.Format("{0}{1}{2:00}:{3:00}.{4:00}", sign, hours, span.Minutes, span.Seconds, span.Milliseconds / 10);
        }

        public void SetValue(DataTime time, string value)
        {
            throw new NotSupportedException("A time code is computed from the time; it cannot be set.");
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
