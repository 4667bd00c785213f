/*
 * Holds a raw pointer to a native mixer timeline object, starting null, which the
 * implicit-conversion operator method returns. Dispose calls Release only when disposing is true,
 * then suppresses finalization.
 */
using Renmevik.Component.MiriRia;
using df_MixerSourcePlugIn;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

public partial class TimelineObjectHandle : IDisposable
{
    protected unsafe ITimelineObject* Pointer;

	protected unsafe TimelineObjectHandle()
    {
        this.Pointer = null;
    }

	[SpecialName]
	public unsafe ITimelineObject* op_Implicit() 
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
