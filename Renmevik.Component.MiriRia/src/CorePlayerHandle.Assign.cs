/*
 * The other half of CorePlayerHandle: its pointer constructor, assignment and release, and CorePlayerNative,
 * the handle that holds a player.
 */
using df_CorePlayer;

public partial class CorePlayerHandle
{
    /// <summary>
    /// Holds p, with a reference of its own, instead of the pointer held before.
    /// </summary>
    public unsafe void op_Assign(ICorePlayer* p)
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
        ICorePlayer* p = this.Pointer;
        this.Pointer = null;
        if (p != null)
        {
            p->Release();
        }
    }
}

public class CorePlayerNative : CorePlayerHandle
{
}
