/*
 * Small enums for the image destination property, the display size and the edit target, each
 * numbered explicitly from zero.
 */
namespace Renmevik.ViewModel.Tagger
{
    public enum CreateImageDestPropertyEnum
    {
        Thumbnail = 0,
        DrawingImage = 1,
    }

    public enum DisplaySize
    {
        Small = 0,
        Large = 1,
    }

    public enum EditTarget
    {
        None = 0,
        CurrentSection = 1,
        CurrentSector = 2,
    }
}
