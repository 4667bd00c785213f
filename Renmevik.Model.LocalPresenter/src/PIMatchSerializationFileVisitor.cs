/*
 * Searches visited presenter items for the first PIMatch whose ExternalSerialization equals the
 * file string passed to the constructor, and exposes it through FoundLoadedMatch. The caller
 * drives the traversal and calls Visit once per item.
 */
using Renmevik.Common;
using Renmevik.DCPSecurity;
using Renmevik.Model.Presenter;
using Renmevik.Model.PresenterCommon;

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
            // Once a match is found, later items are ignored, so the first match in visit order
            // wins. The test is exact, case-sensitive string equality.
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
