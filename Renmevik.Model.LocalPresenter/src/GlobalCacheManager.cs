/*
 * Loads matches and tagging templates on demand and tells the base cache when each one is ready. A
 * request for an item that is already retrieved is notified at once. Otherwise the item goes into
 * a pending map with the caller's userState, its PropertyChanged event is hooked, and its async
 * fetch is started. The notification comes either straight away, when the fetch call returns true,
 * or later from the handler when IsRetrieved changes. The request methods and their handlers share
 * the two pending maps, and each entry is removed and unhooked before its notify call.
 */
using System.Collections.Generic;
using System.Linq;
using Renmevik.Model.PresenterCommon;
using Renmevik.Common;
using Renmevik.Library;
using Renmevik.Model.Presenter;

namespace Renmevik.Model.LocalPresenter
{
    public class GlobalCacheManager : PresenterCommon.GlobalCacheManager
    {
        /// <summary>
        /// Items with a fetch in flight, each mapped to the userState of its first request; while
        /// an item is here, further requests for it return without any notification.
        /// </summary>
        private Dictionary<PIMatch, object> m_matchRetrieving;
        private Dictionary<PITaggingTemplate, object> m_templateRetrieving;

        public GlobalCacheManager(IPresenterContext presenterContext, IPresenterItemExtensionFactory presenterItemExtensionFactory) 
        {
            // The item factory is built first because the global cache constructor takes it.
            m_presenterItemFactory = new PresenterItemFactory(presenterItemExtensionFactory, presenterContext);
            m_presenterDataGlobalCache = new PresenterDataGlobalCache(presenterContext.SessionManager, m_presenterItemFactory);
            m_matchRetrieving = new Dictionary<PIMatch,object>();
            m_templateRetrieving = new Dictionary<PITaggingTemplate,object>();
        }
        #region Match

        protected override void RetrieveMatchIfRequiredAndNotify(PresenterCommon.PIMatch match, object userState, bool bCheckContentAccess)
        {
            if (!match.IsRetrieved)
            {
                // launch retrieve async
                PIMatch presenterMatch = (PIMatch)match;
                // A second request for the same pending match does nothing, so only the first
                // userState is ever notified.
                if (!m_matchRetrieving.ContainsKey(presenterMatch))
                {
                    m_matchRetrieving.Add(presenterMatch, userState);
                    // Hooked before the fetch starts, so an IsRetrieved change raised during or
                    // after GetMatchAsync is seen.
                    presenterMatch.PropertyChanged += piMatch_PropertyChanged;

                    // A true result is handled as a finished load: the entry and handler are
                    // removed here and the notification is sent directly.
                    if (presenterMatch.GetMatchAsync())
                    {
                        // remove from the monitored list
                        m_matchRetrieving.Remove(presenterMatch);
                        presenterMatch.PropertyChanged -= piMatch_PropertyChanged;
                        NotifyMatchLoaded(presenterMatch, userState);
                    }
                }
            }
            else
            {
                // already retrieved - notify presenter controller
                NotifyMatchLoaded(match, userState);
            }
        }

        private void piMatch_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the IsRetrieved property ends a pending fetch; other property changes are
            // ignored.
            if (BindableObject.IsProperty(sender, e, "IsRetrieved"))
            {
                PIMatch presenterMatch = (PIMatch)sender;
                // Items no longer in the map, such as those already handled on the direct path,
                // are skipped so they are not notified again.
                if (m_matchRetrieving.ContainsKey(presenterMatch))
                {
                    // remove from the monitored list
                    object userState = m_matchRetrieving[presenterMatch];
                    m_matchRetrieving.Remove(presenterMatch);
                    presenterMatch.PropertyChanged -= piMatch_PropertyChanged;
                    NotifyMatchLoaded(presenterMatch, userState);
                }
            }
        }
        #endregion
        
 
        #region Tagging template
        protected override void RetrieveTaggingTemplateIfRequiredAndNotify(PresenterCommon.PITaggingTemplate template, object userState, bool bCheckContentAccess)
        {
            if (!template.IsRetrieved)
            {
                // launch retrieve async
                PITaggingTemplate presenterTemplate = (PITaggingTemplate)template;
                // Same flow as for matches, using the template map and handler.
                if (!m_templateRetrieving.ContainsKey(presenterTemplate))
                {
                    m_templateRetrieving.Add(presenterTemplate, userState);
                    presenterTemplate.PropertyChanged += piTaggingTemplate_PropertyChanged;

                    if (presenterTemplate.GetTaggingTemplateAsync())
                    {
                        // remove from the monitored list
                        m_templateRetrieving.Remove(presenterTemplate);
                        presenterTemplate.PropertyChanged -= piTaggingTemplate_PropertyChanged;
                        NotifyTaggingTemplateLoaded(presenterTemplate, userState);
                    }
                }
            }
            else
            {
                // already retrieved - notify presenter controller
                NotifyTaggingTemplateLoaded(template, userState);
            }
        }

        private void piTaggingTemplate_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (BindableObject.IsProperty(sender, e, "IsRetrieved"))
            {
                PITaggingTemplate template = (PITaggingTemplate)sender;
                if (m_templateRetrieving.ContainsKey(template))
                {
                    // remove from the monitored list
                    object userState = m_templateRetrieving[template];
                    m_templateRetrieving.Remove(template);
                    template.PropertyChanged -= piTaggingTemplate_PropertyChanged;
                    NotifyTaggingTemplateLoaded(template, userState);
                }
            }
        }
        #endregion

    }
}
