/*
 * Wraps a native IMediaManager pointer in a disposable handle. Its operator-style methods return
 * the raw pointer or compare it by address, and disposing calls Destructor.
 * OwnedMediaManagerHandle passes the pointer it receives to the base constructor.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using df_MixerSourcePlugIn;

public partial class MediaManagerHandle : System.IDisposable
{
	protected unsafe MediaManagerHandle()
	{
		// Starts with a null pointer, so an equality test against null holds until a pointer is
		// assigned.
		mediaManager = null;
	}

    [SpecialName]
    public unsafe IMediaManager * op_Implicit() 
	{
        return mediaManager;
	}
    
    [SpecialName]
    public unsafe IMediaManager * op_MemberSelection() 
	{
        return mediaManager;
	}

    [SpecialName]
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool op_Inequality(IMediaManager * pT) 
	{
        // Compares addresses only, not the objects they point to.
        return mediaManager != pT;
	}

    [SpecialName]
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool op_Equality(IMediaManager * pT) 
	{
        return mediaManager == pT;
	}

	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			this.Destructor();
		}
	}

	public void Dispose()
	{
		this.Dispose(true);
		GC.SuppressFinalize(this);
	}

	protected unsafe IMediaManager * mediaManager;
}

public class OwnedMediaManagerHandle : MediaManagerHandle
{
	public unsafe OwnedMediaManagerHandle(IMediaManager * lp) : base(lp)
	{
	}
}
