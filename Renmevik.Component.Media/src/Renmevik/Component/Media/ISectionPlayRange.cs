using Renmevik.Model.Presenter;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// Play and stepping ranges given in a section's own time.
    /// </summary>
    public interface ISectionPlayRange
    {
        void SetPlayRange(IPresenterItemSection section, long start, long end);

        void GetPlayRange(IPresenterItemSection section, out long start, out long end);

        void SetSteppingRange(IPresenterItemSection section, long start, long end);
    }
}
