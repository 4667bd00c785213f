// Renmevik.Component.MiriRia's own native half (the MiriRia media component): the types and functions its Module1 and
// std.exception_ptr name that only it uses, most under their obfuscated names; declared, not run. The df_*
// engine's names are in stubs/DFEngine.
using System.Runtime.InteropServices;

namespace ATL
{
    namespace ATLImplementationDetails
    {
        struct CAtlStringMgrStaticInitializer { }
    }
    struct gp { }
    struct gq { }
    struct gr { }
    struct gs { }
    struct gt { }
    struct gu { }
    struct gv { }
    struct gw { }
    struct gx { }
    struct gy { }
    struct gz { }
    struct ha { }
    struct hb { }
    struct hc { }
    struct hd { }
    struct he { }
    struct jt { }
    struct ju { }
    struct jv { }
    struct jw { }
    struct jx { }
    struct jy { }
    struct jz { }
    struct ka { }
    struct kb { }
    struct kc { }
    struct ke { }
    struct kf { }
    struct kg { }
    struct kh { }
    struct ki { }
    struct kj { }
    struct km { }
    struct kn { }
    struct ko { }
    struct kp { }
    struct kq { }
    struct kr { }
    struct ks { }
    struct kt { }
    struct ku { }
    struct kv { }
    struct kw { }
    struct nk { }
    struct nl { }
    struct nm { }
    struct no { }
    struct np { }
    struct nq { }
    struct ns { }
    struct nt { }
    struct nu { }
    struct nv { }
    struct nw { }
    struct nx { }
    struct ny { }
    struct nz { }
    struct oa { }
    struct ob { }
    struct oc { }
    struct od { }
    struct oe { }
    struct of { }
    struct og { }
    struct oh { }
    struct oi { }
    struct oj { }
    struct ok { }
    struct ol { }
    struct om { }
    struct oo { }
    struct op { }
    struct oq { }
    struct os { }
    struct ot { }
    struct ou { }
    struct ow { }
    struct ox { }
    struct oy { }
    struct pa { }
    struct pb { }
    struct pn { }
    struct po { }
    struct pt { }
    struct pu { }
    struct pw { }
    struct py { }
    struct pz { }
    struct qb { }
    struct qc { }
    struct qd { }
    struct qf { }
    struct qg { }
    struct qk { }
    struct ql { }
    struct qm { }
    struct qo { }
    struct qp { }
    struct qq { }
    struct qr { }
    struct qs { }
    struct qt { }
    struct qu { }
    struct qv { }
    struct qw { }
    struct qx { }
    struct qy { }
    struct qz { }
    struct ra { }
    struct rg { }
    struct rh { }
    struct ri { }
    struct rk { }
    struct rl { }
    struct rm { }
    struct rn { }
    struct ro { }
    struct rp { }
    struct ru { }
    struct sc { }
    struct sd { }
    struct se { }
    struct sf { }
}
namespace std
{
    struct _Fake_proxy_ptr_impl { }
    struct _Iterator_base0 { }
    struct _Iterator_base12 { }
    struct eh { }
    struct ej { }
    struct ex { }
    struct fb
    {
        internal struct _Bxty { }
    }
    struct fd { }
    struct pq { }
    struct pr { }
    struct ps { }
    struct px { }
    struct qn { }
    struct rb { }
    struct rc { }
    struct rd { }
    struct re { }
    struct rf { }
    struct rj { }
    struct rq { }
    struct rr { }
    struct rs { }
    struct rv { }
    struct rw { }
    struct rx { }
    struct ry { }
    struct rz { }
    struct sa { }
    struct sb { }
    struct sg { }
    struct sh { }
    struct si { }
    struct sj { }
    struct sm { }
    struct sr { }
    struct st { }
}
namespace msclr
{
    struct kk { }
    struct kl { }
}
namespace WTL
{
    struct pc { }
}
namespace Renmevik.Component.MiriRia
{
    struct CCorePlayerModule { }
    struct MediaManagerCallbackAdapter { }
    namespace Impl
    {
        struct ConversionProfile { }
        struct IConversionProfile { }
    }
}

// Direct2D, DirectWrite, WIC, MSXML and DirectShow types.
namespace D2D1
{
    struct Matrix3x2F { }
}
struct D2D_MATRIX_3X2_F { }
struct DWRITE_CLUSTER_METRICS { }
enum DWRITE_FONT_STYLE { DWRITE_FONT_STYLE_NORMAL = 0, DWRITE_FONT_STYLE_ITALIC = 2 }
enum DWRITE_FONT_WEIGHT { DWRITE_FONT_WEIGHT_LIGHT = 300, DWRITE_FONT_WEIGHT_NORMAL = 400, DWRITE_FONT_WEIGHT_BOLD = 700 }
struct DWRITE_LINE_METRICS { }
struct ID2D1Brush { }
struct ID2D1DeviceContext { }
struct ID2D1StrokeStyle { }
struct IDWriteInlineObject { }
struct IDWriteTextFormat { }
struct IDWriteTextLayout { }
struct IMediaSample { }
struct IMediaSample2 { }
struct IWICBitmap { }
struct IWICBitmapDecoder { }
struct IWICBitmapFrameDecode { }
struct IWICFormatConverter { }
struct IXMLDOMDocument { }
struct IXMLDOMElement { }
struct IXMLDOMNode { }
struct IXMLDOMNodeList { }

