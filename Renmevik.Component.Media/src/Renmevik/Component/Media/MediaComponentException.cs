using System;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// A media component was used against its rules.
    /// </summary>
    public class MediaComponentException : Exception
    {
        public MediaComponentException(string message)
            : base(message)
        {
        }
    }
}
