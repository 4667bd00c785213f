using System;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// Makes the players of a media component.
    /// </summary>
    public interface IBasicVideoComponentFactory : IDisposable
    {
        IAudioPlayer CreateAudioPlayer(ICompositionView compositionView);

        IVideoPlayerInterfaceProvider CreateVideoDocumentPlayer(ICompositionView compositionView);
    }
}
