/*
 * Wraps a library DocumentFastUpdateHint so it can travel through the presenter's
 * IDocumentFastUpdateHint interface. The wrapped hint is stored as given and stays replaceable
 * through its public setter.
 */
using Renmevik.Model.Presenter;
using Renmevik.Library;

namespace Renmevik.Model.LocalPresenter
{
    /// <summary>
    /// Provides information about a match update.
    /// </summary>
    public class LocalDocumentFastUpdateHint : IDocumentFastUpdateHint
    {
        public Renmevik.Library.DocumentFastUpdateHint LibraryDocumentFastUpdateHint { get; set; }

        public LocalDocumentFastUpdateHint(Renmevik.Library.DocumentFastUpdateHint libraryDocumentFastUpdateHint)
        {
            LibraryDocumentFastUpdateHint = libraryDocumentFastUpdateHint;
        }
    }
}
