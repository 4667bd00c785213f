/*
 * Declares a publishing job configured with a channel id and a write-only session manager,
 * exposing read-only UploaderSettings.
 */
using Renmevik.Model.Session;
using Renmevik.LibraryCore.WebServices;

namespace Renmevik.Library.Publishing
{
    public interface IConversionSettingsRetriever : IPublishingJob
    {
        long ChannelId { get; set; }

        ISessionManager SessionManager { set; }

        UploaderSettings UploaderSettings { get; }
    }
}
