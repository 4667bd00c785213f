/*
 * Adds nothing to the common keyword manager holder; the constructor only passes the presenter
 * context to the base.
 */
using Renmevik.Library.Base;
using Renmevik.Model.PresenterCommon;
using Renmevik.Model.Presenter;

namespace Renmevik.Model.LocalPresenter
{
    public class KeywordManagerHolder : PresenterCommon.KeywordManagerHolder
    {
        public KeywordManagerHolder(IPresenterContext presenterContext) : base(presenterContext) { }
    }
}
