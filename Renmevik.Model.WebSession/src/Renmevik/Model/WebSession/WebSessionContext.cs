using Renmevik.Model.Session;

namespace Renmevik.Model.WebSession
{
    /// <summary>
    /// The cloud library's session as the synchronisation and the publishing see it: its sign-in,
    /// the user's account and the retrievers of his channels, collections, shared addresses and
    /// keyword templates. The cloud library holds no local library session, media folders,
    /// location or edition contexts here.
    /// </summary>
    public class WebSessionContext : ISessionContext
    {
        public WebSessionContext(ISessionManager sessionManager)
        {
            SessionManager = sessionManager;
            AccountManager = new AccountManager(sessionManager);
            LibraryDataRetrieverFactory = new LibraryDataRetrieverFactory();
        }

        public ISessionManager SessionManager { get; private set; }
        public ILibrarySession LibrarySession { get { return null; } }
        public IMediaManager MediaManager { get { return null; } }
        public ILocationManager SessionLocationManager { get { return null; } }
        public IEditionContextFactory SessionEditionContextFactory { get { return null; } }
        public IAccountManager AccountManager { get; private set; }
        public ILibraryDataRetrieverFactory LibraryDataRetrieverFactory { get; private set; }
    }
}
