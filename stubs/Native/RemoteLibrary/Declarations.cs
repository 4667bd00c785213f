// RemoteLibrary's own native half: the types and functions its Module1 names that only it uses, most under
// their obfuscated names; declared, not run.
using System.Runtime.InteropServices;

namespace ATL
{
    struct bj { }
    struct ce { }
    struct hc { }
    struct hd { }
    struct im { }
}
struct CModuleVersion { }
namespace MVVM
{
    struct bm { }
}
class NetworkInformationHandlerManaged { }
namespace OnAir
{
    class ConfigurationContextManaged { }
    class Importer { }
    class ProgressNotifier { }
}
namespace Standard
{
    struct nf { }
    struct no { }
}
namespace b
{
    struct LanguageSupport { }
    struct Progress { public static b.Progress NotStarted; }
    struct ThisModule { }
}
struct bu { }
namespace c
{
    struct __clr_placement_new_t { }
}
struct cl { }
struct cm { }
namespace d
{
    struct __clr_placement_new_t { }
}
struct gj { }
struct gl { }
struct jf { }
struct nb { }
struct ob { }
struct ot { }
namespace std
{
    struct am { }
    struct aw { }
    struct ax { }
    struct ba { }
    struct bg { }
    struct bn { }
    struct bo { }
    struct bp { }
    struct bq { }
    struct br { }
    struct ca { }
    struct cb { }
    struct cc { }
    struct cd { }
    struct cf { }
    struct cg { }
    namespace ci
    {
        struct _Bxty { }
    }
    namespace cj
    {
        struct _Bxty { }
    }
    struct cn { }
    struct co { }
    struct cp { }
    struct cq { }
    struct cs { }
    struct ct { }
    struct cv { }
    struct dj { }
    struct dk { }
    struct dl { }
    struct dm { }
    struct dn { }
    struct dp { }
    struct fo { }
    struct fr { }
    struct fs { }
    struct ft { }
    struct fv { }
    struct fw { }
    struct gk { }
    struct gm { }
    struct gn { }
    struct go { }
    struct gp { }
    struct gq { }
    struct gs { }
    struct gt { }
    struct hl { }
    struct ie { }
    struct ik { }
    struct iu { }
    struct iw { }
    struct jb { }
    struct jc { }
    struct jd { }
    struct jj { }
    struct jk { }
    struct jt { }
    struct ko { }
    struct kr { }
    struct ks { }
    struct kv { }
    struct kx { }
    struct ky { }
    struct kz { }
    struct ld { }
    struct le { }
    struct lg { }
    struct li { }
    struct lj { }
    struct ll { }
    struct lm { }
    struct ln { }
    struct lu { }
    struct lv { }
    struct lw { }
    struct lx { }
    struct lz { }
    struct ma { }
    struct mi { }
    struct mp { }
    struct mq { }
    struct mv { }
    struct mw { }
    struct nh { }
    struct np { }
    struct oj { }
    struct ok { }
    struct op { }
}

