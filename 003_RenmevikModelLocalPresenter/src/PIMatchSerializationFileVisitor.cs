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
	internal class PIMatchSerializationFileVisitor : IPresenterItemVisitor
	{
        private string m_serializationFile;

        public PIMatchSerializationFileVisitor(string serializationFile)
        {
            m_serializationFile = serializationFile;
        }

        public PIMatch FoundLoadedMatch { get; private set; }
                	
        public void Visit(IPresenterItem presenterItem)
        {
            if (FoundLoadedMatch == null)
            {
                PIMatch presenterMatch = presenterItem as PIMatch;
                if (presenterMatch != null)
                {
                    if (presenterMatch.ExternalSerialization == m_serializationFile)
                    {
                        FoundLoadedMatch = presenterMatch;
                        return;
                    }
                }
            }
        }
	}
}
