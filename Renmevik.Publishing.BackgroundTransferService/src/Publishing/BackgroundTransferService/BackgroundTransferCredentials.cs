/*
 * Carries the session values taken from an upload acknowledgment: security token, validated root
 * folder, encryption key and, for the CBS variant, host address. The job's Credentials setter
 * accepts only this concrete type.
 */
using Renmevik.Library.Web;
using Renmevik.MediaServerUploadService.Core;
using System;
using System.Net;

namespace Renmevik.Publishing.BackgroundTransferService
{
    /// <summary>
    /// Enregistrer les informations de la classe passé en paramètre (valeur des propriétés)
    /// </summary>
    internal class BackgroundTransferCredentials : IBackgroundTransferCredentials
    {
        public BackgroundTransferCredentials(UploadContextAck uploadContextAck)
        {
            SecurityToken = uploadContextAck.SessionSecurityToken;
            ValidatedRootFolder = uploadContextAck.ValidatedRootFolder;
            SymetricEncryptionKey = uploadContextAck.SymetricEncryptionKey;
        }

        /// <summary>
        /// This overload differs only in also copying the media server address into HostAddress.
        /// The other one leaves HostAddress null.
        /// </summary>
        public BackgroundTransferCredentials(CBSUploadContextAck uploadContextAck)
        {
            SecurityToken = uploadContextAck.SessionSecurityToken;
            ValidatedRootFolder = uploadContextAck.ValidatedRootFolder;
            SymetricEncryptionKey = uploadContextAck.SymetricEncryptionKey;
            HostAddress = uploadContextAck.MediaServerAddress;
        }

        public Guid SecurityToken { get; private set; }

        public string ValidatedRootFolder { get; private set; }

        public byte[] SymetricEncryptionKey { get; private set; }

        public string HostAddress { get; private set; }

        /// <summary>
        /// Always null, so HTTP requests built from these credentials send no network credentials.
        /// </summary>
        public System.Net.NetworkCredential NetworkCredentials
        {
            get { return null; }
        }
    }
}
