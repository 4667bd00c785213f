namespace Renmevik.Component.Media
{
    /// <summary>
    /// How far a piece of work is, as a ratio from 0 (not started) to 1 (done).
    /// </summary>
    public struct MediaProgress
    {
        public MediaProgress(double ratio)
            : this()
        {
            Ratio = System.Math.Max(0.0, System.Math.Min(1.0, ratio));
        }

        public double Ratio { get; private set; }
    }
}
