// Opaque Windows SDK types (handles, structs, COM interfaces of user32, gdi32, comctl32, shell, ole, XmlLite,
// Direct2D and DirectWrite) named by the decompiled native parts; declared, not run. Fields only where the code
// reads one.

struct D2D1_FACTORY_TYPE { }
struct D2D_POINT_2F { }
struct GETIMAGEINFO { }
namespace Gdiplus
{
    struct Color { }
    struct GpGraphics { }
    struct Graphics { }
}
struct HBITMAP__ { }
struct HBRUSH__ { }
struct HDC__ { }
struct HDWP__ { }
struct HFONT__ { }
struct HICON__ { }
struct HINSTANCE__ { }
struct HKEY__ { }
struct HMENU__ { }
struct HPEN__ { }
struct HRGN__ { }
struct HRSRC__ { }
struct HWND__ { }
struct IBindCtx { }
struct IClassFactory { }
struct ID2D1Factory { }
struct ID2D1GeometrySink { }
struct ID2D1HwndRenderTarget { }
struct ID2D1PathGeometry { }
struct ID2D1SolidColorBrush { }
struct IDWriteFactory { }
struct IEnumShellItems { }
struct IErrorInfo { }
struct IImageList { }
struct IMalloc { }
struct ISequentialStream { }
struct IServiceProvider { }
struct IShellItem { }
struct IShellItemImageFactory { }
struct IStream { }
struct ITaskbarList3 { }
struct IUnknown { }
struct IXmlReader { }
struct QITAB { }
struct TBBUTTONINFOW { }
struct _BY_HANDLE_FILE_INFORMATION { }
struct _EXCEPTION_POINTERS { }
struct _FILETIME { }
struct _GUID { }
struct _IMAGEINFO { }
struct _IMAGELIST { }
struct _OVERLAPPED { }
struct _PROCESS_INFORMATION { }
struct _PROPSHEETPAGEW { }
struct _PSP { }
struct _RTL_CRITICAL_SECTION { }
struct _SECURITY_ATTRIBUTES { }
struct _STARTUPINFOW { }
struct _SYSTEMTIME { }
struct _TBBUTTON { }
struct _ULARGE_INTEGER { }
struct _WIN32_FIND_DATAW { }
struct tagBITMAP { }
struct tagLOGFONTW { }
struct tagLVCOLUMNW { }
struct tagLVHITTESTINFO { }
struct tagLVITEMW { }
struct tagMENUITEMINFOW { }
struct tagMSG { }
struct tagNMCTCCUSTOMDRAW { }
struct tagNMCUSTOMDRAWINFO { }
struct tagNMHDR { }
struct tagNMOBJECTNOTIFY { }
struct tagPOINT { }
struct tagRECT { }
struct tagSCROLLINFO { }
struct tagSIZE { }
struct tagTPMPARAMS { }
struct tagVARIANT { public ushort vt; }
struct tagWINDOWPLACEMENT { }
