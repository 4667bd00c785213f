using Renmevik.Common;
using Renmevik.DCPSecurity;
using Renmevik.Drawing;
using Renmevik.Library.Internal.Web;
using Renmevik.LocalSessionRepository;
using Renmevik.Model.Presenter;
using Renmevik.Model.PresenterCommon;
using Renmevik.Tagging;
using Renmevik.Upload;
using Renmevik.UserManager;
using Renmevik.UserPermissions;
using Renmevik.Web;

namespace Renmevik.Model.LocalPresenter
{
	public class PIMatchUpdateOwnerAction
	{
        public PIMatch PIMatch { get; set; }
        public OwnerAction OwnerAction { get; set; }
        public PICollection PICollection { get; set; }
    }
}
