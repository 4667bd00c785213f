namespace Renmevik.Component.Media
{
    /// <summary>
    /// The view that shows a composition: its window container and its view box.
    /// </summary>
    public interface ICompositionView
    {
        ICompositionContainer CompositionContainer { get; }

        IViewBoxManager ViewBoxManager { get; }

        event CompositionContainerChangedHandler CompositionContainerChanged;
    }
}
