/*
 * Holds a raw IUnknown pointer, starting null, which the implicit-conversion operator method
 * returns; Dispose calls Release only when disposing is true.
 */
using Renmevik.Component.MiriRia;
using df_MixerSourcePlugIn;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

public partial class UnknownHandle : IDisposable
{
    protected unsafe IUnknown* Pointer;

	protected unsafe UnknownHandle()
    {
        this.Pointer = null;
    }

	[SpecialName]
	public unsafe IUnknown* op_Implicit() 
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
}
