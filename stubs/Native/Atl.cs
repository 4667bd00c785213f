// Opaque ATL and WTL types named by the decompiled native parts; declared, not run. Fields only where the code
// reads one.

namespace ATL
{
    public struct ATLSTRINGRESOURCEIMAGE { }
    public struct CAtlBaseModule { }
    public struct CAtlComModule { }
    public struct CAtlException { }
    public struct CAtlFile { }
    public struct CAtlModule { }
    public struct CAtlStringMgr { }
    public struct CAtlWinModule { }
    public struct CComBSTR { }
    public struct CComCriticalSection { }
    public struct CComModule { }
    public struct CComVariant { public ushort vt; }
    public struct CDynamicStdCallThunk2 { }
    public struct CHandle { }
    public struct CMessageMap { }
    public struct CNilStringData { }
    public unsafe struct CRegKey { public HKEY__* field_0; }
    public struct CRegParser { }
    public struct CStringData { }
    public struct CWindow { }
    public struct IAtlStringMgr { }
    public struct _ATL_REGMAP_ENTRY { }
    public struct _ATL_WIN_MODULE70 { }
    public struct _AtlCreateWndData { }
    public struct _U_MENUorID { }
    public struct _U_RECT { }
    public struct _U_STRINGorID { }
}
public struct AtlThunkData_t { }
public struct CComDATE { public double m_dt; }
public struct CComSpan { }
public struct CPropertySheetWindow { }
public struct CRect { }
public struct CTabViewTabItem { }
public struct CUpdateUIBase
{
    internal struct _AtlUpdateUIData { }
}
public struct CWindow { }
namespace WTL
{
    public struct CAeroWizardFrameWindow { }
    public struct CAeroWizardPageWindow { }
    namespace CCommandBarCtrlBase
    {
        public struct _MsgHookData { }
    }
    public struct CIdleHandler { }
    public struct CMessageFilter { }
    public struct CPropertyPageWindow { }
    public struct CPropertySheetWindow { }
    public struct CToolInfo { }
    public struct CWindowPlacement { }
}
