namespace Renmevik.Component.Media
{
    /// <summary>
    /// How a position is rounded to a frame.
    /// </summary>
    public enum VideoPositionRoundingMode
    {
        GotoFrameFloor = 0,
        ROUND_DOWN = GotoFrameFloor
    }
}
