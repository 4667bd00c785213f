/*
 * Stand-in for the shared tagging session: the outside service that the taggers of one match share
 * their tagging events through, and the client the program hands to TaggerViewModel
 * (TaggerViewModelConfiguration.TaggingSession). Here the session is an object in the process: the
 * clients joined to it send it their events, it gives each event an id, keeps it, and reports every
 * change to all its clients (the sender too, as the service echoes them).
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Renmevik.Component.TaggingSession
{
    /// <summary>
    /// A shared session: its events by id and the clients that joined it.
    /// </summary>
    public class SharedTaggingSession
    {
        private readonly object m_lock = new object();
        private readonly Dictionary<string, EventDescription> m_events = new Dictionary<string, EventDescription>();
        private readonly List<TaggingSessionClient> m_clients = new List<TaggingSessionClient>();
        private int m_nextId;

        internal void Join(TaggingSessionClient client)
        {
            lock (m_lock)
            {
                m_clients.Add(client);
            }
        }

        internal void Leave(TaggingSessionClient client)
        {
            lock (m_lock)
            {
                m_clients.Remove(client);
            }
        }

        internal string Add(EventDescription eventDescription)
        {
            string id;
            lock (m_lock)
            {
                id = "event" + (++m_nextId);
                m_events.Add(id, eventDescription);
            }
            foreach (TaggingSessionClient client in Clients())
            {
                client.OnAdded(id, eventDescription);
            }
            return id;
        }

        internal void Update(string serverEventId, EventDescription eventDescription)
        {
            lock (m_lock)
            {
                if (!m_events.ContainsKey(serverEventId))
                {
                    throw new KeyNotFoundException("No event " + serverEventId + " in the session");
                }
                m_events[serverEventId] = eventDescription;
            }
            foreach (TaggingSessionClient client in Clients())
            {
                client.OnUpdated(serverEventId, eventDescription);
            }
        }

        internal void Remove(string serverEventId)
        {
            lock (m_lock)
            {
                if (!m_events.Remove(serverEventId))
                {
                    throw new KeyNotFoundException("No event " + serverEventId + " in the session");
                }
            }
            foreach (TaggingSessionClient client in Clients())
            {
                client.OnRemoved(serverEventId);
            }
        }

        private List<TaggingSessionClient> Clients()
        {
            lock (m_lock)
            {
                return new List<TaggingSessionClient>(m_clients);
            }
        }
    }

    /// <summary>
    /// A tagger's client of a shared session; synchronized while it takes part in one.
    /// </summary>
    public class TaggingSessionClient : ITaggingSessionClient, IDisposable
    {
        private readonly Dictionary<string, long> m_sharedToLocal = new Dictionary<string, long>();
        private SharedTaggingSession m_session;

        public TaggingSessionClient(SharedTaggingSession session)
        {
            m_session = session;
            if (m_session != null)
            {
                m_session.Join(this);
            }
        }

        public event TaggingEventAddedHandler TaggingEventAdded;
        public event TaggingEventUpdatedHandler TaggingEventUpdated;
        public event TaggingEventRemovedHandler TaggingEventRemoved;

        public bool IsSynchronized
        {
            get { return m_session != null; }
        }

        public Task<string> AddTaggingEventAsync(EventDescription eventDescription)
        {
            return Task.Run(() => Session.Add(eventDescription));
        }

        public Task UpdateTaggingEventAsync(string serverEventId, EventDescription eventDescription)
        {
            return Task.Run(() => Session.Update(serverEventId, eventDescription));
        }

        public Task RemoveTaggingEventAsync(string serverEventId)
        {
            return Task.Run(() => Session.Remove(serverEventId));
        }

        public bool HasSharedEventInMap(string serverEventId)
        {
            lock (m_sharedToLocal)
            {
                return m_sharedToLocal.ContainsKey(serverEventId);
            }
        }

        public bool HasLocalEventInMap(long localEventId)
        {
            return SharedIdForLocalEventId(localEventId) != null;
        }

        public long LocalIdForSharedEventId(string serverEventId)
        {
            lock (m_sharedToLocal)
            {
                return m_sharedToLocal[serverEventId];
            }
        }

        public string SharedIdForLocalEventId(long localEventId)
        {
            lock (m_sharedToLocal)
            {
                foreach (KeyValuePair<string, long> entry in m_sharedToLocal)
                {
                    if (entry.Value == localEventId)
                    {
                        return entry.Key;
                    }
                }
                return null;
            }
        }

        public void AddSharedToLocalEventMap(string serverEventId, long localEventId)
        {
            lock (m_sharedToLocal)
            {
                m_sharedToLocal[serverEventId] = localEventId;
            }
        }

        public void RemoveSharedToLocalEventMap(string serverEventId)
        {
            lock (m_sharedToLocal)
            {
                m_sharedToLocal.Remove(serverEventId);
            }
        }

        /// <summary>
        /// Leaves the session: the client is no longer synchronized.
        /// </summary>
        public void Dispose()
        {
            if (m_session != null)
            {
                m_session.Leave(this);
                m_session = null;
            }
        }

        private SharedTaggingSession Session
        {
            get
            {
                SharedTaggingSession session = m_session;
                if (session == null)
                {
                    throw new InvalidOperationException("The client takes part in no tagging session");
                }
                return session;
            }
        }

        internal void OnAdded(string serverEventId, EventDescription eventDescription)
        {
            TaggingEventAdded?.Invoke(this, serverEventId, eventDescription);
        }

        internal void OnUpdated(string serverEventId, EventDescription eventDescription)
        {
            TaggingEventUpdated?.Invoke(this, serverEventId, eventDescription);
        }

        internal void OnRemoved(string serverEventId)
        {
            TaggingEventRemoved?.Invoke(this, serverEventId);
        }
    }
}
