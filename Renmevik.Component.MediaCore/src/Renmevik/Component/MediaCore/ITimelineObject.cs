using System;

namespace Renmevik.Component.MediaCore
{
    /// <summary>
    /// An object of a player's timeline, made for a node of a drawing document.
    /// </summary>
    public interface ITimelineObject : IDisposable
    {
        string Id { get; }
    }
}
