/*
 * Supplies the shared routed commands used by the publisher view models: resume, suspend and
 * cancel of a publishing job, publishing and importing a document, and selecting or creating
 * channels, collections and accounts. Each command lives in a static field that stays null until
 * its property is first read. The getter then creates a RoutedCommand named after the property,
 * with this class as owner, and caches it. Every later read returns that same instance. This
 * matters because view models add bindings and raise CanExecuteChanged against the object they get
 * here, so both sides must see one instance per command.
 */
using Renmevik.Windows.Input;

namespace Renmevik.ViewModel.Publisher
{
    /// <summary>
    /// Holds no instance state; every member is static, so all callers share the same command
    /// objects.
    /// </summary>
    public class PublisherCommands
    {
        /// <summary>
        /// Backing fields for the lazily created commands, one per public property; null means the
        /// property has not yet been read.
        /// </summary>
        private static RoutedCommand m_ResumePublishCommand;
        private static RoutedCommand m_SuspendPublishCommand;
        private static RoutedCommand m_CancelPublishCommand;
        private static RoutedCommand m_PublishDocumentCommand;
        private static RoutedCommand m_ImportDocumentCommand;
        private static RoutedCommand m_SelectChannelCommand;
        private static RoutedCommand m_SelectCollectionCommand;
        private static RoutedCommand m_CreateAccountCommand;
        private static RoutedCommand m_CreateCollectionCommand;
        private static RoutedCommand m_CreatePersonalAccessCommand;
        private static RoutedCommand m_CreatePersonalChannelCommand;
        public static RoutedCommand ResumePublishCommand
        {
            get
            {
                // The null check makes creation happen once, on first access. Reading
                // ResumePublishCommand twice yields the same object, so a binding added with the
                // first reference matches a CanExecuteChanged raised with the second.
                if (m_ResumePublishCommand == null)
                {
                    // The name string matches the property name, and typeof(PublisherCommands) is
                    // passed as the owning type.
                    m_ResumePublishCommand = new RoutedCommand("ResumePublishCommand", typeof(PublisherCommands));
                }
                return m_ResumePublishCommand;
            }
        }
        public static RoutedCommand SuspendPublishCommand
        {
            get
            {
                if (m_SuspendPublishCommand == null)
                {
                    m_SuspendPublishCommand = new RoutedCommand("SuspendPublishCommand", typeof(PublisherCommands));
                }
                return m_SuspendPublishCommand;
            }
        }
        public static RoutedCommand CancelPublishCommand
        {
            get
            {
                if (m_CancelPublishCommand == null)
                {
                    m_CancelPublishCommand = new RoutedCommand("CancelPublishCommand", typeof(PublisherCommands));
                }
                return m_CancelPublishCommand;
            }
        }
        public static RoutedCommand PublishDocumentCommand
        {
            get
            {
                if (m_PublishDocumentCommand == null)
                {
                    m_PublishDocumentCommand = new RoutedCommand("PublishDocumentCommand", typeof(PublisherCommands));
                }
                return m_PublishDocumentCommand;
            }
        }
        public static RoutedCommand ImportDocumentCommand
        {
            get
            {
                if (m_ImportDocumentCommand == null)
                {
                    m_ImportDocumentCommand = new RoutedCommand("ImportDocumentCommand", typeof(PublisherCommands));
                }
                return m_ImportDocumentCommand;
            }
        }
        public static RoutedCommand SelectChannelCommand
        {
            get
            {
                if (m_SelectChannelCommand == null)
                {
                    m_SelectChannelCommand = new RoutedCommand("SelectChannelCommand", typeof(PublisherCommands));
                }
                return m_SelectChannelCommand;
            }
        }
        public static RoutedCommand SelectCollectionCommand
        {
            get
            {
                if (m_SelectCollectionCommand == null)
                {
                    m_SelectCollectionCommand = new RoutedCommand("SelectCollectionCommand", typeof(PublisherCommands));
                }
                return m_SelectCollectionCommand;
            }
        }
        public static RoutedCommand CreateAccountCommand
        {
            get
            {
                if (m_CreateAccountCommand == null)
                {
                    m_CreateAccountCommand = new RoutedCommand("CreateAccountCommand", typeof(PublisherCommands));
                }
                return m_CreateAccountCommand;
            }
        }
        public static RoutedCommand CreateCollectionCommand
        {
            get
            {
                if (m_CreateCollectionCommand == null)
                {
                    m_CreateCollectionCommand = new RoutedCommand("CreateCollectionCommand", typeof(PublisherCommands));
                }
                return m_CreateCollectionCommand;
            }
        }
        public static RoutedCommand CreatePersonalAccessCommand
        {
            get
            {
                if (m_CreatePersonalAccessCommand == null)
                {
                    m_CreatePersonalAccessCommand = new RoutedCommand("CreatePersonalAccessCommand", typeof(PublisherCommands));
                }
                return m_CreatePersonalAccessCommand;
            }
        }
        /// <summary>
        /// The last of the eleven commands follows the same create-once pattern as the others; a
        /// new command needs its own static field and a getter built the same way.
        /// </summary>
        public static RoutedCommand CreatePersonalChannelCommand
        {
            get
            {
                if (m_CreatePersonalChannelCommand == null)
                {
                    m_CreatePersonalChannelCommand = new RoutedCommand("CreatePersonalChannelCommand", typeof(PublisherCommands));
                }
                return m_CreatePersonalChannelCommand;
            }
        }
    }
}
