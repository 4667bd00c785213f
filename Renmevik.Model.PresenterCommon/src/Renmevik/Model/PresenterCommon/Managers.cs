using System;
using Renmevik.Library.Base;
using Renmevik.Model.Presenter;
using Renmevik.Model.Session;

namespace Renmevik.Model.PresenterCommon
{
    /// <summary>
    /// Holds the keyword managers of a presenter and tells when a keyword is renamed.
    /// </summary>
    public class KeywordManagerHolder : IKeywordManagerHolder
    {
        protected IPresenterContext m_presenterContext;

        public KeywordManagerHolder(IPresenterContext presenterContext)
        {
            m_presenterContext = presenterContext;
        }

        public event KeywordUpdatedHandler KeywordUpdated;
    }

    public class FreezeManager : IFreezeManager
    {
    }

    public class FilterManager : IFilterManager
    {
    }

    /// <summary>
    /// Hands the presenter's errors to whoever listens.
    /// </summary>
    public class ErrorManager : IErrorManager
    {
        public event Action<object, Exception> ErrorRaised;

        public void RaiseError(object sender, Exception exception)
        {
            ErrorRaised?.Invoke(sender, exception);
        }
    }

    /// <summary>
    /// The presenter's place in the library: a pool and a collection of it.
    /// </summary>
    public class LocationManager : Presenter.ILocationManager
    {
        private readonly IPresenterDataGlobalCache m_presenterDataGlobalCache;

        public LocationManager(IPresenterDataGlobalCache presenterDataGlobalCache)
        {
            m_presenterDataGlobalCache = presenterDataGlobalCache;
        }

        public LocationContext LocationContext { get; private set; }

        public void Init(LocationContext locationContext)
        {
            LocationContext = locationContext;
        }
    }

    /// <summary>
    /// Navigation of a search through the navigation trees of the settings.
    /// </summary>
    public class NavigationManager : INavigationManager
    {
        public NavigationManager(NavigationContext navigationContext, INavigationSettings navigationSettings)
        {
            NavigationContext = navigationContext;
            NavigationSettings = navigationSettings;
        }

        public NavigationContext NavigationContext { get; private set; }
        public INavigationSettings NavigationSettings { get; private set; }
    }

    /// <summary>
    /// Renames a keyword prefix in the keywords of the matches or of the segments of a tree.
    /// </summary>
    public class UpdatePresenterItemKeywordVisitor : IPresenterItemVisitor
    {
        private readonly PresenterItemTypeEnum m_itemType;
        private readonly Keyword m_oldPrefix;
        private readonly Keyword m_newPrefix;

        public UpdatePresenterItemKeywordVisitor(PresenterItemTypeEnum itemType, Keyword oldPrefix, Keyword newPrefix)
        {
            m_itemType = itemType;
            m_oldPrefix = oldPrefix;
            m_newPrefix = newPrefix;
        }

        public void Visit(IPresenterItem presenterItem)
        {
            bool isTarget = m_itemType == PresenterItemTypeEnum.Match ? presenterItem is IPresenterItemMatch : presenterItem is IPresenterItemSegment;
            var keywordItem = presenterItem as IPresenterItemKeyword;
            if (!isTarget || keywordItem == null || keywordItem.IsKeywordListNull || keywordItem.KeywordList == null)
            {
                return;
            }
            foreach (Keyword keyword in new System.Collections.Generic.List<Keyword>(keywordItem.KeywordList))
            {
                if (StartsWith(keyword, m_oldPrefix))
                {
                    var renamed = new Keyword();
                    var terms = new System.Collections.Generic.List<string>(m_newPrefix.RawList);
                    for (int i = m_oldPrefix.Count; i < keyword.Count; i++)
                    {
                        terms.Add(keyword[i]);
                    }
                    renamed.CreateFromStringList(terms);
                    keywordItem.RemoveKeyword(keyword);
                    keywordItem.AddKeyword(renamed);
                }
            }
        }

        private static bool StartsWith(Keyword keyword, Keyword prefix)
        {
            if (prefix.Count > keyword.Count)
            {
                return false;
            }
            for (int i = 0; i < prefix.Count; i++)
            {
                if (Keyword.Compare_CI_AI(keyword[i], prefix[i]) != 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
