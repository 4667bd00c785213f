using Renmevik.Library.Base;
using Renmevik.ViewModel.Media;

namespace Renmevik.ViewModel.Tagger
{
    /// <summary>
    /// What a match opened in the tagger shows once it is loaded: the item referenced, in a play
    /// mode (the user state of GlobalCacheManager.LoadMatch).
    /// </summary>
    public class DCPReferenceAndPlayMode
    {
        public DCPReferenceAndPlayMode(DCPReference contentReference, PlayModeEnum playMode)
        {
            ContentReference = contentReference;
            PlayMode = playMode;
        }

        public DCPReference ContentReference { get; private set; }

        public PlayModeEnum PlayMode { get; private set; }
    }
}
