/*
 * Holds three keyword-template editors for one pool and fills them from the session context's
 * channel keyword template retriever. InitSessionContext must be called before BuildForPoolAsync.
 * That method clears the editors, awaits the retrieval, assigns the three template lists and
 * records the pool id. It then sets IsReady and raises property changes so bindings re-read the
 * editors.
 */
using Renmevik.Model.Session;
using Renmevik.ViewModel.Session;
using System;
using System.Threading.Tasks;

namespace Renmevik.ViewModel.Publisher
{

    public class ChannelTemplatedKeywordListEditViewModel : ViewModelBase, IChannelTemplatedKeywordListEditViewModel
    {
        /// <summary>
        /// -1 marks that no pool has been built yet, so the first BuildForPoolAsync call for a real
        /// pool id goes ahead.
        /// </summary>
        private long m_poolId = -1;

        private bool m_isReady;
        private ISessionContext m_sessionContext;

        private TemplatedKeywordListEditViewModel m_documentKeywordEditViewModel = new TemplatedKeywordListEditViewModel();
        private TemplatedKeywordListEditViewModel m_sceneKeywordEditViewModel = new TemplatedKeywordListEditViewModel();
        private TemplatedKeywordListEditViewModel m_segmentKeywordEditViewModel = new TemplatedKeywordListEditViewModel();

        public long ChannelId
        {
            get { return m_poolId; }
        }

        public bool IsReady
        {
            get
            {
                return m_isReady;
            }
            private set
            {
                if (value == m_isReady)
                    return;

                m_isReady = value;
                RaisePropertyChanged("IsReady");
            }
        }

        /// <summary>
        /// Exposes the editor that BuildForPoolAsync fills from MatchKeywordTemplates.
        /// </summary>
        public ITemplatedKeywordListEditViewModel MatchKeywordEditViewModel
        {
            get
            {
                return m_documentKeywordEditViewModel;
            }
        }

        public ITemplatedKeywordListEditViewModel SceneKeywordEditViewModel
        {
            get
            {
                return m_sceneKeywordEditViewModel;
            }
        }

        public ITemplatedKeywordListEditViewModel SegmentKeywordEditViewModel
        {
            get
            {
                return m_segmentKeywordEditViewModel;
            }
        }

        public void InitSessionContext(ISessionContext sessionContext)
        {
            m_sessionContext = sessionContext;
        }

        public async Task BuildForPoolAsync(long poolId)
        {
            // Skips the reload when this pool is already loaded. m_poolId changes only after a
            // retrieval succeeds, so a failed await leaves the old id and a retry reloads.
            if (poolId == m_poolId)
                return;

            if (m_sessionContext == null)
                throw new InvalidOperationException("The session context should be initiliazed first");

            IsReady = false;

            // Clearing first means that, during the await, the editors show no templates left over
            // from the previous pool.
            m_documentKeywordEditViewModel.KeywordTemplates = null;
            m_sceneKeywordEditViewModel.KeywordTemplates = null;
            m_segmentKeywordEditViewModel.KeywordTemplates = null;

            var keywordTemplateUploaderInfo = await m_sessionContext.LibraryDataRetrieverFactory.CreateChannelKeywordTemplateDataRetriever().RetrieveKeywordTemplateAsync(poolId, m_sessionContext.SessionManager);

            // A null result or a missing section gives null templates instead of throwing.
            m_documentKeywordEditViewModel.KeywordTemplates = keywordTemplateUploaderInfo?.MatchKeywordTemplates?.KeywordTemplates;
            m_sceneKeywordEditViewModel.KeywordTemplates = keywordTemplateUploaderInfo?.SceneKeywordTemplates?.KeywordTemplates;
            m_segmentKeywordEditViewModel.KeywordTemplates = keywordTemplateUploaderInfo?.SegmentKeywordTemplate?.KeywordTemplates;

            m_poolId = poolId;

            // IsReady becomes true only here, so it stays false if the retrieval throws.
            IsReady = true;
            RaisePropertyChanged("ChannelId");
            RaisePropertyChanged("MatchKeywordEditViewModel");
            RaisePropertyChanged("SceneKeywordEditViewModel");
            RaisePropertyChanged("SegmentKeywordEditViewModel");

        }
    }
}
