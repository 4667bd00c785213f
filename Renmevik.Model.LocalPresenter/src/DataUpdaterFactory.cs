/*
 * Hands out match-list updaters for the local presenter; the cache given to the constructor is not
 * kept, and each call builds a new MatchListDataUpdater with a null cache.
 */
using Renmevik.Model.Presenter;
using Renmevik.Model.PresenterCommon;

namespace Renmevik.Model.LocalPresenter
{
	class DataUpdaterFactory : IDataUpdaterFactory
	{
		internal DataUpdaterFactory(ICommonPresenterDataGlobalCache presenterDataGlobalCache)
		{

		}

		public IPresenterItemMatchListDataUpdater CreatePresenterItemMatchListDataUpdater()
		{
		    return new MatchListDataUpdater(null);
		}
	}
}
