using Renmevik.Component.Media;
using Renmevik.Component.TaggingSession;
using Renmevik.ViewModel.Media;

namespace Renmevik.ViewModel.Tagger
{
    /// <summary>
    /// This class is used to supply default configuration values to the constructor of
    /// <code>TaggerViewModel</code> which are non-TaggingSession specific.
    /// </summary>
    public class TaggerViewModelConfiguration
    {
        /// <summary>
        /// Is this a new mode
        /// </summary>
        public bool IsNewMode { get; set; }

        /// <summary>
        /// Gets or sets the VideoComponentFactory
        /// </summary>
        public IVideoComponentFactory VideoComponentFactory { get; set; }

        /// <summary>
        /// Gets or sets the CaptureComponentFactory
        /// </summary>
        public ICaptureComponentFactory CaptureComponentFactory { get; set; }

        /// <summary>
        /// Gets or sets the CompositionView
        /// </summary>
        public ICompositionView CompositionView { get; set; }

        /// <summary>
        /// Gets or sets the TaggerSettings
        /// </summary>
        public ITaggerSettings TaggerSettings { get; set; }

        /// <summary>
        /// Gets or sets the DrawingSettings
        /// </summary>
        public IDrawingSettings DrawingSettings { get; set; }

        /// <summary>
        /// Gets or sets the PlaybackSettings
        /// </summary>
        public IPlaybackSettings PlaybackSettings { get; set; }

        /// <summary>
        /// Gets or sets the PresenterItemDocument
        /// </summary>
        public Renmevik.Model.Presenter.IPresenterItemDocument PresenterItemDocument { get; set; }

        /// <summary>
        /// Gets or sets the InitContentReference
        /// </summary>
        public Renmevik.Library.Base.DCPReference InitContentReference { get; set; }

        /// <summary>
        /// Gets or sets the TaggingPanel
        /// </summary>
        public TaggingPanel TaggingPanel { get; set; }

        /// <summary>
        /// Gets or sets the AutoCompletionSettings
        /// </summary>
        public IAutoCompletionSettings AutoCompletionSettings { get; set; }

        /// <summary>
        /// Gets or sets the TaggerViewModelStringProvider
        /// </summary>
        public ITaggerViewModelStringProvider TaggerViewModelStringProvider { get; set; }

        /// <summary>
        /// Gets or sets the DocumentFastUpdateHintFactory
        /// </summary>
        public Renmevik.Model.Presenter.IDocumentFastUpdateHintFactory DocumentFastUpdateHintFactory { get; set; }

        /// <summary>
        /// Gets or sets the factory to resolve revision editing tools.
        /// </summary>
        public IEditingToolFactory EditingToolFactory { get; set; }

        /// <summary>
        /// Gets or sets the tagging session client
        /// </summary>
        public ITaggingSessionClient TaggingSession { get; set; }
    }
}
