/*
 * Declares callbacks for changes in the cloud library: four take an IPresenterItemMatch for a
 * document that was created, modified, moved or deleted, and three take an
 * IPresenterItemCollection for a collection that was created, modified or deleted.
 */
using Renmevik.Model.Presenter;

namespace Renmevik.Library.Synchronization
{
    public interface ICloudLibraryAction
    {
        void DocumentCreated(IPresenterItemMatch matchCreated);
        void DocumentModified(IPresenterItemMatch matchModified);
        void DocumentMoved(IPresenterItemMatch matchMoved);
        void DocumentDeleted(IPresenterItemMatch matchDeleted);
        void CollectionCreated(IPresenterItemCollection collectionCreated);
        void CollectionModified(IPresenterItemCollection collectionModified);
        void CollectionDeleted(IPresenterItemCollection collectionDeleted);
    }
}
