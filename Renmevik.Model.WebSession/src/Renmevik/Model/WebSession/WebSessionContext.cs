using Renmevik.Model.Session;

namespace Renmevik.Model.WebSession
{
    /// <summary>
    /// The cloud library's session as the synchronisation and the publishing see it: its sign-in.
    /// The cloud library holds no local library session, media folders, location, edition
    /// contexts, account manager or retrievers of its own here.
    /// </summary>
    public class WebSessionContext : ISessionContext
    {
        public WebSessionContext(ISessionManager sessionManager)
        {
            SessionManager = sessionManager;
        }

        public ISessionManager SessionManager { get; private set; }
        public ILibrarySession LibrarySession { get { return null; } }
        public IMediaManager MediaManager { get { return null; } }
        public ILocationManager SessionLocationManager { get { return null; } }
        public IEditionContextFactory SessionEditionContextFactory { get { return null; } }
        public IAccountManager AccountManager { get { return null; } }
        public ILibraryDataRetrieverFactory LibraryDataRetrieverFactory { get { return null; } }
    }
}
