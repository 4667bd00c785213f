/*
 * Declares delegates for key, keyboard visibility, mouse drawing and page change events, each
 * taking a sender and an argument object, plus small enums for the sector editor button mode,
 * sector marker display and value ordering.
 */
namespace Renmevik.ViewModel.Tagger
{
    public delegate void KeyEventHandler(object sender, KeyEventArgs e);


    public delegate void KeyboardVisibilityChangedHandler(object sender, KeyboardEventArgs e);


    public delegate void MouseDrawingEventHandler(object sender, MouseDrawingEventArgs e);


    public delegate void PageChangedEventHandler(object sender, PageChangedEventArgs e);


    public enum SectorEditorButtonDisplayMode
    {
        AddSector,
        EditSector
    }


    public enum SectorMarkerDisplayMode
    {
        Hidden,
        Line,
        Icon
    }


    public enum ValueOrder
    {
        NameAscending,
        CountDescending
    }
}
