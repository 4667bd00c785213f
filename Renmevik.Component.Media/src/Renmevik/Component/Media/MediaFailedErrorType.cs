namespace Renmevik.Component.Media
{
    /// <summary>
    /// Why a media could not be opened or played.
    /// </summary>
    public enum MediaFailedErrorType
    {
        unknown,
        CannotOpenFile,
        CannotOpenUrl,
        InvalidFileType,
        invalidFileFormat,
        videoFileError,
        remoteVideoFileError,
        noBuffer,
        connectionLost,
        connectionTimeOut,
        siteNotReachable,
        serverNotReachable,
        HeapOverFlow,
        HeapSaturated,
        HeapCorrupted,
        HeapInUse,
        HeapUpdateLost,
        HeapNoMemory,
        LoadExecutableFailed,
        FilterElementLoadFollowingGraphInitFails
    }
}
