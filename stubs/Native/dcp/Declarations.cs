// dcp's own native half (dcp: the shell items, property stores, video player and publish jobs of the mixed-mode
// "dcp" DLL): the types its Module1 and managed classes name that only it uses, most under the names the decompiler
// gave them, and the functions they call that are linked into the DLL (C++ runtime, ATL, ZipLib and its own code);
// declared, not run. The shared Windows, C++ runtime and ATL types come with MiriRia (Windows.cs, Cpp.cs, Atl.cs), the
// Windows functions are in WindowsApi.cs, the df_* engine's names in stubs/DFEngine.
using System.Runtime.InteropServices;

struct AtlAllocationA { }
struct AtlAllocationB { }
struct Block16_098 { }
struct Block16_126 { }
struct Block40Holder { }
struct Block40HolderB { }
struct Block40HolderC { }
struct Block40_069 { }
struct ChannelManagerHandle { }
struct ChannelPropertyStoreItem { }
struct CollectionPropertyStoreItem { }
struct ComBstrWrapper { }
struct DCPSessionManager { }
struct DrawingHandle { }
struct EditMeasureHandle { }
struct GlobalCacheListenerHandle { }
struct HandleBlockHolder { }
struct IDCPSessionManagerNative { }
struct KeywordAllocator { }
struct Layout16Block09 { }
struct Layout16Block51 { }
struct Layout16Block52 { }
struct Layout16Block54 { }
struct Layout16Block55 { }
struct LocalShareItemHandle { }
struct LoginViewModelHandle { }
struct ManagedHandleUploadDestination { }
struct ManagedHandleVideoExport { }
struct NativeBlock16Part95 { }
struct NativeBlock24Part122 { }
struct NativeBlock24Part128 { }
struct NativeBlock8Part119 { }
struct NativeHandle8A { }
struct NativeHandle8AB { }
struct NativeHandle8AC { }
struct NativeHandle8AD { }
struct NativeHandle8AE { }
struct NativeHandle8AF { }
struct NativeHandle8AG { }
struct NativeHandle8AH { }
struct NativeHandle8AI { }
struct NativeHandle8AJ { }
struct NativeHandle8AK { }
struct NativeHandle8AL { }
struct NativeHandle8AN { }
struct NativeHandle8B { }
struct NativeHandle8C { }
struct NativeHandle8D { }
struct NativeHandle8E { }
struct NativeHandle8F { }
struct NativeHandle8G { }
struct NativeHandle8H { }
struct NativeHandle8I { }
struct NativeHandle8J { }
struct NativeHandle8L { }
struct NativeHandle8M { }
struct NativeHandle8N { }
struct NativeHandle8O { }
struct NativeHandle8P { }
struct NativeHandle8Q { }
struct NativeHandle8R { }
struct NativeHandle8S { }
struct NativeHandle8T { }
struct NativeHandle8U { }
struct NativeHandle8V { }
struct NativeHandle8W { }
struct NativeHandle8X { }
struct NativeHandle8Y { }
struct NavigatorHandle { }
struct Object { }
struct PIUploadableChannelShellItem { }
struct PIUploadableCollectionShellItem { }
struct PlaybackControlsHandle { }
struct PresenterItemCollectionListerHandle { }
struct PropertyStoreShellItem { }
struct SaveComparisonPublishJob { }
struct SearchViewModelHandle { }
struct SettingsManagerHandle { }
struct ShellItemNameSource { }
struct ShellString { }
struct StdBlock40A { }
struct StdBlock40B { }
struct StdBlock40C { }
struct StdCollectionTypeAllocator { }
struct StdLinkedNodeHead { }
struct StdNodeBase { }
struct StdNodeCast { }
struct StdNodeIterator { }
struct StdNodeList { }
struct StringArrayHandle { }
struct StringHandle { }
struct SystemUIHandlerHandle { }
struct TaggerHandle { }
struct TaggingHandle { }
struct TaggingPanelPublishContext { }
struct TaggingPanelPublishJob { }
struct UiEventHandle { }
struct UploadDestinationHandle { }
struct UploadableChannelHandle { }
struct UploadableChannelListerHandle { }
struct UploadableCollectionHandle { }
struct VideoCompositionExportHandle { }
struct ZipHandle { }
namespace ATL
{
    struct CoStringData { }
    struct FhStringData { }
}
namespace DCPCommon
{
    struct DataRetrieverListenerHolder { }
    struct IPublishContext
    {
        internal enum CollectionType { }
    }
    struct TaggingPanelDownloadContext { }
}
namespace DFShell
{
    struct ShellItemHandle { }
    struct ShellPropertyStore { }
    struct TaggingTemplateBasicShellItem { }
}
namespace EvnoVel
{
    struct AuItem { }
    struct AuStore { }
    struct ChannelItem { }
    struct ChannelStore { }
    struct CollectionItem { }
    struct CollectionStore { }
    struct ItemStore { }
    struct MediaStore { }
    struct PICollectionPropertyStore { }
    struct PICollectionShellItem { }
    struct PIMatchPropertyStore { }
    struct PIMatchShellItem { }
    struct PIMediaShellItem { }
    struct PIScenePropertyStore { }
    struct PISceneShellItem { }
    struct PISectionShellItem { }
    struct PISegmentPropertyStore { }
    struct PISegmentShellItem { }
    struct PIShellItemArray { }
    struct PISubscribedChannel { }
    struct PISubscribedCollection { }
    struct PITaggingTemplateShellItem { }
    struct PropertyStoreStub { }
    struct SectionStore { }
    struct ShellItemStub { }
    struct SubChannelItem { }
    struct SubChannelStore { }
}
namespace NativeLayouts
{
    struct AtlCoAllocator { }
    struct AueBufferHandle { }
    struct AunBufferHandle { }
    struct AurBufferHandle { }
    struct Block16Allocator { }
    struct Block16_081 { }
    struct Block16_082 { }
    struct Block16_083 { }
    struct Block16_084 { }
    struct Block16_109 { }
    struct Block16_110 { }
    struct Block16_111 { }
    struct Block16_112 { }
    struct Block16_132 { }
    struct Block16_133 { }
    struct Block16_134 { }
    struct Block40Allocator { }
    struct Block40_048 { }
    struct Block40_051 { }
    struct Block40_052 { }
    struct Block40_053 { }
    struct Block40_054 { }
    struct Block40_055 { }
    struct Block48Allocator { }
    struct Block48ElementAllocator { }
    struct Block48_076 { }
    struct Block48_077 { }
    struct Block48_078 { }
    struct BufferHolder { }
    struct ByteAllocator { }
    struct CharAllocator { }
    struct ClearableState { }
    struct EgAllocator { }
    struct ElementStorageA { }
    struct ElementStorageB { }
    struct ElementStorageC { }
    struct EpAllocator { }
    struct FgContainer { }
    struct FiBuffer { }
    struct FjBuffer { }
    struct FmPointer { }
    struct FoAllocator { }
    struct FpRange { }
    struct HashContainer { }
    struct HashIterator { }
    struct Layout16Block16 { }
    struct Layout16Block17 { }
    struct Layout16Block18 { }
    struct Layout16Block50 { }
    struct Layout32Block40 { }
    struct Layout40Block121 { }
    struct Layout40Block122 { }
    struct Layout64Block110 { }
    struct Layout64Block111 { }
    struct Layout64Block112 { }
    struct Layout64Block119 { }
    struct Layout64Block120 { }
    struct Layout64Block88 { }
    struct Layout64Block94 { }
    struct Layout64Block95 { }
    struct ListContainer { }
    struct ListIterator { }
    struct MapContainer { }
    struct MapIterator { }
    struct MatchNodeAllocator { }
    struct MatchNodeContainer { }
    struct NativeBlock16A { }
    struct NativeBlock16Part01 { }
    struct NativeBlock16Part06 { }
    struct NativeBlock16Part100 { }
    struct NativeBlock16Part70 { }
    struct NativeBlock16Part75 { }
    struct NativeBlock16Part76 { }
    struct NativeBlock16Part80 { }
    struct NativeBlock16Part82 { }
    struct NativeBlock16Part83 { }
    struct NativeBlock16Part84 { }
    struct NativeBlock16Part85 { }
    struct NativeBlock16Part87 { }
    struct NativeBlock16Part88 { }
    struct NativeBlock16Part89 { }
    struct NativeBlock16Part90 { }
    struct NativeBlock16Part91 { }
    struct NativeBlock16Part92 { }
    struct NativeBlock16Part93 { }
    struct NativeBlock16Part94 { }
    struct NativeBlock16Part97 { }
    struct NativeBlock16Part98 { }
    struct NativeBlock16Part99 { }
    struct NativeBlock24A { }
    struct NativeBlock24B { }
    struct NativeBlock24C { }
    struct NativeBlock24E { }
    struct NativeBlock24F { }
    struct NativeBlock24Part123 { }
    struct NativeBlock24Part124 { }
    struct NativeBlock24Part129 { }
    struct NativeBlock24Part131 { }
    struct NativeBlock24Part132 { }
    struct NativeBlock24Part133 { }
    struct NativeBlock24Part134 { }
    struct NativeBlock40Part64 { }
    struct NativeBlock40Part73 { }
    struct NativeBlock48Part07 { }
    struct NativeBlock64Part65 { }
    struct NativeString { }
    struct NativeStringAllocator { }
    struct NodeAllocator40 { }
    struct NodeAllocatorA { }
    struct NodeAllocatorB { }
    struct NodeAllocatorC { }
    struct NodeContainerA { }
    struct NodeContainerB { }
    struct NodeContainerC { }
    struct NodeStorageAllocator48 { }
    struct OdBlockHandle { }
    struct OgHandle { }
    struct OhHandle { }
    struct OiHandle { }
    struct OverlayCallback { }
    struct PlaceholderState { }
    struct ReleasableBlock { }
    struct ReleasableStorage { }
    struct SequenceAllocatorSource { }
    struct SequenceContainer { }
    struct SequenceIterator { }
    struct SequenceNodeAllocator { }
    struct SetContainer { }
    struct SetIterator { }
    struct SharedElementStorage { }
    struct StringValue
    {
        internal struct _Bxty { }
    }
    struct VectorContainer { }
    struct VectorIterator { }
    struct WideStringBlock { }
    struct WrappedNodeHolder { }
    struct WrappedPointerHolder { }
    struct _Container_base0 { }
    struct pl { }
    struct pr { }
    struct pu { }
    struct px { }
    struct pz { }
    struct qb { }
    struct qd { }
    struct qf { }
    struct qh { }
    struct ql { }
    struct qn { }
    struct qp { }
    struct qr { }
    struct qt { }
    struct qv { }
    struct qx { }
    struct qz { }
    struct rb { }
    struct re { }
    struct rf { }
    struct rg { }
    struct rh { }
    struct ri { }
    struct rj { }
    struct rk { }
    struct rl { }
    struct rm { }
    struct ro { }
    struct rp { }
    struct rq { }
    struct rr { }
    struct rs { }
    struct rt { }
    struct ru { }
    struct rv { }
    struct ry { }
}
namespace Renmevik.CoreDOM
{
    struct IDocument { }
}
namespace Renmevik.Library.Native
{
    struct Keyword { }
}
namespace Standard
{
    struct CriticalSection { }
    struct DfHandle { }
    struct FfHandle { }
    struct IAsyncResult { }
    struct IUIHandler { }
}
namespace WTL
{
    struct CursorHandle { }
    struct GdiObjectHandle { }
    struct IconHandle { }
    struct ImageListHolder { }
    struct ShellIconHandle { }
}
// The engine's source cache as dcp names it (the stand-in's own is df_CorePlayer.ISourceCache; MiriRia uses both
// namespaces, so this name stays out of stubs/DFEngine).
namespace df_ChannelIO
{
    struct ISourceCache { }
}
namespace dcp
{
    struct ManagedVideoPlayer { }
}
namespace msclr
{
    struct AdapterPtr { }
    struct GlobalCacheListenerAutoHandle { }
    struct LocalOrganizerAutoHandle { }
    struct LoginViewModelPtr { }
    struct RemoteOrganizerAutoHandle { }
    struct SimpleUploaderPtr { }
    struct SystemUIHandlerPtr { }
    struct TaggerHandleWrapper { }
    struct UserSubscriptionsAutoHandle { }
    struct VideoComponentFactoryPtr { }
}

