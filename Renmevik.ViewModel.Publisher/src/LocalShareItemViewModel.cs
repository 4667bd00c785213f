namespace Renmevik.ViewModel.Publisher
{
    using Renmevik.Library.Base;
    using Renmevik.Model.Presenter;
    using System.ComponentModel;
    /// <summary>
    /// Enumerate the difference status of the local shared match
    /// </summary>
    public enum State
    {
        Content_InvalidItem,
        Content_NotRetrieved,
        Content_Retrieving,
        Content_NeverPublished,
        Content_Available,
        Content_Missing,
        Content_NoAccessRight,
        Content_RetrievalError,
        Content_NotInSyncSpace,
        Content_NotSynchedYet
    }

    /// <summary>
    /// Enumerate the different action of share
    /// </summary>
    public enum LinkToShare
    {
        SyncedItem,
        PublishedItem,
        RemoteItem
    }

    /// <summary>
    /// Interface for local share document
    /// </summary>
    public interface ILocalShareItem: INotifyPropertyChanged
    {
        /// <summary>
        /// Gets and sets the item to share
        /// </summary>
        IPresenterItem PresenterItem { get; set; }

        /// <summary>
        /// Gets and sets the name of the presenter item
        /// </summary>
        string ItemName { get; set; }

        /// <summary>
        /// Gets and sets the linkToShare property when it is selected
        /// </summary>
        LinkToShare LinkToShare { get; set; }

        /// <summary>
        /// Gets a value indicating the shareability of the local document
        /// </summary>
        State Status { get; }

        /// <summary>
        /// Gets a value indicating whether we can share the local document
        /// </summary>
        bool CanShare { get; }

        /// <summary>
        /// Gets the item's share code
        /// </summary>
        string ShareCode { get; }

        /// <summary>
        /// Gets the item's thumbnail url if available
        /// </summary>
        string ThumbnailUrl { get; }

        /// <summary>
        /// Gets the item's remote content reference if one
        /// </summary>
        DCPReference RemoteContentReference { get; }
    }
}
