using System.Threading.Tasks;

namespace Renmevik.Component.TaggingSession
{
    public delegate void TaggingEventAddedHandler(ITaggingSessionClient sender, string serverEventId, EventDescription eventDescription);

    public delegate void TaggingEventUpdatedHandler(ITaggingSessionClient sender, string serverEventId, EventDescription eventDescription);

    public delegate void TaggingEventRemovedHandler(ITaggingSessionClient sender, string serverEventId);

    /// <summary>
    /// A client of a shared tagging session: it sends the local tagging events to the session,
    /// reports those of the session (the echo of its own ones included) and maps the session's
    /// event ids to the local segment ids.
    /// </summary>
    public interface ITaggingSessionClient
    {
        /// <summary>
        /// True while the client takes part in a session.
        /// </summary>
        bool IsSynchronized { get; }

        Task<string> AddTaggingEventAsync(EventDescription eventDescription);

        Task UpdateTaggingEventAsync(string serverEventId, EventDescription eventDescription);

        Task RemoveTaggingEventAsync(string serverEventId);

        bool HasSharedEventInMap(string serverEventId);

        bool HasLocalEventInMap(long localEventId);

        long LocalIdForSharedEventId(string serverEventId);

        /// <summary>
        /// The session's id of a local event, null when it has none.
        /// </summary>
        string SharedIdForLocalEventId(long localEventId);

        void AddSharedToLocalEventMap(string serverEventId, long localEventId);

        void RemoveSharedToLocalEventMap(string serverEventId);

        event TaggingEventAddedHandler TaggingEventAdded;

        event TaggingEventUpdatedHandler TaggingEventUpdated;

        event TaggingEventRemovedHandler TaggingEventRemoved;
    }
}
