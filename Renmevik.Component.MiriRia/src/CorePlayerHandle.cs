/*
 * Holds a raw pointer to a native core player, starting null. Operator methods return it for
 * implicit conversion and member selection and compare it by address with another pointer. Dispose
 * calls Release only when disposing is true, then suppresses finalization.
 */
using Renmevik.Component.MiriRia;
using df_CorePlayer;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

public partial class CorePlayerHandle : IDisposable
{
    protected unsafe ICorePlayer* Pointer;

	protected unsafe CorePlayerHandle()
    {
        this.Pointer = null;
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
    
	[SpecialName]
	public unsafe ICorePlayer* op_Implicit() 
	{
	    return this.Pointer;
	}
	
	[SpecialName]
	public unsafe ICorePlayer* op_MemberSelection() 
	{
	    return this.Pointer;
	}

	[SpecialName]
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe bool op_Inequality(ICorePlayer* pT)
	{
	    return (this.Pointer != pT);
	}

	[SpecialName]
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe bool op_Equality(ICorePlayer* pT)
	{
	    return (this.Pointer == pT);
	}
}