internal unsafe partial class Module1
{
    // The module's data: the shell's title property key (propkey.h) and the copy it keeps.
    internal static _tagpropertykey PKEY_Title;
    internal static _tagpropertykey titlePropertyKey;

    // The C++ runtime, ATL and ZipLib code linked into the DLL.
    [DllImport("dcp.dll")] internal static extern void* @new(ulong p0);
    [DllImport("dcp.dll")] internal static extern void delete(void* p0, ulong p1);
    [DllImport("dcp.dll")] internal static extern void _atexit_m(delegate*<void> p0);
    [DllImport("dcp.dll")] internal static extern void* AllocateAligned(ulong p0);
    [DllImport("dcp.dll")] internal static extern void* AllocateHeadElement(NativeLayouts.Block48Allocator* p0);
    [DllImport("dcp.dll")] internal static extern void* AllocateHeadNode(NativeLayouts.NodeStorageAllocator48* p0);
    [DllImport("dcp.dll")] internal static extern void* AllocateLargeBlock(ulong p0);
    [DllImport("dcp.dll")] internal static extern void* AllocateManuallyAligned(ulong p0);
    [DllImport("dcp.dll")] internal static extern void AtlThrow(int p0);
    [DllImport("dcp.dll")] internal static extern int CloseZipArchive(ZipLib.HZIP__* p0);
    [DllImport("dcp.dll")] internal static extern int CreateSessionManagerInstance(Standard.IUIHandler* p0, char* p1, char* p2, char* p3, char* p4, _GUID* p5, char* p6, char** p7, int p8, char* p9, bool p10, char* p11, char* p12, df_ChannelIO.ISourceCache* p13, IDCPSessionManagerNative** p14);
    [DllImport("dcp.dll")] internal static extern void DestroyDataRetrieverListenerHolder(DCPCommon.DataRetrieverListenerHolder* p0);
    [DllImport("dcp.dll")] internal static extern void DestroyFgContents(NativeLayouts.FgContainer* p0);
    [DllImport("dcp.dll")] internal static extern void DestroyLwSet(NativeLayouts.Layout64Block120* p0);
    [DllImport("dcp.dll")] internal static extern void DestroyMaSet(NativeLayouts.Layout64Block119* p0);
    [DllImport("dcp.dll")] internal static extern void DestroyNativeWString(NativeLayouts.Layout64Block95* p0);
    [DllImport("dcp.dll")] internal static extern void EraseTreeNodes(Layout16Block09* p0);
    [DllImport("dcp.dll")] internal static extern int FindShellItem(Renmevik.Model.Presenter.IPresenterItemMatch p0, void* p1, IShellItem** p2);
    [DllImport("dcp.dll")] internal static extern bool IsZipArchiveOpen(ZipLib.HZIP__* p0);
    [DllImport("dcp.dll")] internal static extern ATL.ATLSTRINGRESOURCEIMAGE* LoadAtlStringResourceImage(HINSTANCE__* p0, HRSRC__* p1, uint p2);
    [DllImport("dcp.dll")] internal static extern void OnProcessExit();
    [DllImport("dcp.dll")] internal static extern int OpenZipArchive(ZipLib.HZIP__* p0);
    [DllImport("dcp.dll")] internal static extern int OpenZipFileW(char* p0, sbyte* p1, ZipLib.HZIP__** p2);
    [DllImport("dcp.dll")] internal static extern void OperatorDelete(void* p0, ulong p1);
    [DllImport("dcp.dll")] internal static extern void* OperatorNew(ulong p0);
    [DllImport("dcp.dll")] internal static extern void ReleaseAtlStringData(long p0);
    [DllImport("dcp.dll")] internal static extern void ReleaseBufferValue(ulong p0);
    [DllImport("dcp.dll")] internal static extern void ReleaseContainerStorage(NativeLayouts.NativeBlock24Part133* p0);
    [DllImport("dcp.dll")] internal static extern void ReleaseDtStorage(NativeLayouts.NativeBlock24Part131* p0);
    [DllImport("dcp.dll")] internal static extern void ReleaseDwStorage(NativeLayouts.NativeBlock24Part124* p0);
    [DllImport("dcp.dll")] internal static extern void ReleaseEfStorage(NativeLayouts.NativeBlock24A* p0);
    [DllImport("dcp.dll")] internal static extern void ReleaseEkStorage(NativeLayouts.NativeBlock24B* p0);
    [DllImport("dcp.dll")] internal static extern void ReleaseElementStorageA(NativeLayouts.ElementStorageA* p0);
    [DllImport("dcp.dll")] internal static extern void ReleaseElementStorageB(NativeLayouts.ElementStorageB* p0);
    [DllImport("dcp.dll")] internal static extern void ReleaseElementStorageC(NativeLayouts.ElementStorageC* p0);
    [DllImport("dcp.dll")] internal static extern void ReleaseFpRange(NativeLayouts.FpRange* p0, NativeLayouts.FoAllocator* p1);
    [DllImport("dcp.dll")] internal static extern void ReleaseGdHandle(NativeLayouts.Layout16Block16* p0);
    [DllImport("dcp.dll")] internal static extern void ReleaseLayout16Block17(NativeLayouts.Layout16Block17* p0);
    [DllImport("dcp.dll")] internal static extern void ReleaseLayout16Block18(NativeLayouts.Layout16Block18* p0);
    [DllImport("dcp.dll")] internal static extern void ReleaseLinkedNodeLayout(NativeLayouts.Layout64Block120* p0);
    [DllImport("dcp.dll")] internal static extern void ReleaseSequenceNodes(NativeLayouts.SequenceContainer* p0, NativeLayouts.SequenceNodeAllocator* p1);
    [DllImport("dcp.dll")] internal static extern void ReleaseSharedElementStorage(NativeLayouts.SharedElementStorage* p0);
    [DllImport("dcp.dll")] internal static extern void ReleaseStorage(NativeLayouts.ReleasableStorage* p0);
    [DllImport("dcp.dll")] internal static extern void ReleaseStringData(long p0);
    [DllImport("dcp.dll")] internal static extern void ResetFiberState();
    [DllImport("dcp.dll")] internal static extern void TakeNativeStringContents(NativeLayouts.NativeString* p0, NativeLayouts.NativeString* p1);
    [DllImport("dcp.dll")] internal static extern void ThrowBadArrayLength();
    [DllImport("dcp.dll")] internal static extern void ThrowHResult(int p0);
    [DllImport("dcp.dll")] internal static extern void ThrowLengthError();
    [DllImport("dcp.dll")] internal static extern void TidyListNodes(NativeBlock24Part128* p0);
    [DllImport("dcp.dll")] internal static extern void TidyNativeString(NativeLayouts.NativeString* p0);
    [DllImport("dcp.dll")] internal static extern void TidyNodeList(StdNodeList* p0, StdNodeBase* p1);
    [DllImport("dcp.dll")] internal static extern void TidyVectorRange(NativeBlock24Part122* p0);
    [DllImport("dcp.dll")] internal static extern int ZipAdd(ZipLib.HZIP__* p0, char* p1, char* p2);
    [DllImport("dcp.dll")] internal static extern int ZipAdd(ZipLib.HZIP__* p0, char* p1, void* p2, uint p3);

