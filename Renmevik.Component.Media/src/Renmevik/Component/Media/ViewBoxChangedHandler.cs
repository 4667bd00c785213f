namespace Renmevik.Component.Media
{
    public delegate void ViewBoxChangedHandler(IViewBoxManager viewBoxManager);
}
