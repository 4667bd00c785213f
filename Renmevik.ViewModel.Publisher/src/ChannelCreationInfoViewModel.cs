/*
 * A view model that holds one channel-creation request and keeps a single IsValid flag in step
 * with it. The name, collection name and audience setters write into the shared
 * CreateChannelRequest, update the matching length validator where there is one, rerun
 * EvalValidity and then raise change notifications. The audience is stored as an upper-case
 * two-letter region code and is mapped to and from region display names through a sorted
 * dictionary, built on first use from every specific culture's region. Client app info is cached
 * in a static shared by all instances and is filled from AccountInfoViewModel when empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

using Renmevik.Common;
using Renmevik.DCPSecurity.Base;
using Renmevik.ViewModel;
using Renmevik.ViewModel.Publisher.Resources;


namespace Renmevik.ViewModel.Publisher
{
    /// <summary>
    /// CreateChannel ViewModel
    /// </summary>
    public class ChannelCreationInfoViewModel : ViewModelBase, IChannelCreationInfoViewModel
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public ChannelCreationInfoViewModel()
        {
            // The request is created first because the validators and every property below read
            // from or write to it.
            m_channelCreationInfo = new CreateChannelRequest();
            // Reading gClientAppInfo may fill the static cache from AccountInfoViewModel if it is
            // still null.
            m_channelCreationInfo.ClientAppInfo = gClientAppInfo;
            m_channelCreationInfo.DefaultCollectionName = PublisherViewModelStrings.IDS_CHANNEL_DEFAULTCOLLECTION;

            m_channelNameValidator = new SyntaxValidator();
            m_channelNameValidator.AddRule(new SyntaxRule(@"^.{1,50}$", PublisherViewModelStrings.IDS_CHANNELNAME_LENGTH));

            m_collectionNameValidator = new SyntaxValidator();
            m_collectionNameValidator.AddRule(new SyntaxRule(@"^.{1,50}$", PublisherViewModelStrings.IDS_COLLECTIONNAME_LENGTH));
            // The collection validator is seeded directly because the property setter is not used
            // here, while the channel name validator gets no input until ChannelName is set.
            m_collectionNameValidator.Input = m_channelCreationInfo.DefaultCollectionName;

            // Try to locate the audience code for the current culture
            try
            {
                // If the region lookup or the AudienceCode setter throws, for example because the
                // code is not among the supported values, the empty catch leaves the audience
                // unset and IsValid stays false.
                RegionInfo region = new RegionInfo(CultureInfo.CurrentUICulture.Name);
                // For a UI culture of "fr-CA" this yields "CA", which the AudienceCode setter
                // checks against the dictionary values.
                AudienceCode = region.TwoLetterISORegionName.ToUpper();
            }
            catch
            {
            }
        }

        #endregion

        #region IChannelCreationInfoViewModel Members

        public string ChannelName
        {
            get
            {
                return m_channelCreationInfo.ChannelName;
            }
            set
            {
                if (m_channelCreationInfo.ChannelName == value)
                    return; // no change

                m_channelCreationInfo.ChannelName = value;
                // The validator input must be updated before EvalValidity, because EvalValidity
                // reads the validator's IsValid.
                m_channelNameValidator.Input = value;

                EvalValidity();

                RaisePropertyChanged("ChannelName");
            }
        }

        public ISyntaxValidator ChannelNameValidator
        {
            get
            {
                return m_channelNameValidator;
            }
        }

        public string DefaultCollectionName
        {
            get
            {
                return m_channelCreationInfo.DefaultCollectionName;
            }
            set
            {
                if (m_channelCreationInfo.DefaultCollectionName == value)
                    return; // no change

                m_channelCreationInfo.DefaultCollectionName = value;
                m_collectionNameValidator.Input = value;

                EvalValidity();

                RaisePropertyChanged("DefaultCollectionName");
            }
        }

        public ISyntaxValidator CollectionNameValidator
        {
            get
            {
                return m_collectionNameValidator;
            }
        }

        public string Description
        {
            get
            {
                return m_channelCreationInfo.ChannelDescription;
            }
            set
            {
                if (m_channelCreationInfo.ChannelDescription == value)
                    return; // no change

                m_channelCreationInfo.ChannelDescription = value;

                RaisePropertyChanged("Description");
            }
        }

        public string[] SupportedAudience
        {
            get
            {
                // Returns display names in the dictionary's sorted key order, and the Audience
                // setter accepts them back.
                return SupportedAudienceCodes.Keys.ToArray();
            }
        }

        public string Audience
        {
            get
            {
                // Finds the display name by a linear reverse lookup on the code and returns null
                // when the stored code is unset or not supported.
                if (!SupportedAudienceCodes.ContainsValue(m_channelCreationInfo.TwoLetterISOCountryCode))
                    return null;

                foreach (KeyValuePair<string, string> supportedAudience in SupportedAudienceCodes)
                    if (supportedAudience.Value == m_channelCreationInfo.TwoLetterISOCountryCode)
                        return supportedAudience.Key;

                return null;
            }
            set
            {
                // Takes a display name, such as the one mapped to "CA", and throws for any name
                // that is not a key.
                if (!SupportedAudienceCodes.ContainsKey(value))
                    throw new ArgumentOutOfRangeException();

                if (SupportedAudienceCodes[value] == m_channelCreationInfo.TwoLetterISOCountryCode)
                    return; // no change

                m_channelCreationInfo.TwoLetterISOCountryCode = SupportedAudienceCodes[value];

                EvalValidity();

                RaisePropertyChanged("Audience");

                // also raise change event on AudienceCode since it is linked
                RaisePropertyChanged("AudienceCode");
            }
        }

        public string AudienceCode
        {
            get
            {
                if (!SupportedAudienceCodes.ContainsValue(m_channelCreationInfo.TwoLetterISOCountryCode))
                    return null;

                return m_channelCreationInfo.TwoLetterISOCountryCode;
            }
            set
            {
                // The match is exact and case-sensitive, so "ca" throws while "CA" is accepted.
                if (!SupportedAudienceCodes.ContainsValue(value))
                    throw new ArgumentOutOfRangeException();

                if (value == m_channelCreationInfo.TwoLetterISOCountryCode)
                    return; // no change

                m_channelCreationInfo.TwoLetterISOCountryCode = value;

                EvalValidity();

                RaisePropertyChanged("Audience");

                // also raise change event on AudienceCode since it is linked
                RaisePropertyChanged("AudienceCode");
            }
        }

        public static ClientAppInfo gClientAppInfo
        {
            get
            {
                // A null result from AccountInfoViewModel is not cached, so the next read tries
                // again.
                if (g_clientAppInfo == null)
                    g_clientAppInfo = AccountInfoViewModel.gClientAppInfo;

                return g_clientAppInfo;
            }
            set
            {
                g_clientAppInfo = value;
            }
        }

        public ClientAppInfo ClientAppInfo
        {
            get
            {
                return m_channelCreationInfo.ClientAppInfo;
            }
            set
            {
                // This changes only this request, not the static gClientAppInfo cache used by
                // later instances.
                if (m_channelCreationInfo.ClientAppInfo == value)
                    return; // no change

                m_channelCreationInfo.ClientAppInfo = value;

                RaisePropertyChanged("ClientAppInfo");
            }
        }

        public bool IsValid
        {
            get
            {
                return m_isValid;
            }
            // The setter is private, so only EvalValidity changes it, and a notification is raised
            // only when the value flips.
            private set
            {
                if (m_isValid == value)
                    return; // no change

                m_isValid = value;
                RaisePropertyChanged("IsValid");
            }
        }

        #endregion

        #region Internal properties

        /// <summary>
        /// Gets the channel creation info
        /// </summary>
        internal CreateChannelRequest ChannelCreationInfo
        {
            get
            {
                // Returns the live request object, so changes made through it skip the setters,
                // their validation and their notifications.
                return m_channelCreationInfo;
            }
        }

        /// <summary>
        /// Gets the list of valide audience codes
        /// </summary>
        private SortedDictionary<string, string> SupportedAudienceCodes
        {
            get
            {
                // The dictionary is built on first access and then kept for the life of this
                // instance, and each instance builds its own.
                if (m_supportedAudience == null)
                {
                    m_supportedAudience = new SortedDictionary<string, string>();

                    CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
                    foreach (CultureInfo culture in cultures)
                    {
                        RegionInfo region = new RegionInfo(culture.Name);

                        // Make sure regions are unique
                        if (!m_supportedAudience.ContainsValue(region.TwoLetterISORegionName.ToUpper()))
                            m_supportedAudience.Add(region.DisplayName, region.TwoLetterISORegionName.ToUpper());
                    }
                }

                return m_supportedAudience;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Helper to do some validation to evaluate the ViewModel is valid
        /// </summary>
        private void EvalValidity()
        {
            // The checks run in order, and the first one that fails sets IsValid to false and
            // returns; Description plays no part.
            if (string.IsNullOrEmpty(ChannelName))
            {
                IsValid = false;
                return;
            }

            if (string.IsNullOrEmpty(DefaultCollectionName))
            {
                IsValid = false;
                return;
            }

            // The validators enforce the 1–50 character rule, so a 51-character name fails here
            // even though it is not empty.
            if (!this.ChannelNameValidator.IsValid)
            {
                IsValid = false;
                return;
            }

            if (!this.CollectionNameValidator.IsValid)
            {
                IsValid = false;
                return;
            }

            // A missing or unsupported audience code keeps the model invalid even when both names
            // pass.
            if (!SupportedAudienceCodes.ContainsValue(m_channelCreationInfo.TwoLetterISOCountryCode))
            {
                IsValid = false;
                return;
            }

            IsValid = true;
        }

        #endregion

        #region Private members

        /// <summary>
        /// Static, so every instance shares one cached value and a set from any instance affects
        /// all later reads.
        /// </summary>
        static ClientAppInfo g_clientAppInfo; // cache the client app info since the ChannelCreationInfoViewModel is instantiated many times
        private CreateChannelRequest m_channelCreationInfo;
        private SyntaxValidator m_channelNameValidator;
        private SyntaxValidator m_collectionNameValidator;
        private bool m_isValid;
        /// <summary>
        /// Null until SupportedAudienceCodes is first read.
        /// </summary>
        private SortedDictionary<string, string> m_supportedAudience;

        #endregion
    }
}