// The engine's rendering objects, gcroot slots and placement-new tags.
struct IImageRenderingResource { }
struct ISystemObjectWrapper { }
struct SystemObjectWrapper { }
struct hp { }
struct ia { }
struct ib { }
struct ic { }
struct ie { }
struct ig { }
struct kx { }
struct ky { }
struct kz { }
struct la { }
struct lb { }
struct lc { }
struct ld { }
struct le { }
struct ov { }
struct ae { internal struct __clr_placement_new_t { } }
struct af { internal struct __clr_placement_new_t { } }
struct ah { internal struct __clr_placement_new_t { } }
struct ai { internal struct __clr_placement_new_t { } }
struct ak { internal struct __clr_placement_new_t { } }
struct ao { internal struct __clr_placement_new_t { } }
struct az { internal struct __clr_placement_new_t { } }
struct bd { internal struct __clr_placement_new_t { } }

internal unsafe partial class Module1
{
    [DllImport("Renmevik.Component.MiriRia.dll")] internal static extern void emw();
    [DllImport("Renmevik.Component.MiriRia.dll")] internal static extern Renmevik.Component.MiriRia.Impl.ConversionProfile* eng(Renmevik.Component.MiriRia.Impl.ConversionProfile* p0, char* p1, bool p2, IXMLDOMDocument* p3);
    [DllImport("Renmevik.Component.MiriRia.dll")] internal static extern void enk(Renmevik.Component.MiriRia.Impl.ConversionProfile* p0);
    [DllImport("Renmevik.Component.MiriRia.dll")] internal static extern void eqi(ATL.he* p0, ATL.IAtlStringMgr* p1);
    [DllImport("Renmevik.Component.MiriRia.dll")] internal static extern int eqr(ATL.hd* p0, HINSTANCE__* p1, uint p2);
    [DllImport("Renmevik.Component.MiriRia.dll")] internal static extern void* ery(ulong p0);
    [DllImport("Renmevik.Component.MiriRia.dll")] internal static extern ATL.ATLSTRINGRESOURCEIMAGE* esk(HINSTANCE__* p0, HRSRC__* p1, uint p2);
    [DllImport("Renmevik.Component.MiriRia.dll")] internal static extern HINSTANCE__* esl(uint p0, uint p1);
    [DllImport("Renmevik.Component.MiriRia.dll")] internal static extern ATL.IAtlStringMgr* etq();
    [DllImport("Renmevik.Component.MiriRia.dll")] internal static extern void ett(char* p0, ulong p1, char* p2, ulong p3);
    [DllImport("Renmevik.Component.MiriRia.dll")] internal static extern void etv(ATL.CStringData* p0);
    [DllImport("Renmevik.Component.MiriRia.dll")] internal static extern char* eud(ATL.he* p0, int p1);
    [DllImport("Renmevik.Component.MiriRia.dll")] internal static extern void eul(ATL.CComVariant* p0, char* p1);
    [DllImport("Renmevik.Component.MiriRia.dll")] internal static extern void euq(int p0);
    [DllImport("Renmevik.Component.MiriRia.dll")] internal static extern SystemObjectWrapper* fet(SystemObjectWrapper* p0, object p1);
    [DllImport("Renmevik.Component.MiriRia.dll")] internal static extern void ffl(Pimpl* p0);
    [DllImport("Renmevik.Component.MiriRia.dll")] internal static extern void flb(D2D1.Matrix3x2F* p0, D2D1.Matrix3x2F* p1, D2D1.Matrix3x2F* p2);
    [DllImport("Renmevik.Component.MiriRia.dll")] internal static extern void fsj(std.rc* p0);
    [DllImport("Renmevik.Component.MiriRia.dll")] internal static extern void fsk(std.re* p0);
    [DllImport("Renmevik.Component.MiriRia.dll")] internal static extern void fsp(std.px* p0);
    [DllImport("Renmevik.Component.MiriRia.dll")] internal static extern void ftf(std.qn* p0);
    [DllImport("Renmevik.Component.MiriRia.dll")] internal static extern void ftn(std.ps* p0);
    [DllImport("Renmevik.Component.MiriRia.dll")] internal static extern long fwb(std.rz* p0, uint* p1);
    [DllImport("Renmevik.Component.MiriRia.dll")] internal static extern void fwc(std.sh* p0, std.sr* p1);
    [DllImport("Renmevik.Component.MiriRia.dll")] internal static extern long fwd(std.sa* p0, int* p1);
    [DllImport("Renmevik.Component.MiriRia.dll")] internal static extern void fwe(std.sj* p0, std.st* p1);
    [DllImport("Renmevik.Component.MiriRia.dll")] internal static extern void hez(uint p0, int p1, sbyte* p2, int p3, char* p4);
    [DllImport("Renmevik.Component.MiriRia.dll")] internal static extern int hfa(uint p0);
}
