/*
 * The other half of TimelineObjectHandle: its pointer constructor, assignment and release, and NativeTimelineObjectHandle,
 * the handle that holds a timeline object.
 */
using df_MixerSourcePlugIn;

public partial class TimelineObjectHandle
{
    /// <summary>
    /// Holds p, with a reference of its own, instead of the pointer held before.
    /// </summary>
    public unsafe void op_Assign(ITimelineObject* p)
    {
        if (p != null)
        {
            p->AddRef();
        }
        this.Release();
        this.Pointer = p;
    }

    protected unsafe void Release()
    {
        ITimelineObject* p = this.Pointer;
        this.Pointer = null;
        if (p != null)
        {
            p->Release();
        }
    }
}

public class NativeTimelineObjectHandle : TimelineObjectHandle
{
}
