/*
 * The other half of CoreFileRendererHandle: its pointer constructor, assignment and release.
 */
using df_CorePlayer;

public partial class CoreFileRendererHandle
{
    protected unsafe CoreFileRendererHandle(ICoreFileRenderer* lp)
    {
        this.Pointer = lp;
    }

    /// <summary>
    /// Holds p, with a reference of its own, instead of the pointer held before.
    /// </summary>
    public unsafe void op_Assign(ICoreFileRenderer* p)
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
        ICoreFileRenderer* p = this.Pointer;
        this.Pointer = null;
        if (p != null)
        {
            p->Release();
        }
    }
}
