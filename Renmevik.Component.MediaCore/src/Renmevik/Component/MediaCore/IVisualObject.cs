using System;

namespace Renmevik.Component.MediaCore
{
    /// <summary>
    /// Something a drawing device draws.
    /// </summary>
    public interface IVisualObject : IDisposable
    {
        string Id { get; }

        void Invalidate();
    }
}
