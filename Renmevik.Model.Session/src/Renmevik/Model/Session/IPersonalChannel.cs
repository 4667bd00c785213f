using System;
using System.ComponentModel;
using Renmevik.DCPSecurity.Base;

namespace Renmevik.Model.Session
{
    /// <summary>
    /// The signed-in user's personal channel: whether he has one (its id, name and logo), or
    /// may create it.
    /// </summary>
    public interface IPersonalChannel : INotifyPropertyChanged
    {
        bool HasPersonalChannel { get; }
        long ChannelId { get; }
        string ChannelName { get; }
        string ChannelLogoUrl { get; }

        /// <summary>True when a signed-in user has no personal channel yet.</summary>
        bool CanCreate { get; }

        void Create(CreateChannelRequest request);

        event Action<object, CreateChannelResult> PersonalChannelCreationCompleted;
        event Action<object, CreateChannelOperationStatusEnum, Exception> PersonalChannelCreationFailed;
        event Action<object, Exception> ChannelInfoRetrievalFailed;
    }
}
