namespace Renmevik.Common
{
    /// <summary>
    /// Converts between seconds and reference time, which counts 10,000,000 units per second.
    /// </summary>
    public static class TimeConversion
    {
        public const long ReferenceTimePerSecond = 10000000L;

        public static long SecondsToReferenceTime(double seconds)
        {
            return (long)System.Math.Round(seconds * ReferenceTimePerSecond);
        }

        public static double ReferenceTimeToSeconds(long referenceTime)
        {
            return (double)referenceTime / ReferenceTimePerSecond;
        }
    }
}
