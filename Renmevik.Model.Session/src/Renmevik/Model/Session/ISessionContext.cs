using System;
using Renmevik.DCPSecurity.Base;

namespace Renmevik.Model.Session
{
    /// <summary>
    /// The services of one library session (local or cloud).
    /// </summary>
    public interface ISessionContext
    {
        ILibrarySession LibrarySession { get; }
        ISessionManager SessionManager { get; }
        IMediaManager MediaManager { get; }
        ILocationManager SessionLocationManager { get; }
        IEditionContextFactory SessionEditionContextFactory { get; }
        IAccountManager AccountManager { get; }
        ILibraryDataRetrieverFactory LibraryDataRetrieverFactory { get; }
    }

    public delegate void AccountCreationCompletedHandler(object sender, CreateAccountResult result);
    public delegate void ExternalAccountCreationCompletedHandler(object sender, CreateSecurityTokenResult result);
    public delegate void AccountCreationFailedHandler(object sender, CreateAccountOperationStatusEnum status, Exception exception);

    /// <summary>
    /// The user's account of a cloud session (none in a local session): account creation, the
    /// user's personal channel and the managers of the channels.
    /// </summary>
    public interface IAccountManager
    {
        IPersonalChannel PersonalChannel { get; }

        IChannelManager GetChannelManager(long channelId);

        void CreateAccount(string userName, string email, string password, CreateAccountOptionalInfo optionalInfo, ClientAppInfo clientAppInfo);
        void CreateAccount(ExternalLoginInfo externalLoginInfo);

        event AccountCreationCompletedHandler AccountCreationCompleted;
        event ExternalAccountCreationCompletedHandler ExternalAccountCreationCompleted;
        event AccountCreationFailedHandler AccountCreationFailed;
    }

    /// <summary>
    /// Where in the library the user is (pool and collection).
    /// </summary>
    public interface ILocationManager
    {
        LocationContext LocationContext { get; }
    }

    public interface IEditionContextFactory
    {
    }

    /// <summary>
    /// A place in the library: a pool and, when set, one of its collections (0: none).
    /// </summary>
    public class LocationContext
    {
        public LocationContext(long poolId)
        {
            PoolId = poolId;
        }

        public LocationContext(long poolId, long collectionId)
            : this(poolId)
        {
            CollectionId = collectionId;
        }

        public long PoolId { get; private set; }
        public long CollectionId { get; set; }
    }

    /// <summary>
    /// Identifies one query, so that its answer can be matched to it.
    /// </summary>
    public class QueryToken
    {
    }
}
