/*
 * Holds a raw pointer to a Direct2D bitmap, starting null. Operator methods return it for implicit
 * conversion and member selection and compare it by address for equality and inequality. Dispose
 * calls Release only when disposing is true.
 */
using Renmevik.Component.MiriRia;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

public partial class BitmapHandle : IDisposable
{
    protected unsafe ID2D1Bitmap* Pointer;

	protected unsafe BitmapHandle()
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
	public unsafe ID2D1Bitmap* op_Implicit() 
	{
	    return this.Pointer;
	}

	[SpecialName]
	public unsafe ID2D1Bitmap* op_MemberSelection() 
	{
	    return this.Pointer;
	}

	[SpecialName]
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe bool op_Inequality(ID2D1Bitmap* pT)
	{
	    return (this.Pointer != pT);
	}

	[SpecialName]
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe bool op_Equality(ID2D1Bitmap* pT)
	{
	    return (this.Pointer == pT);
	}
}
