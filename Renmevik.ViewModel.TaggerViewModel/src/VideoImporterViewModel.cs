using Renmevik.Common;
using Renmevik.Component.Media;
using Renmevik.Library.Base;
using Renmevik.Model.Presenter;
using Renmevik.Model.Session;
using Renmevik.ViewModel.Media;
using System;

namespace Renmevik.ViewModel.Tagger
{
    /// <summary>
    /// Interfaces used to import a video asset
    /// </summary>
    public interface IVideoImporterViewModel: IVideoTrimmerViewModel
    {
    }

    /// <summary>
    /// Viewmodel of the VideoImporter.
    ///     - Create a new match with the source asset (asynchronous task)
    /// Attention: this viewmodel speaks only with the presenter model. It does not even know that it is being used within a tagger session
    ///  </summary>
    public class VideoImporterViewModel : VideoTrimmerViewModel, IVideoImporterViewModel
    {
        /// <summary>
        /// match that will be created to contain the converted asset
        /// </summary>
        IPresenterItemMatch m_newMatch;

        /// <summary>
        /// ctor
        /// </summary>
        public VideoImporterViewModel(string assetURL, long destinationCollectionId, IVideoComponentFactory videoComponentFactory, ICompositionView compositionView, IPresenterContext presenterContext, IPlaybackSettings playbackSettings)
            : base(videoComponentFactory, compositionView, presenterContext, playbackSettings)
        {
            m_assetToImportURL = assetURL;
            m_destinationCollectionId = destinationCollectionId;
        }

        /// <summary>
        /// URL of the asset to import
        /// </summary>
        string m_assetToImportURL;

        /// <summary>
        /// collection id in which to import the match. -1 if it does not matter
        /// </summary>
        long m_destinationCollectionId = -1;

        /// <summary>
        /// DISPOSE
        /// </summary>
        protected override void DisposeDerived()
        {
            base.DisposeDerived();
        }

        /// <summary>
        /// called when importing is finished
        /// </summary>
        protected override void OnFinish(IConversionDocument conversionDocument)
        {
            // add the converted scene to the match:
            TaggerViewModelBase.StaticAddScene(m_newMatch, conversionDocument.OutputPath.LocalPath, m_videoComponentFactory);
            m_newMatch.MediaAreLocal = true;

            // make sure that global cache knows about this new match
            m_presenterContext.GlobalCacheManager.PresenterDataGlobalCache.AddPresenterItem(m_newMatch, true);

            // keep the reference
            DCPReference resultReference = m_newMatch.ContentReference;

            m_newMatch = null;

            RaiseFinishEvent(resultReference);
        }

        protected override string AssetURL
        {
            get
            {
                return m_assetToImportURL;
            }
        }

        /// <summary>
        /// Creates a temporary match that will hold the converted asset
        /// </summary>
        protected override IConversionDocument CreateConversionDocument()
        {
            // create the match
            if (m_destinationCollectionId == -1)
                m_newMatch = (IPresenterItemMatch)m_presenterContext.GlobalCacheManager.PresenterItemFactory.CreateTempMatch(true);
            else
                m_newMatch =  (IPresenterItemMatch)m_presenterContext.GlobalCacheManager.PresenterItemFactory.CreateTempMatch(true, DateTime.Now, m_destinationCollectionId);

            // get media info
            IMediaInfo mediaInfo = MediaInfoFactory.CreateMediaInfo(m_presenterContext.MediaManager, new Uri(AssetURL));

            if (mediaInfo != null)
            {
                mediaInfo.Init(null);
                if (!string.IsNullOrEmpty(mediaInfo.Filename))
                {
                    if (mediaInfo.Filename.Contains("."))
                    {
                        m_newMatch.Name = mediaInfo.Filename.Substring(0, mediaInfo.Filename.LastIndexOf('.'));
                    }
                    else
                    {
                        m_newMatch.Name = mediaInfo.Filename;
                    }
                }
            }

            string tempFileName = DataFormatter.CreateUniversalSortableNameFromDateTime(DateTime.Now);

            // prepare conversion
            ConversionDocument conversionDocument = new ConversionDocument();
            conversionDocument.InputPath = new Uri(AssetURL);
            conversionDocument.OutputPath = MediaHelper.BuildMediaFileName(m_newMatch.MediaRootDir, tempFileName, ".mp4", true);
            conversionDocument.CueIn = m_cueIn;
            conversionDocument.CueOut = m_cueOut;

            // use the default profile for converting
            conversionDocument.EncodingProfile = null;

            // return as result for the abstract method
            return conversionDocument;
        }

        protected override void OnCancel()
        {
            DeleteNewMatch();

            base.OnCancel();
        }

        protected override void OnFail()
        {
            DeleteNewMatch();

            base.OnFail();
        }

        /// <summary>
        /// delete new match if it exists
        /// </summary>
        void DeleteNewMatch()
        {
            try
            {
                m_newMatch.DeleteMatch();
            }
            catch (Exception)
            {
            }
            m_newMatch = null;
        }
    }
}
