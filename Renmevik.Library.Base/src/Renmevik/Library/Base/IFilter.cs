using System;

namespace Renmevik.Library.Base
{
    /// <summary>
    /// A filter of library content.
    /// </summary>
    public interface IFilter
    {
        /// <summary>
        /// Which data of a document a filter looks at.
        /// </summary>
        [Flags]
        public enum FilterSourceFlags
        {
            None = 0,
            Attributes = 1,
            Tagging = 2
        }
    }
}
