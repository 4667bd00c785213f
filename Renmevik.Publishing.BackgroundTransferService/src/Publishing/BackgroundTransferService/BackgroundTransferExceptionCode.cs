/*
 * Codes that name why a background transfer failed or was refused, from a user's cancel request to
 * network and web service problems.
 */
namespace Renmevik.Publishing.BackgroundTransferService
{
    public enum BackgroundTransferExceptionCode
    {
        UserCancelRequest,
        InvalidState,
        SourceFileError,
        TargetFileError,
        InvalidCredentialsFormat,
        CannotRemoveRunningJob,
        Undefined,
        EmptySourceFile,
        NetworkProblem,
        WebServiceProblem,
		DownloadSourceFileError
    };
}
