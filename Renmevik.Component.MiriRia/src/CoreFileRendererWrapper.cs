/*
 * Public subclass that passes a native core file renderer pointer to its base handle.
 */
using Renmevik.Component.MiriRia;
using df_CorePlayer;
using System.Runtime.CompilerServices;

public class CoreFileRendererWrapper : CoreFileRendererHandle
{
    public unsafe CoreFileRendererWrapper(ICoreFileRenderer* lp) : base(lp)
    {
    }
}
