using System;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// Why a recording ended otherwise than asked.
    /// </summary>
    public class MediaRecorderException : Exception
    {
        public MediaRecorderException(MediaRecorderErrorType errorType)
            : base("Recording failed: " + errorType)
        {
            ErrorType = errorType;
        }

        public MediaRecorderErrorType ErrorType { get; private set; }
    }
}
