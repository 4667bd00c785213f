// Opaque native types of the OnAir uploader program itself (OnAir, Standard, MVVM), shared by 018_part and
// 019_RemoteLibrary; declared, not run. Fields only where the code reads one.

struct ILibraryItemFactory { }
struct NetworkInformationHandler { }
namespace OnAir
{
    struct AddInLabelExtractor { }
    struct CMainFrame { }
    struct COptionsPagePublishing { }
    struct CStatusView
    {
        internal struct CMyBitmapButton { }
    }
    struct CUploaderView { }
    struct ConfigPage { }
    struct ItemPane { }
    struct LoginPage { }
    namespace Model
    {
        enum ItemState { }
        struct Match { }
        struct Media
        {
            internal struct Keyword { }
        }
        struct MediaGroup { }
    }
    struct Pipeline { }
    struct PipelineLoader { }
    struct PipelineLoaderState { }
    namespace PlugIn
    {
        struct AddIn { }
        struct IAddInInstaller { }
        struct ILabelExtractor { }
        namespace LabelExtractorFactory
        {
            struct FactoryEntry { }
            struct Options { }
        }
        struct Version { }
    }
    struct Scanner { }
    namespace StringBlockOwner
    {
        namespace __l14
        {
            struct StringBlock { }
        }
    }
    struct UIHandler { }
    struct UploaderViewModel { }
    struct WorkerController
    {
        internal struct Listener { }
    }
}
struct ShellString { }
namespace Standard
{
    struct BufferHolder { }
    struct CComObjectRootBase { }
    struct CharRange { }
    struct CriticalSection { }
    struct Dispatcher { }
    struct DispatcherBase { }
    struct DispatcherWindow { }
    struct Event { }
    struct IAsyncCallback { }
    struct IAsyncResult { }
    struct IUIHandler { }
    namespace LayoutHelpersBase
    {
        struct DataItem { }
    }
    struct PipeBuffer { }
    struct SecondDispatcherWindow { }
    struct StringKey { }
    struct Thread { }
    struct TimeToStringFormat { }
    struct TypeInfoStub { }
    struct UnsupportedReporter { }
    struct WorkQueue { }
}
struct check_failed { }
