using System;
using System.ComponentModel;

namespace Renmevik.MediaServerUploadService.Core
{
    /// <summary>
    /// Completion of a call of the media server upload services: the decoded acknowledgement, or
    /// the error (of transport, decoding or the server's code).
    /// </summary>
    public class UploadFileAsyncCompletedEventArgs<T> : AsyncCompletedEventArgs
    {
        public UploadFileAsyncCompletedEventArgs(T result, bool cancelled, object userState)
            : base(null, cancelled, userState)
        {
            Result = result;
        }

        public UploadFileAsyncCompletedEventArgs(Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
        }

        public T Result { get; private set; }
    }
}
