/*
 * Native types that the MiriRia classes and their handles name, besides the shared Windows types
 * (stubs/Native/Windows.cs). They are opaque here: only pointers to them are held, and the COM
 * objects among them are released through their IUnknown.
 */
using System.Runtime.InteropServices;

public struct WindowHandle
{
}

public struct ID2D1Bitmap
{
}

public struct HMONITOR__
{
}

[StructLayout(LayoutKind.Sequential, Size = 48)]
public struct Pimpl
{
}

[StructLayout(LayoutKind.Sequential, Size = 160)]
public struct DrawingDeviceImpl
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
public struct ImageConverterImpl
{
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
public struct ImageExtractorImpl
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct VideoConverterImpl
{
}
