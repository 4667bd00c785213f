namespace Renmevik.ViewModel.Publisher.Resources
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Strongly typed access to the localized strings of the publisher view models
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [DebuggerNonUserCode]
    internal class PublisherViewModelStrings
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal PublisherViewModelStrings()
        {
        }

        /// <summary>
        /// Gets the cached resource manager of this class
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Renmevik.ViewModel.Publisher.Resources.PublisherViewModelStrings", typeof(PublisherViewModelStrings).Assembly);
                }

                return resourceMan;
            }
        }

        /// <summary>
        /// Gets or sets the culture used for the lookups
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string IDS_ACCOUNT_APPQUOTA
        {
            get { return ResourceManager.GetString("IDS_ACCOUNT_APPQUOTA", resourceCulture); }
        }

        internal static string IDS_ACCOUNT_EMAIL_EXISTS
        {
            get { return ResourceManager.GetString("IDS_ACCOUNT_EMAIL_EXISTS", resourceCulture); }
        }

        internal static string IDS_ACCOUNT_EMAILBADSYNTAX
        {
            get { return ResourceManager.GetString("IDS_ACCOUNT_EMAILBADSYNTAX", resourceCulture); }
        }

        internal static string IDS_ACCOUNT_PWDBADSYNTAX
        {
            get { return ResourceManager.GetString("IDS_ACCOUNT_PWDBADSYNTAX", resourceCulture); }
        }

        internal static string IDS_ACCOUNT_PWDTOOWEAK
        {
            get { return ResourceManager.GetString("IDS_ACCOUNT_PWDTOOWEAK", resourceCulture); }
        }

        internal static string IDS_ACCOUNT_UNKNOWN
        {
            get { return ResourceManager.GetString("IDS_ACCOUNT_UNKNOWN", resourceCulture); }
        }

        internal static string IDS_ACCOUNT_USERBADSYNTAX
        {
            get { return ResourceManager.GetString("IDS_ACCOUNT_USERBADSYNTAX", resourceCulture); }
        }

        internal static string IDS_ACCOUNT_USERNAME_EXISTS
        {
            get { return ResourceManager.GetString("IDS_ACCOUNT_USERNAME_EXISTS", resourceCulture); }
        }

        internal static string IDS_ACCOUNTCREATION_TITLE
        {
            get { return ResourceManager.GetString("IDS_ACCOUNTCREATION_TITLE", resourceCulture); }
        }

        internal static string IDS_AUDIENCE_ASIA
        {
            get { return ResourceManager.GetString("IDS_AUDIENCE_ASIA", resourceCulture); }
        }

        internal static string IDS_AUDIENCE_EUROPE
        {
            get { return ResourceManager.GetString("IDS_AUDIENCE_EUROPE", resourceCulture); }
        }

        internal static string IDS_AUDIENCE_US
        {
            get { return ResourceManager.GetString("IDS_AUDIENCE_US", resourceCulture); }
        }

        internal static string IDS_CANNOTRETRIEVE_CHANNELS
        {
            get { return ResourceManager.GetString("IDS_CANNOTRETRIEVE_CHANNELS", resourceCulture); }
        }

        internal static string IDS_CANNOTRETRIEVE_COLLECTIONS
        {
            get { return ResourceManager.GetString("IDS_CANNOTRETRIEVE_COLLECTIONS", resourceCulture); }
        }

        internal static string IDS_CANNOTRETRIEVE_PERSONALCHANNEL
        {
            get { return ResourceManager.GetString("IDS_CANNOTRETRIEVE_PERSONALCHANNEL", resourceCulture); }
        }

        internal static string IDS_CHANNEL_APPQUOTA
        {
            get { return ResourceManager.GetString("IDS_CHANNEL_APPQUOTA", resourceCulture); }
        }

        internal static string IDS_CHANNEL_BADSYNTAX
        {
            get { return ResourceManager.GetString("IDS_CHANNEL_BADSYNTAX", resourceCulture); }
        }

        internal static string IDS_CHANNEL_DEFAULTCOLLECTION
        {
            get { return ResourceManager.GetString("IDS_CHANNEL_DEFAULTCOLLECTION", resourceCulture); }
        }

        internal static string IDS_CHANNEL_EXISTS
        {
            get { return ResourceManager.GetString("IDS_CHANNEL_EXISTS", resourceCulture); }
        }

        internal static string IDS_CHANNEL_PERSONAL
        {
            get { return ResourceManager.GetString("IDS_CHANNEL_PERSONAL", resourceCulture); }
        }

        internal static string IDS_CHANNEL_UNKNOWN
        {
            get { return ResourceManager.GetString("IDS_CHANNEL_UNKNOWN", resourceCulture); }
        }

        internal static string IDS_CHANNELCREATION_TITLE
        {
            get { return ResourceManager.GetString("IDS_CHANNELCREATION_TITLE", resourceCulture); }
        }

        internal static string IDS_CHANNELNAME_LENGTH
        {
            get { return ResourceManager.GetString("IDS_CHANNELNAME_LENGTH", resourceCulture); }
        }

        internal static string IDS_CHANNELSTATUS_WEBEXCEPTION
        {
            get { return ResourceManager.GetString("IDS_CHANNELSTATUS_WEBEXCEPTION", resourceCulture); }
        }

        internal static string IDS_COLLECTION_BADSYNTAX
        {
            get { return ResourceManager.GetString("IDS_COLLECTION_BADSYNTAX", resourceCulture); }
        }

        internal static string IDS_COLLECTION_EXISTS
        {
            get { return ResourceManager.GetString("IDS_COLLECTION_EXISTS", resourceCulture); }
        }

        internal static string IDS_COLLECTION_UNKNOWN
        {
            get { return ResourceManager.GetString("IDS_COLLECTION_UNKNOWN", resourceCulture); }
        }

        internal static string IDS_COLLECTION_WEBEXCEPTION
        {
            get { return ResourceManager.GetString("IDS_COLLECTION_WEBEXCEPTION", resourceCulture); }
        }

        internal static string IDS_COLLECTIONNAME_LENGTH
        {
            get { return ResourceManager.GetString("IDS_COLLECTIONNAME_LENGTH", resourceCulture); }
        }

        internal static string IDS_DEFAULT_CHANNEL_NAME
        {
            get { return ResourceManager.GetString("IDS_DEFAULT_CHANNEL_NAME", resourceCulture); }
        }

        internal static string IDS_EMAIL_BADSYNTAX
        {
            get { return ResourceManager.GetString("IDS_EMAIL_BADSYNTAX", resourceCulture); }
        }

        internal static string IDS_PASSWORD_FORBIDDENCHAR
        {
            get { return ResourceManager.GetString("IDS_PASSWORD_FORBIDDENCHAR", resourceCulture); }
        }

        internal static string IDS_PASSWORD_LENGTH
        {
            get { return ResourceManager.GetString("IDS_PASSWORD_LENGTH", resourceCulture); }
        }

        internal static string IDS_PERSONALACCESS_UNKNOWN
        {
            get { return ResourceManager.GetString("IDS_PERSONALACCESS_UNKNOWN", resourceCulture); }
        }

        internal static string IDS_USERNAME_FORBIDDENCHAR
        {
            get { return ResourceManager.GetString("IDS_USERNAME_FORBIDDENCHAR", resourceCulture); }
        }

        internal static string IDS_USERNAME_LENGTH
        {
            get { return ResourceManager.GetString("IDS_USERNAME_LENGTH", resourceCulture); }
        }

        internal static string IDS_WRONG_CONFIRMEMAIL
        {
            get { return ResourceManager.GetString("IDS_WRONG_CONFIRMEMAIL", resourceCulture); }
        }

        internal static string IDS_WRONG_CONFIRMPASSWORD
        {
            get { return ResourceManager.GetString("IDS_WRONG_CONFIRMPASSWORD", resourceCulture); }
        }
    }
}
