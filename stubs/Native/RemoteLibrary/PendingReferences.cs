// Placeholders for the managed types that 019's Module1 names from assemblies not yet in the build:
// Renmevik.Component.MiriRia (002: ImageExtractor, MediaPropertiesExtractor) and the Renmevik.Model.Presenter
// interfaces (IPresenterContext.GlobalCacheManager.PresenterItemFactory.CloneMatch_NoGlobalCache). Internal,
// with only what Module1 uses; RemoteLibrary.csproj drops this file for project references once those build.
namespace Renmevik.Component.MiriRia.Impl
{
    internal class ImageExtractor { }
    internal class MediaPropertiesExtractor { }
}

namespace Renmevik.Model.Presenter
{
    internal interface IPresenterItemMatch { }
    internal interface IPresenterItemFactory { IPresenterItemMatch CloneMatch_NoGlobalCache(IPresenterItemMatch document); }
    internal interface IGlobalCacheManager { IPresenterItemFactory PresenterItemFactory { get; } }
    internal interface IPresenterContext { IGlobalCacheManager GlobalCacheManager { get; } }
}
