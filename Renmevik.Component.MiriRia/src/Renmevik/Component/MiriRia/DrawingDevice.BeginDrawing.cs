using Renmevik.Math;

namespace Renmevik.Component.MiriRia
{
    /// <summary>
    /// The drawing device draws through its native implementation; without one (the engine
    /// stand-in has none) a drawing cannot begin.
    /// </summary>
    public partial class DrawingDevice
    {
        private unsafe bool BeginDrawingInternal(Rect2 viewPort, Rect2 viewBox)
        {
            return m_pimpl != null;
        }
    }
}
