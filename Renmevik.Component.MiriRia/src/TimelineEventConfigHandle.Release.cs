/*
 * The other half of TimelineEventConfigHandle: its release, and TimelineEventConfigNative, the handle that holds the timeline event settings.
 */
using df_MixerSourcePlugIn;

public partial class TimelineEventConfigHandle
{
    protected unsafe void Release()
    {
        ITimelineEventConfig* p = this.Pointer;
        this.Pointer = null;
        if (p != null)
        {
            p->Release();
        }
    }
}

public class TimelineEventConfigNative : TimelineEventConfigHandle
{
}
