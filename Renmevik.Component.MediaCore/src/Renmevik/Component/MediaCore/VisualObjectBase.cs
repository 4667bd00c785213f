using Renmevik.Common;

namespace Renmevik.Component.MediaCore
{
    /// <summary>
    /// Base of the visual objects: an id, and a cached picture that Invalidate drops.
    /// </summary>
    public abstract class VisualObjectBase : DisposableObject, IVisualObject
    {
        protected VisualObjectBase(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }

        public abstract void Invalidate();
    }
}
