/*
 * Credentials a transfer job carries: an upload-service token, a symmetric key, a root folder and
 * network credentials.
 */
using System;
using System.Net;

namespace Renmevik.Publishing.BackgroundTransferService
{
    public interface IBackgroundTransferCredentials
	{
		Guid SecurityToken { get; }
		byte[] SymetricEncryptionKey { get; }
		string ValidatedRootFolder { get; }
		NetworkCredential NetworkCredentials { get; }
	}
}
