// Opaque Windows SDK types (handles, structs, COM interfaces of user32, gdi32, comctl32, shell, ole, XmlLite,
// Direct2D and DirectWrite) named by the decompiled native parts; declared, not run. Public in the shared files,
// as 002's handle classes hand such pointers out. Fields only where the code reads one.

public struct D2D1_FACTORY_TYPE { }
public struct D2D_POINT_2F { }
public struct GETIMAGEINFO { }
namespace Gdiplus
{
    public struct Color { }
    public struct GpGraphics { }
    public struct Graphics { }
}
public struct HBITMAP__ { }
public struct HBRUSH__ { }
public struct HDC__ { }
public struct HDWP__ { }
public struct HFONT__ { }
public struct HICON__ { }
public struct HINSTANCE__ { }
public struct HKEY__ { }
public struct HMENU__ { }
public struct HPEN__ { }
public struct HRGN__ { }
public struct HRSRC__ { }
public struct HWND__ { }
public struct IBindCtx { }
public struct IClassFactory { }
public struct ID2D1Factory { }
public struct ID2D1GeometrySink { }
public struct ID2D1HwndRenderTarget { }
public struct ID2D1PathGeometry { }
public struct ID2D1SolidColorBrush { }
public struct IDWriteFactory { }
public struct IEnumShellItems { }
public struct IErrorInfo { }
public struct IImageList { }
public struct IMalloc { }
public struct ISequentialStream { }
public struct IServiceProvider { }
public struct IShellItem { }
public struct IShellItemImageFactory { }
public struct IStream { }
public struct ITaskbarList3 { }
public struct IUnknown { }
public struct IXmlReader { }
public struct QITAB { }
public struct TBBUTTONINFOW { }
public struct _BY_HANDLE_FILE_INFORMATION { }
public struct _EXCEPTION_POINTERS { }
public struct _FILETIME { }
public struct _GUID { }
public struct _IMAGEINFO { }
public struct _IMAGELIST { }
public struct _OVERLAPPED { }
public struct _PROCESS_INFORMATION { }
public struct _PROPSHEETPAGEW { }
public struct _PSP { }
public struct _RTL_CRITICAL_SECTION { }
public struct _SECURITY_ATTRIBUTES { }
public struct _STARTUPINFOW { }
public struct _SYSTEMTIME { }
public struct _TBBUTTON { }
public struct _ULARGE_INTEGER { }
public struct _WIN32_FIND_DATAW { }
public struct tagBITMAP { }
public struct tagLOGFONTW { }
public struct tagLVCOLUMNW { }
public struct tagLVHITTESTINFO { }
public struct tagLVITEMW { }
public struct tagMENUITEMINFOW { }
public struct tagMSG { }
public struct tagNMCTCCUSTOMDRAW { }
public struct tagNMCUSTOMDRAWINFO { }
public struct tagNMHDR { }
public struct tagNMOBJECTNOTIFY { }
public struct tagPOINT { }
public struct tagRECT { }
public struct tagSCROLLINFO { }
public struct tagSIZE { }
public struct tagTPMPARAMS { }
public struct tagVARIANT { public ushort vt; }
public struct tagWINDOWPLACEMENT { }
