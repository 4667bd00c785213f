using Renmevik.Library.Base;
using Renmevik.Model.Presenter;

namespace Renmevik.Model.PresenterCommon
{
    /// <summary>
    /// Loads matches and tagging templates into the tree and tells when they are loaded; the
    /// library-specific class retrieves them.
    /// </summary>
    public abstract class GlobalCacheManager : ICommonGlobalCacheManager
    {
        protected ICommonPresenterItemFactory m_presenterItemFactory;
        protected ICommonPresenterDataGlobalCache m_presenterDataGlobalCache;

        public event MatchLoadedHandler MatchLoaded;
        public event TaggingTemplateLoadedHandler TaggingTemplateLoaded;

        public IPresenterDataGlobalCache PresenterDataGlobalCache
        {
            get { return m_presenterDataGlobalCache; }
        }

        public ICommonPresenterDataGlobalCache CommonPresenterDataGlobalCache
        {
            get { return m_presenterDataGlobalCache; }
        }

        public IPresenterItemFactory PresenterItemFactory
        {
            get { return m_presenterItemFactory; }
        }

        /// <summary>
        /// Loads the match into the tree; MatchLoaded tells when it is there.
        /// </summary>
        public void LoadMatch(DCPReference matchReference, object userState)
        {
            var match = m_presenterDataGlobalCache.FindOrCreatePresenterItem(matchReference) as PIMatch;
            if (match == null)
            {
                throw new PresenterModelException("LoadMatch: no match for " + matchReference);
            }
            RetrieveMatchIfRequiredAndNotify(match, userState, true);
        }

        /// <summary>
        /// Loads the tagging template into the tree; TaggingTemplateLoaded tells when it is there.
        /// </summary>
        public void LoadTaggingTemplate(DCPReference templateReference, object userState)
        {
            var template = m_presenterDataGlobalCache.FindOrCreatePresenterItem(templateReference) as PITaggingTemplate;
            if (template == null)
            {
                throw new PresenterModelException("LoadTaggingTemplate: no tagging template for " + templateReference);
            }
            RetrieveTaggingTemplateIfRequiredAndNotify(template, userState, true);
        }

        protected void NotifyMatchLoaded(PIMatch match, object userState)
        {
            MatchLoaded?.Invoke(match, userState);
        }

        protected void NotifyTaggingTemplateLoaded(PITaggingTemplate template, object userState)
        {
            TaggingTemplateLoaded?.Invoke(template, userState);
        }

        protected abstract void RetrieveMatchIfRequiredAndNotify(PIMatch match, object userState, bool bCheckContentAccess);
        protected abstract void RetrieveTaggingTemplateIfRequiredAndNotify(PITaggingTemplate template, object userState, bool bCheckContentAccess);
    }
}
