using System;
using Renmevik.DCPSecurity.Base;

namespace Renmevik.ViewModel.Publisher
{
    /// <summary>
    /// A viewmodel for the information required to create a collection.
    /// </summary>
    public class CollectionCreationInfoViewModel : ViewModelBase, ICollectionCreationInfoViewModel
    {
        private CreateCollectionRequest m_createCollectionRequest;
        private bool m_isValid;

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public CollectionCreationInfoViewModel(long channelId)
        {
            m_createCollectionRequest = new CreateCollectionRequest();
            m_createCollectionRequest.ChannelId = channelId;
            // default access type is limited
            m_createCollectionRequest.CollectionDescription = string.Empty;
            m_createCollectionRequest.CollectionAccessType = CollectionAccessTypeEnum.LimitedAccess;
        }
        #endregion

        #region ICollectionCreationInfoViewModel Members
        /// <summary>
        /// The creation info's collection name property.
        /// </summary>
        public string CollectionName
        {
            get
            {
                return m_createCollectionRequest.CollectionName;
            }
            set
            {
                if (m_createCollectionRequest.CollectionName == value)
                    return;
                m_createCollectionRequest.CollectionName = value;
                EvalValidity();
                RaisePropertyChanged("CollectionName");
            }
        }

        /// <summary>
        /// The creation info's access type property.
        /// </summary>
        public CollectionAccessType AccessType
        {
            get
            {
                return ToAccessType(m_createCollectionRequest.CollectionAccessType);
            }
            set
            {
                if (value == ToAccessType(m_createCollectionRequest.CollectionAccessType))
                    return;
                m_createCollectionRequest.CollectionAccessType = ToAccessType(value);
                RaisePropertyChanged("AccessType");
            }
        }

        /// <summary>
        /// The creation info's description property.
        /// </summary>
        public string Description
        {
            get
            {
                return m_createCollectionRequest.CollectionDescription;
            }
            set
            {
                if (m_createCollectionRequest.CollectionDescription == value)
                    return;
                m_createCollectionRequest.CollectionDescription = value;
                RaisePropertyChanged("Description");
            }
        }

        /// <summary>
        /// The creation info's isCommentable value.
        /// </summary>
        public bool IsCommentable
        {
            get
            {
                return m_createCollectionRequest.IsCommentable;
            }
            set
            {
                if (m_createCollectionRequest.IsCommentable == value)
                    return;
                m_createCollectionRequest.IsCommentable = value;
                RaisePropertyChanged("IsCommentable");
            }
        }

        /// <summary>
        /// Flag that signals whether the creation info is valid,
        /// i.e., a collection can be created with it.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return m_isValid;
            }
            private set
            {
                if (value == m_isValid)
                    return;
                m_isValid = value;
                RaisePropertyChanged("IsValid");
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Internal access to the underlying create request object.
        /// </summary>
        internal CreateCollectionRequest CreateCollectionRequest
        {
            get
            {
                return m_createCollectionRequest;
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Private mapping method between CollectionAccessTypeEnum and CollectionAccessType.
        /// </summary>
        /// <param name="accessType">The source access type.</param>
        /// <returns>The target access type.</returns>
        private CollectionAccessType ToAccessType(CollectionAccessTypeEnum accessType)
        {
            if (accessType == CollectionAccessTypeEnum.LimitedAccess)
                return Publisher.CollectionAccessType.Limited;
            if (accessType == CollectionAccessTypeEnum.PrivateAccess)
                return Publisher.CollectionAccessType.Private;
            if (accessType == CollectionAccessTypeEnum.PublicAccess)
                return Publisher.CollectionAccessType.Public;
            throw new ArgumentOutOfRangeException("CollectionCreationInfoViewModel.ToAccessType");
        }

        /// <summary>
        /// Private inverted mapping method.
        /// See <seealso cref="ToAccessType(CollectionAccessTypeEnum)"/>
        /// </summary>
        /// <param name="accessType">The source access type.</param>
        /// <returns>The target access type.</returns>
        private CollectionAccessTypeEnum ToAccessType(CollectionAccessType accessType)
        {
            if (accessType == CollectionAccessType.Limited)
                return CollectionAccessTypeEnum.LimitedAccess;
            if (accessType == CollectionAccessType.Private)
                return CollectionAccessTypeEnum.PrivateAccess;
            if (accessType == CollectionAccessType.Public)
                return CollectionAccessTypeEnum.PublicAccess;
            throw new ArgumentOutOfRangeException("CollectionCreationInfoViewModel.ToAccessType");
        }

        /// <summary>
        /// Evals the validity of the collection creation information.
        /// </summary>
        private void EvalValidity()
        {
            if (string.IsNullOrEmpty(CollectionName))
            {
                IsValid = false;
                return;
            }
            IsValid = true;
        }
        #endregion
    }
}
