// Opaque ATL and WTL types named by the decompiled native parts; declared, not run. Fields only where the code
// reads one.

namespace ATL
{
    struct ATLSTRINGRESOURCEIMAGE { }
    struct CAtlBaseModule { }
    struct CAtlComModule { }
    struct CAtlException { }
    struct CAtlFile { }
    struct CAtlModule { }
    struct CAtlStringMgr { }
    struct CAtlWinModule { }
    struct CComBSTR { }
    struct CComCriticalSection { }
    struct CComModule { }
    struct CComVariant { public ushort vt; }
    struct CDynamicStdCallThunk2 { }
    struct CHandle { }
    struct CMessageMap { }
    struct CNilStringData { }
    unsafe struct CRegKey { public HKEY__* field_0; }
    struct CRegParser { }
    struct CStringData { }
    struct CWindow { }
    struct IAtlStringMgr { }
    struct _ATL_REGMAP_ENTRY { }
    struct _ATL_WIN_MODULE70 { }
    struct _AtlCreateWndData { }
    struct _U_MENUorID { }
    struct _U_RECT { }
    struct _U_STRINGorID { }
}
struct AtlThunkData_t { }
struct CComDATE { public double m_dt; }
struct CComSpan { }
struct CPropertySheetWindow { }
struct CRect { }
struct CTabViewTabItem { }
struct CUpdateUIBase
{
    internal struct _AtlUpdateUIData { }
}
struct CWindow { }
namespace WTL
{
    struct CAeroWizardFrameWindow { }
    struct CAeroWizardPageWindow { }
    namespace CCommandBarCtrlBase
    {
        struct _MsgHookData { }
    }
    struct CIdleHandler { }
    struct CMessageFilter { }
    struct CPropertyPageWindow { }
    struct CPropertySheetWindow { }
    struct CToolInfo { }
    struct CWindowPlacement { }
}
