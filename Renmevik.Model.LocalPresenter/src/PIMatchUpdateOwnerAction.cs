/*
 * A plain data record that pairs a PIMatch with a PICollection and an OwnerAction;
 * PIMatchUpdateOwnerVisitor fills its Result with these.
 */
using Renmevik.Common;
using Renmevik.DCPSecurity;
using Renmevik.Model.Presenter;
using Renmevik.Model.PresenterCommon;

namespace Renmevik.Model.LocalPresenter
{
	public class PIMatchUpdateOwnerAction
	{
        public PIMatch PIMatch { get; set; }
        public OwnerAction OwnerAction { get; set; }
        public PICollection PICollection { get; set; }
    }
}
