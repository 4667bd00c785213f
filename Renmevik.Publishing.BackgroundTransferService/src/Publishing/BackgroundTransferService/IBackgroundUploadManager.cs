/*
 * Upload manager contract that adds a session lifecycle on top of job management. Sessions are
 * opened, closed or aborted, each in a blocking form or an Async form. Results are reported
 * through SessionEventHandler events that carry the session Guid and an exception.
 */
using System;

namespace Renmevik.Publishing.BackgroundTransferService
{
    /// <summary>
    /// An upload manager should maintain a list of opened sessions to ensure there do not
    /// exist any pending jobs that is in a session not known by the manager as the upload
    /// order might not be respected.
    /// </summary>
    public interface IBackgroundUploadManager : IBackgroundTransferManager
    {
        /// <summary>
        /// Possible publication events.
        /// </summary>
        event SessionEventHandler SessionClosed;
        /// <summary>
        /// Each event passes the session Guid and an exception for the step it reports.
        /// </summary>
        event SessionEventHandler SessionOpened;
        event SessionEventHandler SessionAborted;

        /// <summary>
        /// The Async and blocking forms take the same arguments. The second overload of each adds a
        /// remote root folder.
        /// </summary>
        void OpenSessionAsync(Guid sessionIdentifier, Guid documentId, long collectionId, string securityToken);
        void OpenSessionAsync(Guid sessionIdentifier, Guid documentId, long collectionId, string securityToken, string remoteRootFolder);
        void OpenSession(Guid sessionIdentifier, Guid documentId, long collectionId, string securityToken);
        void OpenSession(Guid sessionIdentifier, Guid documentId, long collectionId, string securityToken, string remoteRootFolder);
        /// <summary>
        /// Takes a channel identifier where the other open methods take a collection identifier.
        /// </summary>
        void OpenSessionForContentPool(Guid sessionIdentifier, Guid documentId, long channelId, string securityToken);

        void AbortSessionAsync(Guid sessionIdentifier);
        void AbortSession(Guid sessionIdentifier);

        void CloseSessionAsync(Guid sessionIdentifier);
        void CloseSession(Guid sessionIdentifier);

        bool IsSessionOpened(Guid sessionIdentifier);
    }
}
