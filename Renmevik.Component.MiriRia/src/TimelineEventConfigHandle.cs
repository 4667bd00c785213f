/*
 * Holds a raw pointer to a native timeline event configuration, starting null. The
 * implicit-conversion and member-selection operator methods return it. Dispose calls Release only
 * when disposing is true.
 */
using Renmevik.Component.MiriRia;
using df_MixerSourcePlugIn;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

public partial class TimelineEventConfigHandle : IDisposable
{
    protected unsafe ITimelineEventConfig* Pointer;

	protected unsafe TimelineEventConfigHandle()
    {
        this.Pointer = null;
    }

	[SpecialName]
	public unsafe ITimelineEventConfig* op_Implicit() 
	{
	    return this.Pointer;
	}
	
	[SpecialName]
	public unsafe ITimelineEventConfig* op_MemberSelection() 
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
