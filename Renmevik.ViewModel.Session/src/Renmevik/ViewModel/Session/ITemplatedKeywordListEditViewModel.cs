using System.ComponentModel;
using Renmevik.Library.Base;

namespace Renmevik.ViewModel.Session
{
    /// <summary>
    /// Edits the keywords that a list of keyword templates asks for.
    /// </summary>
    public interface ITemplatedKeywordListEditViewModel : INotifyPropertyChanged
    {
        bool HasTemplates { get; }

        /// <summary>True when every mandatory keyword has a value.</summary>
        bool IsValid { get; }

        /// <summary>The keywords given: category and value.</summary>
        KeywordList Keywords { get; }
    }
}
