namespace Renmevik.Component.Media
{
    /// <summary>
    /// How a video fills the area it is shown in: whole (Uniform) or filling it (UniformToFill).
    /// </summary>
    public enum StretchMode
    {
        Uniform,
        UniformToFill
    }
}
