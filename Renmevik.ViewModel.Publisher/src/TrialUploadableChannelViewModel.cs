/*
 * Represents a personal channel in trial form for the upload destination list. It wraps a
 * PersonalChannelViewModel that it creates and owns, passes the channel logo through from it, and
 * reports itself as a trial proxy that cannot be uploaded to, with no collection lister and a
 * fixed id and name. Disposal logs, disposes the wrapped view model, then runs the base cleanup.
 */
using Renmevik.Component.ReporterLib;
using Renmevik.Model.Session;

namespace Renmevik.ViewModel.Publisher
{
    public class TrialUploadableChannelViewModel : DisposableViewModelBase, IPersonalChannelViewModelProvider, IUploadableChannelViewModel
    {
        #region Private Members

        private PersonalChannelViewModel m_personalChannelViewModel;

        #endregion

        #region Construction

        public TrialUploadableChannelViewModel(IPersonalChannel personalChannel)
        {
            m_personalChannelViewModel = new PersonalChannelViewModel(personalChannel);
        }

        #endregion

        #region DisposableViewModelBase Overrides

        protected override void DisposeDerived()
        {
            LogHelper.LogVerbose(SystemUIHandler, "Disposing TrialUploadableChannelViewModel");
            // The wrapped view model was created in the constructor, so this instance is the one
            // that disposes it.
            m_personalChannelViewModel.Dispose();

            base.DisposeDerived();
        }

        #endregion

        #region IPersonalChannelViewModelProvider

        public IPersonalChannelViewModel PersonalChannelViewModel
        {
            get
            {
                return m_personalChannelViewModel;
            }
        }

        #endregion IPersonalChannelViewModelProvider

        #region IUploadableChannelViewModel

        public bool IsTrialProxy
        {
            get { return true; }
        }

        public string ChannelLogoUrl
        {
            get { return m_personalChannelViewModel.ChannelLogoUrl; }
        }

        public bool CanUploadTo
        {
            // Always false, so any check on CanUploadTo, such as the one before a tagging template
            // upload starts, rejects this channel as a destination.
            get { return false; }
        }

        public void LoadPropertiesAsync()
        {
            // nop
        }

        public IUploadableCollectionListerViewModel UploadableCollectionListViewModel
        {
            get
            {
                return null;
            }
        }

        public long Id
        {
            // Fixed at long.MinValue instead of being read from the wrapped personal channel.
            get { return long.MinValue; }
        }

        public string Name
        {
            get { return Resources.PublisherViewModelStrings.IDS_CHANNEL_PERSONAL; }
        }

        internal UploadableCollectionListerViewModel UploadableCollectionLister
        {
            get
            {
                return null;
            }
        }
        #endregion
    }
}
