/*
 * The other half of MediaManagerHandle (icom.cc.cs): the constructor that takes a pointer, which
 * the handle then owns, assignment, and Destructor, which releases the pointer.
 */
using df_MixerSourcePlugIn;

public partial class MediaManagerHandle
{
    protected unsafe MediaManagerHandle(IMediaManager* lp)
    {
        mediaManager = lp;
    }

    /// <summary>
    /// Holds p, with a reference of its own, instead of the pointer held before.
    /// </summary>
    public unsafe void op_Assign(IMediaManager* p)
    {
        if (p != null)
        {
            p->AddRef();
        }
        this.Destructor();
        mediaManager = p;
    }

    protected unsafe void Destructor()
    {
        IMediaManager* p = mediaManager;
        mediaManager = null;
        if (p != null)
        {
            p->Release();
        }
    }
}
