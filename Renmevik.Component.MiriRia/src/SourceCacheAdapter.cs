/*
 * Holds a raw pointer to a native source cache, which starts null and is returned by the
 * implicit-conversion and member-selection operator methods. Dispose calls Release only when
 * disposing is true.
 */
using Renmevik.Component.MiriRia;
using df_CorePlayer;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

public partial class SourceCacheAdapter : IDisposable
{
    protected unsafe ISourceCache* Pointer;

	protected unsafe SourceCacheAdapter()
    {
        this.Pointer = null;
    }

	[SpecialName]
	public unsafe ISourceCache* op_Implicit() 
	{
	    return this.Pointer;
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
	public unsafe ISourceCache* op_MemberSelection() 
	{
	    return this.Pointer;
	}

	[SpecialName]
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe bool op_Equality(ISourceCache* pT)
	{
	    // Compares addresses only, not the objects behind them.
	    return (this.Pointer == pT);
	}
}
