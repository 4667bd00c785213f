// Placeholders for the managed types that 019's Module1 names from an assembly not yet in the build:
// Renmevik.Component.MiriRia (002: ImageExtractor, MediaPropertiesExtractor). Internal, with only what Module1
// uses; RemoteLibrary.csproj drops this file for a project reference once 002 builds.
namespace Renmevik.Component.MiriRia.Impl
{
    internal class ImageExtractor { }
    internal class MediaPropertiesExtractor { }
}
