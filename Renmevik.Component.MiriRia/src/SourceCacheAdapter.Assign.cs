/*
 * The other half of SourceCacheAdapter: its pointer constructor, assignment and release, and SourceCacheHandle,
 * the handle that holds a source cache.
 */
using df_CorePlayer;

public partial class SourceCacheAdapter
{
    /// <summary>
    /// Holds p, with a reference of its own, instead of the pointer held before.
    /// </summary>
    public unsafe void op_Assign(ISourceCache* p)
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
        ISourceCache* p = this.Pointer;
        this.Pointer = null;
        if (p != null)
        {
            p->Release();
        }
    }
}

public class SourceCacheHandle : SourceCacheAdapter
{
}
