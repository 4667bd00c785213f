/*
 * Holds a raw pointer to a native core file renderer, starting null. Operator methods return the
 * pointer for implicit conversion and member selection and compare it by address. Dispose calls
 * Release only when disposing is true, then suppresses finalization.
 */
using Renmevik.Component.MiriRia;
using df_CorePlayer;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

public partial class CoreFileRendererHandle : IDisposable
{
    protected unsafe ICoreFileRenderer* Pointer;

	protected unsafe CoreFileRendererHandle()
    {
        this.Pointer = null;
    }

	[SpecialName]
	public unsafe ICoreFileRenderer* op_Implicit() 
	{
	    return this.Pointer;
	}
	
	[SpecialName]
	public unsafe ICoreFileRenderer* op_MemberSelection() 
	{
	    return this.Pointer;
	}

	[SpecialName]
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe bool op_Inequality(ICoreFileRenderer* pT)
	{
	    return (this.Pointer != pT);
	}

	[SpecialName]
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe bool op_Equality(ICoreFileRenderer* pT)
	{
	    return (this.Pointer == pT);
	}
	
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.Release();
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
}
