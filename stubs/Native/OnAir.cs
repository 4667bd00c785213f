// Opaque native types of the OnAir uploader program itself (OnAir, Standard, MVVM), shared by part and
// RemoteLibrary; declared, not run. Fields only where the code reads one.

public struct ILibraryItemFactory { }
public struct NetworkInformationHandler { }
namespace OnAir
{
    public struct AddInLabelExtractor { }
    public struct CMainFrame { }
    public struct COptionsPagePublishing { }
    public struct CStatusView
    {
        internal struct CMyBitmapButton { }
    }
    public struct CUploaderView { }
    public struct ConfigPage { }
    public struct ItemPane { }
    public struct LoginPage { }
    namespace Model
    {
        public enum ItemState { }
        public struct Match { }
        public struct Media
        {
            internal struct Keyword { }
        }
        public struct MediaGroup { }
    }
    public struct Pipeline { }
    public struct PipelineLoader { }
    public struct PipelineLoaderState { }
    namespace PlugIn
    {
        public struct AddIn { }
        public struct IAddInInstaller { }
        public struct ILabelExtractor { }
        namespace LabelExtractorFactory
        {
            public struct FactoryEntry { }
            public struct Options { }
        }
        public struct Version { }
    }
    public struct Scanner { }
    namespace StringBlockOwner
    {
        namespace __l14
        {
            public struct StringBlock { }
        }
    }
    public struct UIHandler { }
    public struct UploaderViewModel { }
    public struct WorkerController
    {
        internal struct Listener { }
    }
}
public struct ShellString { }
namespace Standard
{
    public struct BufferHolder { }
    public struct CComObjectRootBase { }
    public struct CharRange { }
    public struct CriticalSection { }
    public struct Dispatcher { }
    public struct DispatcherBase { }
    public struct DispatcherWindow { }
    public struct Event { }
    public struct IAsyncCallback { }
    public struct IAsyncResult { }
    public struct IUIHandler { }
    namespace LayoutHelpersBase
    {
        public struct DataItem { }
    }
    public struct PipeBuffer { }
    public struct SecondDispatcherWindow { }
    public struct StringKey { }
    public struct Thread { }
    public struct TimeToStringFormat { }
    public struct TypeInfoStub { }
    public struct UnsupportedReporter { }
    public struct WorkQueue { }
}
public struct check_failed { }
