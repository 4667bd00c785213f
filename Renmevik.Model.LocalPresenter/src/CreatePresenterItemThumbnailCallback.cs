/*
 * Callback type that receives a presenter item scene and returns a boolean.
 */
using Renmevik.Model.Presenter;

namespace Renmevik.Model.LocalPresenter
{
    public delegate bool CreatePresenterItemThumbnailCallback(IPresenterItemScene scene);
}
