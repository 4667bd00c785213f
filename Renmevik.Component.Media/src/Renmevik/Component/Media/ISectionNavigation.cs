using Renmevik.Model.Presenter;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// A document player's sections (laid end to end on its timeline) and their sectors, seen
    /// from the current position. A sector is "next" when its cue-in lies after the position,
    /// "previous" when before; stepping into the next (previous) sections looks past the current
    /// section.
    /// </summary>
    public interface ISectionNavigation
    {
        int GetSectionCount();

        int GetCurrentSectionIndex();

        IPresenterItemSection GetCurrentSection();

        IPresenterItemSection GetPrevSection();

        /// <summary>
        /// Where a section starts on the timeline.
        /// </summary>
        long GetSectionStart(IPresenterItemSection section);

        /// <summary>
        /// Goes to the start of the next section; false when there is none.
        /// </summary>
        bool GotoNextSection(bool play);

        IPresenterItemSector GetCurrentSector();

        IPresenterItemSector GetCurrentSector(ISectorNavigationFilter filter);

        IPresenterItemSector GetNextSector(bool stepIntoNextSections, ISectorNavigationFilter filter);

        IPresenterItemSector GetPrevSector(bool stepIntoPrevSections, ISectorNavigationFilter filter);

        /// <summary>
        /// The first sector of the current section, or of the document.
        /// </summary>
        IPresenterItemSector GetFirstSector(bool inWholeDocument, ISectorNavigationFilter filter);
    }
}
