namespace Renmevik.ViewModel.Publisher
{
    using System.ComponentModel;

    using Renmevik.Library.Base;
    using Renmevik.DCPSecurity.Base;

    /// <summary>
    /// Enumerate the collection access types
    /// </summary>
    public enum CollectionAccessType
    {
        Public,
        
        /// <summary>
        /// Requires the member to be subscribed at the channel.
        /// </summary>
        Limited,
        /// <summary>
        /// Requires the member to be invited to the targetted collection
        /// </summary>
        Private
    };

    /// <summary>
    /// View Model for creating a new personal access within a channel (a new named user)
    /// or for managing the new guest (send a call back url, ...)
    /// </summary>
    public interface IPersonalAccessCreationInfoViewModel : System.ComponentModel.INotifyPropertyChanged, IViewModelBase
    {
        #region Public Properties

        /// <summary>
        /// Get/set member email
        /// </summary>
        string MemberEmail { get; set; }

        /// <summary>
        /// Gets the email validator
        /// </summary>
        Renmevik.Common.ISyntaxValidator EmailValidator { get; }

        /// <summary>
        /// Gets/sets the member name
        /// </summary>
        string MemberName { get; set; }

        /// <summary>
        /// Gets or sets the member's associated keywords
        /// </summary>
        string MemberKeywords { get; set; }

        /// <summary>
        /// Gets a value indicating whether the content is valid for the given syntax
        /// </summary>
        bool IsValid { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Reset the information
        /// </summary>
        void Reset();
        
        #endregion
    }
}
