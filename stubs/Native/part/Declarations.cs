// part's own native half (the OnAir executable): the types and functions its Module1 names that only it uses,
// most under their obfuscated names; declared, not run.
using System.Runtime.InteropServices;

namespace ATL
{
    namespace ATLImplementationDetails
    {
        struct CAtlStringMgrStaticInitializer { }
    }
    unsafe struct AddInInstallerHolder { public OnAir.PlugIn.IAddInInstaller* field_0; }
    struct AgqHolder { }
    struct AsyncResultHolder { }
    struct AtlEntry { }
    struct AtlWindow { }
    struct AtlWindowDataHolder { }
    struct AtlWindowRef { }
    struct CacheBase { }
    struct CacheHolder { }
    struct CacheHolderA { }
    struct CacheHolderB { }
    struct CallbackHolder { }
    unsafe struct CharPointerHolder { public char* field_0; }
    struct ClassFactoryHolder { public long field_0; }
    unsafe struct ClassFactoryOwner { public ATL.ClassFactoryTarget* field_0; }
    struct ClassFactoryTarget { }
    struct ComHolder { }
    struct DirectHolder { }
    struct HandleB { }
    struct HeapBuffer { }
    struct HolderSlot { }
    struct ImageInfoBase { }
    struct ImageInfoHolder { }
    struct ImageListHolder { }
    struct ItemSlot { }
    unsafe struct LabelExtractorHolder { public OnAir.PlugIn.ILabelExtractor* field_0; }
    struct LabelExtractorTarget { }
    struct MessageHookBase
    {
        internal struct HookIntHolder { }
        internal struct HookPointerHolder { }
    }
    unsafe struct ProcessPointerHolder { public byte* field_0; }
    struct ResetHolder { public long field_0; }
    struct ResourceHolder { }
    struct ShellItemSlot { }
    struct SlotHolder { }
    struct SmartPointerBase { public long field_0; }
    struct SmartPointerTarget { }
    struct StringBase { public long field_0; }
    struct StringBufferHandle { }
    struct UnknownHolder { }
    struct UploaderHolder { }
    struct UploaderTarget { }
    struct WindowHolder { }
    struct WindowHolderBase { }
    struct WrapperArray
    {
        internal struct Wrapper { }
    }
    struct aes { }
    struct aii { }
    struct alb { }
    struct anc { }
    struct ane { }
    struct ang { }
    struct anh { }
    struct ani { }
    struct anj { }
    struct ank { }
    struct anq { }
    struct ant { }
    struct anu { }
    struct anv { }
    struct anw { }
    struct aoa { }
    struct aod { }
    struct aog { }
    struct aoj { }
    struct aok { }
    struct aol { }
    struct aom { }
    struct aon { }
    struct aos { }
    struct aot { }
    struct aov { }
    struct apa { }
    struct ayh { }
    struct ben { }
    struct bkc { }
    struct gv { }
    struct gz { }
    struct ha { }
    struct hd { }
    struct he { }
    struct hg { }
    struct hh { }
    struct hj { }
    struct hk { }
    struct mz { }
    struct nb { }
    struct nc { }
    struct nj { }
    struct nk { }
    struct nl { }
    struct no { }
    struct np { }
    struct nq { }
    struct nr { }
    struct ns { }
    struct nt { }
    struct ol { }
    struct om { }
    struct sa { }
    struct sh { }
    struct si { }
    struct tu { }
}
struct AcdWindow { }
struct AfdObject { }
struct AfeObject { }
struct AffBuffer { }
struct AfgView { }
struct AfhView { }
struct AfkBuffer { }
struct AflView { }
struct AfqView { }
struct AftBuffer { }
struct AfvView { }
struct AfzBuffer { }
struct AgaBuffer { }
struct AgnHandle { }
struct AgpHandle { }
struct AgqHolder { }
struct AgrHandle { }
struct AgsHolder { }
struct AgtHandle { }
struct AllocatorRef { }
struct AsyncResultHolder { }
struct CAeroHyperLink { }
struct CBarGraphCtrl { }
namespace CComTypeInfoHolder
{
    struct stringdispid { }
}
struct CDeferWindowPos { }
namespace CLogView
{
    struct LogInfo { }
}
struct CQuotaCtrl { }
struct CallableB { }
struct CommandBarBase
{
    internal struct _MenuItemData { }
}
struct ConfigurationWizard { }
struct ContainerHolder { }
struct ContainerRefView { }
struct ContainerSlot { }
struct ContainerView { }
struct CpuUsage { }
namespace CrtDetails
{
    struct __clr_placement_new_t { }
}
struct DcHolder { }
struct DeviceContextHandle { }
namespace Dispatch
{
    struct Accessor { }
    struct ConfigPageNode { }
    struct ConfigPageValue { }
    struct DelegateBase { }
    struct DelegateHolder { }
    struct Descriptor { }
    struct Locator { }
    struct apb { }
    struct apc { }
    struct ei { }
}
struct DispatcherBase { }
struct DispatcherHolder { }
struct ElementAllocatorAlt { }
struct ElementValue { }
struct ErrorReporter { }
struct ErrorReporterHolder { }
struct ErrorReporterState { }
struct Event { }
struct FileCursor { }
struct FontHandle { }
struct FrameHandler { }
struct HandleArray
{
    internal struct Wrapper { }
}
struct HashSlot { }
struct IAsyncCallback { }
struct IDCPSessionManagerNative { }
struct IMemoryStream { }
struct ItemFilter { }
struct IwPair { }
struct KeywordCollection { }
struct KeywordVector { }
struct Match { }
struct MatchHolder { }
struct MatchRange { }
struct MatchVector { }
struct Media { }
struct MediaVector { }
struct MemoryStream { }
struct MenuWrapper { }
struct MessageHandler { }
struct MessageHandlerChain { }
struct MessageMap { }
struct NodeAllocator3 { }
struct NodeBlock2 { }
struct NodeBlock3 { }
struct NodeHead { }
struct NodeHolder
{
    internal struct BitHolder { }
}
struct NodeList { }
struct NodePointerHolder { }
struct Object { }
struct ObjectBase { }
namespace OnAir
{
    namespace PlugIn
    {
        namespace bz
        {
            namespace __l2
            {
                struct State { }
            }
        }
    }
    namespace bq
    {
        namespace __l2
        {
            struct bkx { }
        }
    }
    namespace br
    {
        namespace __l13
        {
            struct StringPointerHolder { }
        }
    }
    namespace bs
    {
        namespace __l14
        {
            struct ViewModelHolder { }
        }
    }
    namespace bt
    {
        namespace __l2
        {
            struct Callback { }
        }
    }
    namespace bv
    {
        namespace __l11
        {
            struct bkw { }
        }
        namespace __l3
        {
            struct bku { }
        }
        namespace __l7
        {
            struct bkv { }
        }
    }
    namespace bw
    {
        namespace __l11
        {
            struct bkt { }
        }
        namespace __l3
        {
            struct bkr { }
        }
        namespace __l7
        {
            struct bks { }
        }
    }
}
struct PoolChunk { }
struct PreserveFocus { }
struct PropertySheetRecord { }
struct RawStorage { }
struct SheetHandleHolder { }
struct SizeHandler { }
struct SmallBlock { }
namespace Standard
{
    struct anl { }
    struct aof { }
    struct aym { }
    namespace ca
    {
        namespace __l2
        {
            struct awc { }
        }
    }
    namespace cc
    {
        namespace __l2
        {
            struct StringBufferHolder { }
        }
    }
    struct sg { }
    struct sl { }
}
struct StorageRef { }
struct StorageSource { }
struct StringBase { }
struct TabViewHandler { }
struct ThreadSlot { }
struct TimerSlot { }
struct ToolbarWindow { }
struct TwObject { }
struct UbView { }
struct UcView { }
struct UfView { }
struct UgView { }
struct ValueSlot { }
struct ViView { }
struct VkPair { }
struct VlView { }
struct VnHandle { }
struct VoPair { }
namespace WTL
{
    struct ActivationWindow { }
    struct BitmapHandle { }
    struct CommandBarBase { }
    struct CommandTargetA { }
    struct CommandTargetB { }
    struct CustomDrawHandler { }
    struct DcHolder { }
    struct DeferredWindowPosOne
    {
        internal unsafe struct CDeferWindowPos { public HDWP__* field_0; }
    }
    struct DeferredWindowPosTwo
    {
        internal unsafe struct CDeferWindowPos { public HDWP__* field_0; }
    }
    struct DeviceContextHandle { }
    struct EditControlBase { public long field_0; }
    struct FontHandle { }
    struct GdiFontHolder { }
    struct HandledMessageSink { }
    struct HeaderControl { }
    struct IconHandle { }
    struct ImageListHandle { }
    struct ImageListHolder { public long field_0; }
    struct ListViewControl { }
    struct ListViewHandle { }
    struct MenuWrapper { public long field_0; }
    struct PenHandle { }
    struct TitleBarHolder { }
    struct ToolbarWindow { }
    struct WindowBase { }
    struct WindowHandle { }
    struct WindowHandleCell { }
    struct WindowHandleHolder { }
    struct aij { }
    struct aju { }
    struct akf { }
    struct akj { }
    struct akw { }
    struct aou { }
    struct aow { }
    struct apw { }
    struct rj { }
    struct rn { }
    struct rx { }
    struct sd { }
    struct ur { }
}
namespace WTLDOCK
{
    namespace CLayoutMgrBaseImpl
    {
        struct CPane { }
        struct Pane { }
        struct PaneBase { }
        struct PaneItem { }
    }
}
struct WindowMessageBase { }
struct ZipArchiveHandle { }
namespace aa
{
    struct __clr_placement_new_t { }
}
namespace af
{
    struct __clr_placement_new_t { }
}
namespace ai
{
    struct __clr_placement_new_t { }
}
struct aih { }
struct aju { }
namespace am
{
    struct __clr_placement_new_t { }
}
namespace an
{
    struct __clr_placement_new_t { }
}
namespace at
{
    struct __clr_placement_new_t { }
}
namespace ax
{
    struct __clr_placement_new_t { }
}
struct ayg { }
struct azy { }
namespace ba
{
    struct __clr_placement_new_t { }
}
struct bas
{
    internal struct Wrapper { }
}
struct bax
{
    internal struct Wrapper { }
}
namespace bb
{
    struct __clr_placement_new_t { }
}
struct bba { }
struct bbk
{
    internal struct Wrapper { }
}
struct bbl
{
    internal struct Wrapper { }
}
namespace be
{
    struct __clr_placement_new_t { }
}
namespace bf
{
    struct __clr_placement_new_t { }
}
namespace bk
{
    namespace __l11
    {
        struct IntHolder { public int field_0; }
    }
}
struct bkb { }
struct bkh { }
struct bkk { }
namespace bl
{
    namespace __l2
    {
        struct avl { }
    }
}
struct bla { }
struct blb { }
struct blc { }
struct bld { }
namespace f
{
    namespace __l5
    {
        struct avu { }
    }
}
namespace k
{
    struct __clr_placement_new_t { }
}
namespace m
{
    struct __clr_placement_new_t { }
}
namespace o
{
    struct __clr_placement_new_t { }
}
struct pn { }
struct qs { }
struct qu { }
struct qv { }
struct sj { }
namespace std
{
    struct AgpHandle { }
    struct AllocatorBase { }
    struct AllocatorFacade { }
    struct AllocatorRef { }
    struct AllocatorTag { }
    struct ArgsCellA { }
    struct ArgsHolderA { }
    struct ArgsHolderB { }
    struct ArgsHolderC { }
    struct ArgsHolderD { }
    struct ArgsHolderE { }
    struct ArgumentStorage { }
    struct ArgumentView { }
    struct ArrayIterator { }
    struct Block { }
    struct BoolCell { }
    struct BoolCellA { }
    struct BoolCellB { }
    struct BufferHandle { }
    struct Callable { }
    struct CallableA { }
    struct CallableB { }
    struct ConstPointer { }
    struct ContainerBase { }
    struct ContainerHandle { }
    struct ContainerHolder { }
    unsafe struct ContainerIterator { public std.NodeHandle* field_0; }
    unsafe struct ContainerRef { public std.NodeHandle* field_0; }
    struct ContainerRefView { }
    struct ContainerSlot { }
    struct ContainerView { }
    namespace DdSupport
    {
        struct RangeBlock { public long field_0; }
    }
    struct DeleterBlock { }
    struct ElementAllocator { }
    struct ElementAllocator2 { }
    struct ElementAllocatorAlt { }
    struct ElementCursor { }
    struct ElementIterator { }
    struct ElementPointer { }
    struct ElementValue { }
    struct ExtraBlock { }
    struct FileCursor { }
    struct ForwardedArgument { }
    struct ForwardedValue { }
    struct FunctorA { }
    struct FunctorB { }
    struct FunctorBlock { }
    struct HandleBase { }
    struct Handler { }
    struct HandlerFunction { }
    struct HashSlot { }
    struct Invoker { }
    struct ItemContainer { }
    struct ItemIterator { }
    struct IteratorBase { }
    unsafe struct IteratorPointer { public std.NodeHandle* field_0; }
    struct IwPair { }
    struct KeyPointer { }
    struct KeywordCollection { }
    struct LargeBlock { }
    struct ListAllocator { }
    unsafe struct ListBase { public std.NodeHandle* field_0; }
    struct ListHeadA { }
    struct ListHeadBase { }
    struct ListNodePointer { }
    unsafe struct LoginPageRefHolder { public OnAir.LoginPage* field_0; }
    struct MapBase { }
    struct MapBase2 { }
    struct MapNodeBase { }
    struct MatchHolder { }
    struct MatchRange { }
    struct NativeHandleBase { }
    struct NodeAllocator { }
    struct NodeAllocator2 { }
    struct NodeAllocator3 { }
    struct NodeBlock { }
    struct NodeBlock2 { }
    struct NodeBlock3 { }
    struct NodeDeleterA { }
    struct NodeDeleterB { }
    struct NodeHandle { }
    struct NodeHead { }
    struct NodeHeader { }
    unsafe struct NodeIterator { public std.NodeHandle* field_0; }
    struct NodeList
    {
        internal struct _Copy_tag { }
    }
    struct NodePointerCell { }
    struct NodePointerHolder { }
    struct NodeSequence { }
    struct NodeTree { }
    struct NodeTreeBase { }
    struct NodeValuePointer { }
    struct NullablePointer { }
    struct ObjectCell { }
    struct ObjectCellA { }
    struct ObjectFunction { }
    unsafe struct ObjectRefHolder { public OnAir.CMainFrame* field_0; }
    struct PairBase { }
    struct PaneBaseHandle { }
    struct PaneHandle { }
    struct PaneItemHandle { }
    struct PointerCell { }
    struct PointerWrapper { }
    struct QueueBase { }
    struct QueueHandle { }
    struct Range { }
    struct RangeRef { }
    struct RawStorage { }
    struct RecordRef { }
    struct ReleasableA { }
    struct ReleasableB { }
    struct ResourceHandle { }
    struct SequenceBase { }
    struct SetBase { }
    namespace SetBase2
    {
        struct _Bxty { }
    }
    struct SetContainer { }
    struct SetEntry { }
    struct SetEntryBase { }
    struct SetNodeBase { }
    struct SetTree { }
    struct SharedAllocatorA { }
    struct SharedPointer { }
    struct SignalGate { }
    struct SizeTracker { }
    struct SlotHolder { }
    struct SlotIterator { }
    struct StorageAllocator { }
    struct StorageBlock { }
    struct StreamHandle { }
    struct StringAllocator { }
    struct StringBuffer { }
    struct StringStorage { }
    struct StringVectorValue { }
    unsafe struct TreeIterator { public std.NodeHandle* field_0; }
    struct TreeMapBase { }
    struct TreeMapHandle { }
    struct TreeNode { }
    struct TupleArgA { }
    struct TupleArgB { }
    struct TupleBase { }
    struct TupleBase2 { }
    struct TupleHolderA { }
    struct TupleHolderB { }
    struct TupleStorage { }
    struct UcView { }
    struct ValueBase { }
    struct ValueHolder { }
    struct ValueSlot { }
    struct VectorBase { public long field_0; }
    struct VectorHandle { }
    struct VectorImpl { }
    struct ViView { }
    struct ViewModelPointer { }
    struct VkPair { }
    struct WideBlock { }
    struct aed { }
    struct anm { }
    struct ann { }
    struct aoh { }
    struct aoi { }
    struct aoo { }
    struct aop { }
    struct aoq { }
    struct aor { }
    struct apd { }
    struct ape { }
    struct apf { }
    struct apg { }
    struct auu { }
    struct avv { }
    struct avw { }
    struct avx { }
    struct avz { }
    struct awb { }
    struct awd { }
    struct awe { }
    struct awh { }
    struct awi { }
    struct awk { }
    struct awl { }
    struct awm { }
    struct awn { }
    struct awr { }
    struct awt { }
    struct awy { }
    struct awz { }
    struct axa { }
    struct axc { }
    struct axg { }
    struct axi { }
    struct axx { }
    struct ayd { }
    struct aye { }
    struct ayf { }
    struct ayk { }
    struct ayl { }
    struct ayn { }
    struct ayo { }
    struct ayp { }
    struct ayq { }
    struct ays { }
    struct ayu { }
    namespace ce
    {
        namespace __l2
        {
            struct _Guard_type { }
        }
    }
    namespace cf
    {
        namespace __l2
        {
            struct _Guard_type { }
        }
    }
    namespace cg
    {
        namespace __l2
        {
            struct _Guard_type { }
        }
    }
    namespace ci
    {
        namespace __l2
        {
            struct _Guard_type { }
        }
    }
    namespace cj
    {
        namespace __l2
        {
            struct _Guard_type { }
        }
    }
    namespace ck
    {
        namespace __l2
        {
            struct _Guard_type { }
        }
    }
    struct gj { }
    struct gl { }
    struct gr { }
    struct gs { }
    struct gw { }
    struct gx { }
    struct hi { }
    struct hp { }
    struct hq { }
    struct hs { }
    struct hu { }
    struct hw { }
    struct hy { }
    struct hz { }
    struct ig { }
    struct ih { }
    struct ii { }
    struct io { }
    struct ir { }
    struct it { }
    struct iu { }
    struct iz { }
    struct jc { }
    struct jh { }
    struct jk { }
    struct jl { }
    struct jy { }
    struct kc { }
    struct kd { }
    struct lu { }
    struct mt { }
    struct my { }
    struct nd { }
    struct ne { }
    struct nf { }
    struct ng { }
    struct nh { }
    struct ni { }
    struct nn { }
    struct nu { }
    struct nv { }
    struct nw { }
    struct nx { }
    struct ob { }
    struct od { }
    struct of { }
    struct og { }
    struct oh { }
    struct ok { }
    struct oo { }
    struct op { }
    struct oq { }
    struct os { }
    struct ou { }
    struct ph { }
    struct pm { }
    struct qp { }
    struct qr { }
    struct qu { }
    struct re { }
    struct rl { }
    struct rz { }
    struct sj { }
    struct so { }
    struct sp { }
    struct sq { }
    struct tv { }
    struct ty { }
    struct ud { }
    struct ui { }
    struct uj { }
    struct um { }
    struct uu { }
    struct uv { }
    struct ux { }
    struct va { }
    struct vj { }
    struct vp { }
    struct vq { }
    struct vr { }
    struct vu { }
    struct vw { }
    struct vx { }
    struct wu { }
    struct wv { }
    struct xi { }
    struct xs { }
    struct xu { }
    struct xv { }
    struct xz { }
    struct yl { }
    struct ym { }
}
struct ud { }
struct ue { }
struct uu { }
struct uv { }
struct vu { }
namespace w
{
    struct __clr_placement_new_t { }
}

