namespace Renmevik.Model.Data
{
    /// <summary>
    /// Unit of the lengths shown by measures.
    /// </summary>
    public enum LengthUnit
    {
        Meters
    }
}