    // The video player's still-shot handler, which TaggerViewModelEventListener calls (no line shows its own name).
    [DllImport("dcp.dll")] internal static extern void OnStillShotTaken(dcp.ManagedVideoPlayer* p0);

    // The native half's own functions, under the names the decompiler gave them.
    [DllImport("dcp.dll")] internal static extern void gxl();
    [DllImport("dcp.dll")] internal static extern void* hhn(ulong p0);
    [DllImport("dcp.dll")] internal static extern void hwi(ulong p0);
    [DllImport("dcp.dll")] internal static extern DFShell.TaggingTemplateBasicShellItem* krg(DFShell.TaggingTemplateBasicShellItem* p0, Renmevik.Library.Base.TaggingTemplateBasic p1);
    [DllImport("dcp.dll")] internal static extern int jfi(Renmevik.Model.Presenter.IPresenterItemScene p0, long p1, IShellItem** p2);
    [DllImport("dcp.dll")] internal static extern int jji(Renmevik.Model.Presenter.IPresenterItemSegment p0, long p1, IShellItem** p2);
    [DllImport("dcp.dll")] internal static extern int jmk(Renmevik.Model.Presenter.IPresenterItemMatch p0, long p1, IShellItem** p2);
    [DllImport("dcp.dll")] internal static extern void khd(SaveComparisonPublishJob* p0, Renmevik.Model.Presenter.IPresenterItemMatch p1);
    [DllImport("dcp.dll")] internal static extern void khe(SaveComparisonPublishJob* p0);
    [DllImport("dcp.dll")] internal static extern void khf(SaveComparisonPublishJob* p0);
    [DllImport("dcp.dll")] internal static extern void knh(NativeLayouts.Layout64Block94* p0);
    [DllImport("dcp.dll")] internal static extern void kvg(dcp.ManagedVideoPlayer* p0, NativeLayouts.NativeString* p1);
    [DllImport("dcp.dll")] internal static extern void ler(dcp.ManagedVideoPlayer* p0, bool p1);
    [DllImport("dcp.dll")] internal static extern void lma(NativeLayouts.NativeBlock24Part134* p0);
    [DllImport("dcp.dll")] internal static extern void lmb(NativeLayouts.Layout64Block88* p0);
    [DllImport("dcp.dll")] internal static extern void lmc(NativeLayouts.NativeBlock24Part129* p0);
    [DllImport("dcp.dll")] internal static extern void lmd(NativeLayouts.NativeBlock24F* p0);
    [DllImport("dcp.dll")] internal static extern void lmi(NativeLayouts.NativeBlock24C* p0);
    [DllImport("dcp.dll")] internal static extern void loj(NativeLayouts.Layout64Block112* p0);
    [DllImport("dcp.dll")] internal static extern void lok(NativeLayouts.Layout64Block111* p0);
    [DllImport("dcp.dll")] internal static extern void lol(NativeLayouts.Layout64Block110* p0);
    [DllImport("dcp.dll")] internal static extern void lub(NativeLayouts.rb* p0, NativeLayouts.re* p1);
    [DllImport("dcp.dll")] internal static extern void lud(NativeLayouts.qz* p0, NativeLayouts.rf* p1);
    [DllImport("dcp.dll")] internal static extern void luf(NativeLayouts.qx* p0, NativeLayouts.rg* p1);
    [DllImport("dcp.dll")] internal static extern void luh(NativeLayouts.qv* p0, NativeLayouts.rh* p1);
    [DllImport("dcp.dll")] internal static extern void luj(NativeLayouts.qt* p0, NativeLayouts.ri* p1);
    [DllImport("dcp.dll")] internal static extern void lul(NativeLayouts.qr* p0, NativeLayouts.rj* p1);
    [DllImport("dcp.dll")] internal static extern void lun(NativeLayouts.qp* p0, NativeLayouts.rk* p1);
    [DllImport("dcp.dll")] internal static extern void lup(NativeLayouts.qn* p0, NativeLayouts.rl* p1);
    [DllImport("dcp.dll")] internal static extern void lur(NativeLayouts.ql* p0, NativeLayouts.rm* p1);
    [DllImport("dcp.dll")] internal static extern void lut(NativeLayouts.qh* p0, NativeLayouts.ro* p1);
    [DllImport("dcp.dll")] internal static extern void luv(NativeLayouts.qf* p0, NativeLayouts.rp* p1);
    [DllImport("dcp.dll")] internal static extern void lux(NativeLayouts.qd* p0, NativeLayouts.rq* p1);
    [DllImport("dcp.dll")] internal static extern void luz(NativeLayouts.qb* p0, NativeLayouts.rr* p1);
    [DllImport("dcp.dll")] internal static extern void lvb(NativeLayouts.pz* p0, NativeLayouts.rs* p1);
    [DllImport("dcp.dll")] internal static extern void lvd(NativeLayouts.px* p0, NativeLayouts.rt* p1);
    [DllImport("dcp.dll")] internal static extern void lvf(NativeLayouts.pu* p0, NativeLayouts.ru* p1);
    [DllImport("dcp.dll")] internal static extern void lvh(NativeLayouts.pr* p0, NativeLayouts.rv* p1);
    [DllImport("dcp.dll")] internal static extern void lvj(NativeLayouts.pl* p0, NativeLayouts.ry* p1);
}

// The native clean-up that LoadMatchUserState's Dispose calls.
internal partial class LoadMatchUserState
{
    [DllImport("dcp.dll")] private static extern void nym();
}
