using Renmevik.Model.Drawing;
using Renmevik.Model.Presenter;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// A document player: the presenter document it plays, its hold on the shared player, and
    /// the lock that keeps the player from reading a drawing while it changes.
    /// </summary>
    public interface IVideoPlayer
    {
        IPresenterItemDocument Document { get; }

        void OpenDocument(IPresenterItemDocument document);

        void CloseDocument();

        /// <summary>
        /// Makes the shared player play this player's document.
        /// </summary>
        void Connect();

        void Disconnect();

        void LockDocument(IObjectBase obj);

        void UnlockDocument(IObjectBase obj);
    }
}
