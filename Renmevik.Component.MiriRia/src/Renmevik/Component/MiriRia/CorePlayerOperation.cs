namespace Renmevik.Component.MiriRia
{
    /// <summary>
    /// The operation a player is busy with.
    /// </summary>
    public enum CorePlayerOperation
    {
    }
}
