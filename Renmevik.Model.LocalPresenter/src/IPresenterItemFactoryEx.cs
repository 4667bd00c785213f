/*
 * Builds presenter scenes from library scenes and maps presenter matches, scenes and segments back
 * to their library document, scene or segment.
 */
using Renmevik.Library;
using Renmevik.Model.Presenter;

namespace Renmevik.Model.LocalPresenter
{
    public interface IPresenterItemFactoryEx
    {
        IPresenterItemScene CreateScene(IScene libraryScene);
        IDocument GetLibraryDocument(IPresenterItemMatch match);
        IScene GetLibraryScene(IPresenterItemScene scene);
        ISegment GetLibrarySegment(IPresenterItemSegment segment);
    }
}