internal unsafe partial class Module1
{
    internal static float DpiScale;
    [DllImport("part.exe")] internal static extern long aaau(CommandBarBase* p0, uint p1, ulong p2, long p3, int* p4);
    [DllImport("part.exe")] internal static extern long aabe(CommandBarBase* p0, uint p1, ulong p2, long p3, int* p4);
    [DllImport("part.exe")] internal static extern void aace(CommandBarBase* p0);
    [DllImport("part.exe")] internal static extern long aadb(CommandBarBase* p0, uint p1, ulong p2, long p3, int* p4);
    [DllImport("part.exe")] internal static extern int aaet(int p0, int p1);
    [DllImport("part.exe")] internal static extern bool aafe();
    [DllImport("part.exe")] internal static extern int aahu(CUpdateUIBase* p0, int p1, int p2, int p3);
    [DllImport("part.exe")] internal static extern void aanw(TimerSlot* p0);
    [DllImport("part.exe")] internal static extern void aany(ThreadSlot* p0);
    [DllImport("part.exe")] internal static extern long aarq(vu* p0);
    [DllImport("part.exe")] internal static extern int abgb(long p0);
    [DllImport("part.exe")] internal static extern int abgc(long p0);
    [DllImport("part.exe")] internal static extern bool abgd(ulong p0);
    [DllImport("part.exe")] internal static extern int abge(void* p0, uint p1, sbyte* p2, ZipLib.HZIP__** p3);
    [DllImport("part.exe")] internal static extern int abgf(ulong p0, int p1, ZipLib.ZIPENTRY* p2);
    [DllImport("part.exe")] internal static extern int abgg(ulong p0, char* p1, bool p2, int* p3, ZipLib.ZIPENTRY* p4);
    [DllImport("part.exe")] internal static extern int abgh(ulong p0, int p1, char* p2);
    [DllImport("part.exe")] internal static extern int abgh(ulong p0, int p1, void* p2, uint p3);
    [DllImport("part.exe")] internal static extern int abgi(ulong p0, char* p1);
    [DllImport("part.exe")] internal static extern int abgt(_RTL_CRITICAL_SECTION* p0, uint p1, uint p2);
    [DllImport("part.exe")] internal static extern void abid();
    [DllImport("part.exe")] internal static extern void abie();
    [DllImport("part.exe")] internal static extern int abif(char* p0, sbyte* p1, ZipLib.HZIP__** p2);
    [DllImport("part.exe")] internal static extern int abig(ulong p0, char* p1, char* p2);
    [DllImport("part.exe")] internal static extern void ablq(NetworkInformationHandler* p0);
    [DllImport("part.exe")] internal static extern void ablv(OnAir.Scanner* p0);
    [DllImport("part.exe")] internal static extern void abnd(Standard.Thread* p0);
    [DllImport("part.exe")] internal static extern bool abni(void* p0, void* p1);
    [DllImport("part.exe")] internal static extern void AdvanceTreeIterator(std.TreeIterator* p0);
    [DllImport("part.exe")] internal static extern void aevw(std.PointerCell* p0, std.PointerCell* p1);
    [DllImport("part.exe")] internal static extern void aexf(OnAir.Model.Match* p0, OnAir.Model.Match* p1);
    [DllImport("part.exe")] internal static extern void aezc(CLogView.LogInfo* p0, CLogView.LogInfo* p1);
    [DllImport("part.exe")] internal static extern void* AllocateAligned(ulong p0);
    [DllImport("part.exe")] internal static extern void AssignDateFromSystemTime(CComDATE* p0, _SYSTEMTIME* p1);
    [DllImport("part.exe")] internal static extern void AssignNode(std.ContainerView* p0, std.NodeBlock2* p1);
    [DllImport("part.exe")] internal static extern void AssignSetTree(std.SetTree* p0, std.SetTree* p1);
    [DllImport("part.exe")] internal static extern long CallDefaultCreate(ATL.AtlWindow* p0);
    [DllImport("part.exe")] internal static extern void ClearListNodes(std.ContainerView* p0);
    [DllImport("part.exe")] internal static extern void ClearMapNodes(std.MapNodeBase* p0);
    [DllImport("part.exe")] internal static extern void ClearSetEntryBase(std.SetEntryBase* p0);
    [DllImport("part.exe")] internal static extern void CloseDispatcher(Standard.Dispatcher* p0);
    [DllImport("part.exe")] internal static extern void ConstructMapNodeValue(std.NodeValuePointer* p0, std.KeyPointer* p1);
    [DllImport("part.exe")] internal static extern void CopyCharsToBuffer(ATL.StringBufferHandle* p0, char* p1, int p2, ATL.IAtlStringMgr* p3);
    [DllImport("part.exe")] internal static extern void CopyListNode(std.ContainerView* p0, std.ContainerView* p1);
    [DllImport("part.exe")] internal static extern void CopyMapNode(std.ContainerHolder* p0, std.ContainerHolder* p1);
    [DllImport("part.exe")] internal static extern void CopyMatch(OnAir.Model.Match* p0, OnAir.Model.Match* p1);
    [DllImport("part.exe")] internal static extern int CopyMemorySafe4(CTabViewTabItem** p0, ulong p1, CTabViewTabItem** p2, ulong p3);
    [DllImport("part.exe")] internal static extern void @delete(void* p0, ulong p1);
    [DllImport("part.exe")] internal static extern void DestroyArgumentStorage(std.ArgumentStorage* p0);
    [DllImport("part.exe")] internal static extern void DestroyCacheBase(ATL.CacheBase* p0);
    [DllImport("part.exe")] internal static extern void DestroyDispatcherBase(Standard.DispatcherBase* p0);
    [DllImport("part.exe")] internal static extern void DestroyImageInfo(GETIMAGEINFO* p0);
    [DllImport("part.exe")] internal static extern void DestroyListNodeChain(std.ListNodePointer* p0);
    [DllImport("part.exe")] internal static extern void DestroyNodeList(std.NodeAllocator* p0, std.NodeSequence* p1);
    [DllImport("part.exe")] internal static extern void DestroyRange(std.VectorImpl* p0, std.SharedPointer* p1);
    [DllImport("part.exe")] internal static extern void DisposeDispatcherBase(Standard.DispatcherBase* p0);
    [DllImport("part.exe")] internal static extern void DisposeTabViewHandler(TabViewHandler* p0);
    [DllImport("part.exe")] internal static extern void DrawTabControl(TabViewHandler* p0, tagRECT p1, tagNMCTCCUSTOMDRAW* p2);
    [DllImport("part.exe")] internal static extern bool ElementEqualsString(std.ElementValue* p0, char* p1);
    [DllImport("part.exe")] internal static extern void EmplaceBackItem(std.ItemContainer* p0, ATL.ItemSlot* p1);
    [DllImport("part.exe")] internal static extern void EraseSetTree(std.SetNodeBase* p0);
    [DllImport("part.exe")] internal static extern std.NodeHandle* FindListNode(std.ListBase* p0, Standard.StringKey* p1);
    [DllImport("part.exe")] internal static extern void* GetListHead(std.NodeSequence* p0);
    [DllImport("part.exe")] internal static extern OnAir.Model.ItemState GetMatchState(OnAir.Model.Match* p0);
    [DllImport("part.exe")] internal static extern std.NodeBlock2* GetNodeBlock(std.NodeTreeBase* p0);
    [DllImport("part.exe")] internal static extern std.NodeBlock2* GetNodePointer(std.ContainerView* p0);
    [DllImport("part.exe")] internal static extern char* GetStringKeyChars(Standard.StringKey* p0);
    [DllImport("part.exe")] internal static extern void HandleCommandBarCommand(WTL.CommandBarBase* p0, int p1, bool p2);
    [DllImport("part.exe")] internal static extern void HandleMainFrameSizeEvent(OnAir.CMainFrame* p0);
    [DllImport("part.exe")] internal static extern void InitializeFrame(FrameHandler* p0);
    [DllImport("part.exe")] internal static extern void InitializeUploaderView(OnAir.CUploaderView* p0);
    [DllImport("part.exe")] internal static extern void InsertTreeNodeValue(std.TreeNode* p0, int* p1);
    [DllImport("part.exe")] internal static extern void InvalidateTabView(TabViewHandler* p0);
    [DllImport("part.exe")] internal static extern void InvokeHandlerFunctionCore(std.HandlerFunction* p0, Object** p1);
    [DllImport("part.exe")] internal static extern void InvokeHandlerTarget(std.Handler* p0, Object** p1);
    [DllImport("part.exe")] internal static extern void InvokeObjectFunctionCore(std.ObjectFunction* p0, Object** p1, bool* p2);
    [DllImport("part.exe")] internal static extern void InvokeWithRecord(std.Callable* p0, Object** p1, std.RecordRef* p2);
    [DllImport("part.exe")] internal static extern void InvokeWithValue(std.Invoker* p0, Object** p1, std.ElementValue* p2);
    [DllImport("part.exe")] internal static extern bool IsMatchCompleted(OnAir.Model.Match* p0);
    [DllImport("part.exe")] internal static extern bool IsWindowsVersionOrGreater(int p0, int p1, int p2);
    [DllImport("part.exe")] internal static extern int LoadCommandBarImages(WTL.CommandBarBase* p0, ATL._U_STRINGorID p1, bool p2, uint p3, long p4, int p5);
    [DllImport("part.exe")] internal static extern void MoveMatch(OnAir.Model.Match* p0, OnAir.Model.Match* p1);
    [DllImport("part.exe")] internal static extern void MoveMatchesBackward(OnAir.Model.Match* p0, OnAir.Model.Match* p1, OnAir.Model.Match* p2, std.MatchRange* p3);
    [DllImport("part.exe")] internal static extern OnAir.Model.Match* MoveMatchesForward(OnAir.Model.Match* p0, OnAir.Model.Match* p1, OnAir.Model.Match* p2, std.MatchRange* p3);
    [DllImport("part.exe")] internal static extern void MoveMemoryChecked(char* p0, ulong p1, char* p2, ulong p3);
    [DllImport("part.exe")] internal static extern std.NodeBlock2** MoveNodePointers(std.NodeBlock2** p0, std.NodeBlock2** p1, std.NodeBlock2** p2);
    [DllImport("part.exe")] internal static extern void* @new(ulong p0);
    [DllImport("part.exe")] internal static extern void OnDispatcherDestroy(Standard.DispatcherBase* p0);
    [DllImport("part.exe")] internal static extern void OnFrameActivated(FrameHandler* p0);
    [DllImport("part.exe")] internal static extern void PrepareUploaderRefresh(OnAir.CUploaderView* p0);
    [DllImport("part.exe")] internal static extern void ProcessDispatcherQueue(Standard.DispatcherWindow* p0);
    [DllImport("part.exe")] internal static extern int ProcessWindowMessageMap(WindowMessageBase* p0, HWND__* p1, uint p2, ulong p3, long p4, long* p5, uint p6);
    [DllImport("part.exe")] internal static extern void PushBackVectorValue(std.VectorBase* p0, long p1, int* p2);
    [DllImport("part.exe")] internal static extern void qsi(ATL.StringBufferHandle* p0, ATL.IAtlStringMgr* p1);
    [DllImport("part.exe")] internal static extern void qsi(ATL.StringBufferHandle* p0, char* p1, int p2, ATL.IAtlStringMgr* p3);
    [DllImport("part.exe")] internal static extern ATL.IAtlStringMgr* qtn();
    [DllImport("part.exe")] internal static extern void qtu(char* p0, ulong p1, char* p2, ulong p3);
    [DllImport("part.exe")] internal static extern void qtw(void* p0);
    [DllImport("part.exe")] internal static extern void qua(int p0);
    [DllImport("part.exe")] internal static extern char* qug(ATL.StringBufferHandle* p0, int p1);
    [DllImport("part.exe")] internal static extern MemoryStream* qux(MemoryStream* p0, byte* p1, ulong p2);
    [DllImport("part.exe")] internal static extern void qxo(std.hi* p0);
    [DllImport("part.exe")] internal static extern void qyv(ZipArchiveHandle* p0);
    [DllImport("part.exe")] internal static extern void qzc(std.hi* p0);
    [DllImport("part.exe")] internal static extern void qzd(std.hi* p0);
    [DllImport("part.exe")] internal static extern OnAir.PlugIn.bz.__l2.State* qze(std.hi* p0);
    [DllImport("part.exe")] internal static extern void qzi(std.StringBuffer* p0);
    [DllImport("part.exe")] internal static extern void qzj(std.HashSlot* p0);
    [DllImport("part.exe")] internal static extern void qzj(ulong p0);
    [DllImport("part.exe")] internal static extern int qzv(ATL.StringBase* p0, char* p1);
    [DllImport("part.exe")] internal static extern void qzz(ATL.StringBufferHandle* p0, ATL.StringBufferHandle* p1);
    [DllImport("part.exe")] internal static extern int raw(ATL.StringBase* p0, HINSTANCE__* p1, uint p2);
    [DllImport("part.exe")] internal static extern OnAir.PlugIn.bz.__l2.State* rba(std.ir* p0);
    [DllImport("part.exe")] internal static extern void rbt(std.ListAllocator* p0, std.NodeAllocator2* p1);
    [DllImport("part.exe")] internal static extern void rbz(std.hw* p0, std.ContainerHandle* p1);
    [DllImport("part.exe")] internal static extern void rch(std.hi* p0, OnAir.PlugIn.bz.__l2.State* p1);
    [DllImport("part.exe")] internal static extern long rcq(std.ContainerHandle* p0);
    [DllImport("part.exe")] internal static extern void rdp(std.jc* p0);
    [DllImport("part.exe")] internal static extern void RefreshAllItems(OnAir.CUploaderView* p0);
    [DllImport("part.exe")] internal static extern void RefreshLoginPage(OnAir.LoginPage* p0);
    [DllImport("part.exe")] internal static extern void RefreshPartialItems(OnAir.CUploaderView* p0);
    [DllImport("part.exe")] internal static extern void RefreshStatusItems(OnAir.CUploaderView* p0);
    [DllImport("part.exe")] internal static extern int RegisterAtlModule(ATL.CAtlModule* p0, char* p1, int p2, ATL._ATL_REGMAP_ENTRY* p3);
    [DllImport("part.exe")] internal static extern void ReleaseDispatcher(Standard.DispatcherBase* p0);
    [DllImport("part.exe")] internal static extern void ReleaseMessageHook(ATL.MessageHookBase* p0);
    [DllImport("part.exe")] internal static extern void ReleaseModuleLock();
    [DllImport("part.exe")] internal static extern void ReleaseRuntimeState();
    [DllImport("part.exe")] internal static extern void ReleaseStringData(long p0);
    [DllImport("part.exe")] internal static extern void ReleaseStringStorage(std.StringStorage* p0);
    [DllImport("part.exe")] internal static extern void ReleaseWindowHolder(ATL.WindowHolderBase* p0);
    [DllImport("part.exe")] internal static extern void ResetAtlWindow(ATL.AtlWindow* p0);
    [DllImport("part.exe")] internal static extern void ResetCache(ATL.CacheBase* p0);
    [DllImport("part.exe")] internal static extern void ResetRuntimeCore();
    [DllImport("part.exe")] internal static extern void rgp(std.ValueBase* p0, uint p1);
    [DllImport("part.exe")] internal static extern void rgt(OnAir.PlugIn.AddIn* p0);
    [DllImport("part.exe")] internal static extern void rhl(std.jy* p0);
    [DllImport("part.exe")] internal static extern OnAir.PlugIn.bz.__l2.State** rjc(OnAir.PlugIn.bz.__l2.State** p0, OnAir.PlugIn.bz.__l2.State** p1, OnAir.PlugIn.bz.__l2.State** p2);
    [DllImport("part.exe")] internal static extern void rjj(std.jh* p0, std.AllocatorBase* p1);
    [DllImport("part.exe")] internal static extern HINSTANCE__* rlz(uint p0, int p1);
    [DllImport("part.exe")] internal static extern void* rmj(ulong p0);
    [DllImport("part.exe")] internal static extern void rmw();
    [DllImport("part.exe")] internal static extern void ryb(CComDATE* p0, tagVARIANT* p1);
    [DllImport("part.exe")] internal static extern int rye(ATL.CComVariant* p0, tagVARIANT* p1, tagVARIANT* p2, uint p3, uint p4);
    [DllImport("part.exe")] internal static extern void ryh(ATL.CComVariant* p0, char* p1);
    [DllImport("part.exe")] internal static extern void sac(CBarGraphCtrl* p0);
    [DllImport("part.exe")] internal static extern void scv(std.my* p0);
    [DllImport("part.exe")] internal static extern void scw(std.ng* p0);
    [DllImport("part.exe")] internal static extern void ser();
    [DllImport("part.exe")] internal static extern void SetDeferredPosActiveOne(WTL.DeferredWindowPosOne* p0, bool p1);
    [DllImport("part.exe")] internal static extern void SetDeferredPosActiveTwo(WTL.DeferredWindowPosTwo* p0, bool p1);
    [DllImport("part.exe")] internal static extern void SetWindowTitle(WTL.WindowBase* p0, ATL._U_STRINGorID p1);
    [DllImport("part.exe")] internal static extern void sfc(std.od* p0);
    [DllImport("part.exe")] internal static extern D2D_POINT_2F* sgf(D2D_POINT_2F* p0, D2D_POINT_2F* p1, D2D_POINT_2F* p2, std.nd* p3);
    [DllImport("part.exe")] internal static extern int* sgi(int* p0, int* p1, int* p2, std.SizeTracker* p3);
    [DllImport("part.exe")] internal static extern void she(std.TreeNode* p0);
    [DllImport("part.exe")] internal static extern void she(ulong p0);
    [DllImport("part.exe")] internal static extern void ShowCompletedMatch(OnAir.CUploaderView* p0, OnAir.Model.Match* p1);
    [DllImport("part.exe")] internal static extern void ShowLoginPage(OnAir.LoginPage* p0, bool p1);
    [DllImport("part.exe")] internal static extern void ShowMatchDefault(OnAir.CUploaderView* p0, OnAir.Model.Match* p1);
    [DllImport("part.exe")] internal static extern void ShowSpecialStateMatch(OnAir.CUploaderView* p0, OnAir.Model.Match* p1);
    [DllImport("part.exe")] internal static extern void smq(OnAir.ConfigPage* p0);
    [DllImport("part.exe")] internal static extern void sms(OnAir.ConfigPage* p0);
    [DllImport("part.exe")] internal static extern void smx(OnAir.ConfigPage* p0);
    [DllImport("part.exe")] internal static extern void snh(OnAir.ConfigPage* p0, bool p1);
    [DllImport("part.exe")] internal static extern void sot(std.PointerCell* p0, std.PointerCell* p1);
    [DllImport("part.exe")] internal static extern void spb(WTL.sd* p0);
    [DllImport("part.exe")] internal static extern void sqa(std.StreamHandle* p0);
    [DllImport("part.exe")] internal static extern void sqb(std.rz* p0);
    [DllImport("part.exe")] internal static extern void sqd(WTL.rn* p0, ATL._U_STRINGorID p1);
    [DllImport("part.exe")] internal static extern void sqg(std.SignalGate* p0);
    [DllImport("part.exe")] internal static extern void srh(void* p0);
    [DllImport("part.exe")] internal static extern void srj(std.so* p0);
    [DllImport("part.exe")] internal static extern void ssr(WTL.sd* p0);
    [DllImport("part.exe")] internal static extern void sst(WTL.sd* p0);
    [DllImport("part.exe")] internal static extern void svi(void* p0, void* p1);
    [DllImport("part.exe")] internal static extern void sxf(std.TreeNode* p0, ulong p1);
    [DllImport("part.exe")] internal static extern NodeAllocator3* syk(NodeAllocator3* p0);
    [DllImport("part.exe")] internal static extern int* syn(int* p0, ulong p1, std.SizeTracker* p2);
    [DllImport("part.exe")] internal static extern std.ElementPointer* syo(std.ElementPointer* p0, std.ElementPointer* p1, std.ElementPointer* p2, std.ElementAllocator2* p3);
    [DllImport("part.exe")] internal static extern void tbo(std.FunctorA* p0, Object** p1, bool* p2);
    [DllImport("part.exe")] internal static extern void tbp(std.FunctorB* p0, Object** p1);
    [DllImport("part.exe")] internal static extern std.NodeBlock3* tce(std.NodeAllocator3* p0, long p1, std.NodePointerHolder** p2);
    [DllImport("part.exe")] internal static extern void* tdv(ATL._ATL_WIN_MODULE70* p0);
    [DllImport("part.exe")] internal static extern void teo(WTL.CToolInfo* p0, uint p1, HWND__* p2, ulong p3, tagRECT* p4, char* p5, long p6);
    [DllImport("part.exe")] internal static extern void tfm(ATL._ATL_WIN_MODULE70* p0, ATL._AtlCreateWndData* p1, void* p2);
    [DllImport("part.exe")] internal static extern void tfz(ATL.AtlWindowDataHolder* p0);
    [DllImport("part.exe")] internal static extern void thc(ATL.CacheBase* p0);
    [DllImport("part.exe")] internal static extern void ThrowComError(int p0);
    [DllImport("part.exe")] internal static extern void ThrowHResult(int p0);
    [DllImport("part.exe")] internal static extern void ThrowLengthError();
    [DllImport("part.exe")] internal static extern int ThrowOnErrorCode(int p0);
    [DllImport("part.exe")] internal static extern void TidyContainer(std.ItemContainer* p0);
    [DllImport("part.exe")] internal static extern void TidyListNode(std.ContainerView* p0);
    [DllImport("part.exe")] internal static extern void TidyMapNode(std.ContainerHolder* p0);
    [DllImport("part.exe")] internal static extern void tlm(void* p0);
    [DllImport("part.exe")] internal static extern void tlt(ConfigurationWizard* p0);
    [DllImport("part.exe")] internal static extern int tma(PropertySheetRecord* p0, _PSP* p1);
    [DllImport("part.exe")] internal static extern void tmb(PropertySheetRecord* p0);
    [DllImport("part.exe")] internal static extern void tmg(ContainerView* p0);
    [DllImport("part.exe")] internal static extern void tmi(ContainerHolder* p0);
    [DllImport("part.exe")] internal static extern void tmq(ContainerView* p0);
    [DllImport("part.exe")] internal static extern void tmu(ContainerHolder* p0);
    [DllImport("part.exe")] internal static extern void tpo(HandleArray* p0);
    [DllImport("part.exe")] internal static extern void tpt(CpuUsage* p0, void* p1);
    [DllImport("part.exe")] internal static extern void trm(MatchHolder* p0);
    [DllImport("part.exe")] internal static extern void trm(ulong p0);
    [DllImport("part.exe")] internal static extern Match* ttb(Match* p0, Match* p1, Match* p2, MatchRange* p3);
    [DllImport("part.exe")] internal static extern void tte(MatchHolder* p0, Match* p1, Match* p2, forward_iterator_tag p3);
    [DllImport("part.exe")] internal static extern void ttk(void* p0);
    [DllImport("part.exe")] internal static extern void ttu(MatchVector* p0);
    [DllImport("part.exe")] internal static extern void ttu(ulong p0);
    [DllImport("part.exe")] internal static extern void tux(void* p0, void* p1);
    [DllImport("part.exe")] internal static extern void tuy(OnAir.Model.MediaGroup* p0, OnAir.Model.MediaGroup* p1);
    [DllImport("part.exe")] internal static extern void tva(Media* p0);
    [DllImport("part.exe")] internal static extern void tvg(KeywordCollection* p0);
    [DllImport("part.exe")] internal static extern void tvg(ulong p0);
    [DllImport("part.exe")] internal static extern void tvo(MatchVector* p0, Media* p1, Media* p2, forward_iterator_tag p3);
    [DllImport("part.exe")] internal static extern Media* twe(Media* p0, Media* p1, Media* p2, MediaVector* p3);
    [DllImport("part.exe")] internal static extern void txf(KeywordCollection* p0, OnAir.Model.Media.Keyword* p1, OnAir.Model.Media.Keyword* p2, forward_iterator_tag p3);
    [DllImport("part.exe")] internal static extern void txh(HashSlot* p0, ElementValue* p1, ElementValue* p2, forward_iterator_tag p3);
    [DllImport("part.exe")] internal static extern void txi(Media* p0, Media* p1);
    [DllImport("part.exe")] internal static extern OnAir.Model.Media.Keyword* tyn(OnAir.Model.Media.Keyword* p0, OnAir.Model.Media.Keyword* p1, OnAir.Model.Media.Keyword* p2, KeywordVector* p3);
    [DllImport("part.exe")] internal static extern ElementValue* tyq(ElementValue* p0, ElementValue* p1, ElementValue* p2, ElementAllocatorAlt* p3);
    [DllImport("part.exe")] internal static extern void tzc(OnAir.Model.Media.Keyword* p0, OnAir.Model.Media.Keyword* p1);
    [DllImport("part.exe")] internal static extern void tzl(ErrorReporter* p0);
    [DllImport("part.exe")] internal static extern void tzs(ErrorReporterState* p0);
    [DllImport("part.exe")] internal static extern void uba(AgpHandle* p0);
    [DllImport("part.exe")] internal static extern void ucd(Standard.DispatcherBase* p0);
    [DllImport("part.exe")] internal static extern void UpdateDeferredPosRectOne(WTL.DeferredWindowPosOne* p0, tagRECT* p1, bool p2);
    [DllImport("part.exe")] internal static extern void UpdateDeferredPosRectTwo(WTL.DeferredWindowPosTwo* p0, tagRECT* p1, bool p2);
    [DllImport("part.exe")] internal static extern void UpdateLayout(WindowMessageBase* p0, int p1);
    [DllImport("part.exe")] internal static extern void UpdateMainFrame(OnAir.CMainFrame* p0);
    [DllImport("part.exe")] internal static extern void UpdatePaneSource(OnAir.ItemPane* p0);
    [DllImport("part.exe")] internal static extern void UpdateUploader(OnAir.UploaderViewModel* p0, ATL.UploaderHolder p1, ATL.UploaderTarget p2);
    [DllImport("part.exe")] internal static extern int usb(StringBase* p0);
    [DllImport("part.exe")] internal static extern int vjd(WTL.akf* p0, _PSP* p1);
    [DllImport("part.exe")] internal static extern void vkk(OnAir.PipelineLoaderState* p0);
    [DllImport("part.exe")] internal static extern void vkm(OnAir.PipelineLoader* p0);
    [DllImport("part.exe")] internal static extern void vmc(std.FileCursor* p0);
    [DllImport("part.exe")] internal static extern void vqp(OnAir.CStatusView* p0);
    [DllImport("part.exe")] internal static extern void vre(OnAir.CStatusView* p0);
    [DllImport("part.exe")] internal static extern void vsa(WTL.aou* p0);
    [DllImport("part.exe")] internal static extern void vti(std.ty* p0);
    [DllImport("part.exe")] internal static extern void vvy(WTL.aou* p0);
    [DllImport("part.exe")] internal static extern void vwb(Standard.aof* p0);
    [DllImport("part.exe")] internal static extern void vwe(WTL.aow* p0);
    [DllImport("part.exe")] internal static extern void vwi(WTL.aow* p0);
    [DllImport("part.exe")] internal static extern void vwj(WTL.aow* p0);
    [DllImport("part.exe")] internal static extern void vwk(WTL.aow* p0);
    [DllImport("part.exe")] internal static extern void vwl(WTL.aow* p0);
    [DllImport("part.exe")] internal static extern void vwm(WTL.aow* p0);
    [DllImport("part.exe")] internal static extern void vwn(WTL.aow* p0);
    [DllImport("part.exe")] internal static extern void vwo(WTL.aow* p0);
    [DllImport("part.exe")] internal static extern void vwp(WTL.aow* p0);
    [DllImport("part.exe")] internal static extern void vwq(WTL.aow* p0);
    [DllImport("part.exe")] internal static extern void vwr(WTL.aow* p0);
    [DllImport("part.exe")] internal static extern void vws(WTL.aow* p0);
    [DllImport("part.exe")] internal static extern void vwt(WTL.aow* p0);
    [DllImport("part.exe")] internal static extern void vxe(std.nv* p0, std.of* p1);
    [DllImport("part.exe")] internal static extern void* vxg(std.of* p0);
    [DllImport("part.exe")] internal static extern void vzi(std.aoh* p0, Object** p1);
    [DllImport("part.exe")] internal static extern void vzj(std.aoi* p0, Object** p1, std.ElementValue* p2);
    [DllImport("part.exe")] internal static extern void waz(ATL.apa* p0);
    [DllImport("part.exe")] internal static extern void xld(bl.__l2.avl* p0, int p1, sbyte* p2, int p3, char* p4);
    [DllImport("part.exe")] internal static extern CLogView.LogInfo* xqd(CLogView.LogInfo* p0, CLogView.LogInfo* p1, CLogView.LogInfo* p2, std.awb* p3);
    [DllImport("part.exe")] internal static extern void xrq(std.axa* p0, uint p1);
    [DllImport("part.exe")] internal static extern void xru(std.axc* p0);
    [DllImport("part.exe")] internal static extern void yee(PoolChunk* p0);
    [DllImport("part.exe")] internal static extern void yff(std.um* p0);
    [DllImport("part.exe")] internal static extern void yhn(std.uv* p0, std.vu* p1);
    [DllImport("part.exe")] internal static extern void yhq(std.uj* p0, std.vr* p1);
    [DllImport("part.exe")] internal static extern std.vr* yic(std.vr* p0);
}
