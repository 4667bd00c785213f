using Renmevik.Common;

namespace Renmevik.Component.MediaCore
{
    /// <summary>
    /// Base of the timeline objects: the id of the node they were made for.
    /// </summary>
    public abstract class TimelineObjectBase : DisposableObject, ITimelineObject
    {
        protected TimelineObjectBase(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }
    }
}
