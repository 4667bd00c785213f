namespace Renmevik.Component.Media
{
    public delegate void CompositionContainerChangedHandler(ICompositionView compositionView);
}
