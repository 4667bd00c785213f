using System;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// A media could not be opened or played; Url names it.
    /// </summary>
    public class MediaFailedException : Exception
    {
        public MediaFailedException(MediaFailedErrorType errorType)
            : base("Media failed: " + errorType)
        {
            ErrorType = errorType;
        }

        public MediaFailedErrorType ErrorType { get; private set; }

        public string Url { get; set; }
    }
}