internal unsafe partial class Module1
{
    [DllImport("RemoteLibrary.dll")] internal static extern void _app_exit_callback();
    [DllImport("RemoteLibrary.dll")] internal static extern void _atexit_m(delegate*<void> p0);
    [DllImport("RemoteLibrary.dll")] internal static extern void _exit_callback();
    [DllImport("RemoteLibrary.dll")] internal static extern void aso();
    [DllImport("RemoteLibrary.dll")] internal static extern void avo(std.bp* p0);
    [DllImport("RemoteLibrary.dll")] internal static extern void avx(std.am* p0);
    [DllImport("RemoteLibrary.dll")] internal static extern void awa(std.am* p0, std.am* p1);
    [DllImport("RemoteLibrary.dll")] internal static extern void awh(ATL.ce* p0, ATL.IAtlStringMgr* p1);
    [DllImport("RemoteLibrary.dll")] internal static extern void awx(std.cn* p0, std.co* p1);
    [DllImport("RemoteLibrary.dll")] internal static extern void axa(std.cq* p0, std.cs* p1);
    [DllImport("RemoteLibrary.dll")] internal static extern void* ayh(ulong p0);
    [DllImport("RemoteLibrary.dll")] internal static extern void ayq(std.dk* p0);
    [DllImport("RemoteLibrary.dll")] internal static extern void ayr(std.dm* p0);
    [DllImport("RemoteLibrary.dll")] internal static extern ATL.ATLSTRINGRESOURCEIMAGE* azf(HINSTANCE__* p0, HRSRC__* p1, uint p2);
    [DllImport("RemoteLibrary.dll")] internal static extern void azi(int p0);
    [DllImport("RemoteLibrary.dll")] internal static extern void azj(long p0);
    [DllImport("RemoteLibrary.dll")] internal static extern ATL.IAtlStringMgr* azr();
    [DllImport("RemoteLibrary.dll")] internal static extern void bam(std.fr* p0);
    [DllImport("RemoteLibrary.dll")] internal static extern void bao(std.fw* p0);
    [DllImport("RemoteLibrary.dll")] internal static extern void bcl(std.gk* p0);
    [DllImport("RemoteLibrary.dll")] internal static extern void bcz(std.gn* p0);
    [DllImport("RemoteLibrary.dll")] internal static extern void bda(std.go* p0);
    [DllImport("RemoteLibrary.dll")] internal static extern OnAir.Model.Media.Keyword* bjc(OnAir.Model.Media.Keyword* p0, OnAir.Model.Media.Keyword* p1, OnAir.Model.Media.Keyword* p2, std.gp* p3);
    [DllImport("RemoteLibrary.dll")] internal static extern void bkt(std.iu* p0);
    [DllImport("RemoteLibrary.dll")] internal static extern void bku(std.iw* p0);
    [DllImport("RemoteLibrary.dll")] internal static extern void bkv(std.ik* p0);
    [DllImport("RemoteLibrary.dll")] internal static extern void blb(std.jc* p0, std.jd* p1);
    [DllImport("RemoteLibrary.dll")] internal static extern void blj(std.jj* p0);
    [DllImport("RemoteLibrary.dll")] internal static extern int bog(OnAir.Model.MediaGroup* p0);
    [DllImport("RemoteLibrary.dll")] internal static extern int boj(OnAir.Model.MediaGroup* p0);
    [DllImport("RemoteLibrary.dll")] internal static extern void bql(std.ld* p0);
    [DllImport("RemoteLibrary.dll")] internal static extern void bqp(std.kz* p0);
    [DllImport("RemoteLibrary.dll")] internal static extern void bqq(std.kv* p0);
    [DllImport("RemoteLibrary.dll")] internal static extern void bqr(std.kr* p0);
    [DllImport("RemoteLibrary.dll")] internal static extern void brt(std.lx* p0, std.lz* p1);
    [DllImport("RemoteLibrary.dll")] internal static extern void brv(std.lv* p0, std.ma* p1);
    [DllImport("RemoteLibrary.dll")] internal static extern void bug(std.mp* p0);
    [DllImport("RemoteLibrary.dll")] internal static extern void bvk(std.mv* p0);
    [DllImport("RemoteLibrary.dll")] internal static extern void bxr(std.np* p0);
    [DllImport("RemoteLibrary.dll")] internal static extern void bxz();
    [DllImport("RemoteLibrary.dll")] internal static extern void bze(std.oj* p0);
    [DllImport("RemoteLibrary.dll")] internal static extern byte* cah(byte* p0, byte* p1, byte* p2, std.ok* p3);
    [DllImport("RemoteLibrary.dll")] internal static extern void cam(object p0);
    [DllImport("RemoteLibrary.dll")] internal static extern object can();
    [DllImport("RemoteLibrary.dll")] internal static extern void cao();
    [DllImport("RemoteLibrary.dll")] internal static extern bool cbg();
    [DllImport("RemoteLibrary.dll")] internal static extern bool cbh();
    [DllImport("RemoteLibrary.dll")] internal static extern void cbk();
    [DllImport("RemoteLibrary.dll")] internal static extern void cby(b.LanguageSupport* p0);
    [DllImport("RemoteLibrary.dll")] internal static extern void ccb();
    [DllImport("RemoteLibrary.dll")] internal static extern void ccm();
}
