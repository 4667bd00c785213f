using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Renmevik.Library.Base;
using Renmevik.LibraryCore.WebServices;

namespace Renmevik.ViewModel.Session
{
    /// <summary>
    /// Edits the keywords that its keyword templates ask for: one value per template
    /// (TemplatedKeywords), which the view edits.
    /// </summary>
    public class TemplatedKeywordListEditViewModel : ViewModelBase, ITemplatedKeywordListEditViewModel
    {
        private KeywordTemplate[] m_keywordTemplates;
        private List<TemplatedKeywordViewModel> m_templatedKeywords = new List<TemplatedKeywordViewModel>();

        public KeywordTemplate[] KeywordTemplates
        {
            get { return m_keywordTemplates; }
            set
            {
                m_templatedKeywords.ForEach(keyword => keyword.PropertyChanged -= OnTemplatedKeywordPropertyChanged);
                m_keywordTemplates = value;
                m_templatedKeywords = (value ?? new KeywordTemplate[0]).Select(template => new TemplatedKeywordViewModel(template)).ToList();
                m_templatedKeywords.ForEach(keyword => keyword.PropertyChanged += OnTemplatedKeywordPropertyChanged);
                RaisePropertyChanged("KeywordTemplates");
                RaisePropertyChanged("TemplatedKeywords");
                RaisePropertyChanged("HasTemplates");
                OnTemplatedKeywordPropertyChanged(this, null);
            }
        }

        public IList<TemplatedKeywordViewModel> TemplatedKeywords
        {
            get { return m_templatedKeywords.AsReadOnly(); }
        }

        public bool HasTemplates
        {
            get { return m_templatedKeywords.Count != 0; }
        }

        public bool IsValid
        {
            get { return m_templatedKeywords.All(keyword => !keyword.Template.IsMandatory || !string.IsNullOrWhiteSpace(keyword.Value)); }
        }

        public KeywordList Keywords
        {
            get
            {
                var keywords = new KeywordList();
                keywords.AddRange(m_templatedKeywords.Where(keyword => !string.IsNullOrWhiteSpace(keyword.Value))
                    .Select(keyword => new Keyword(new[] { keyword.Template.Category, keyword.Value.Trim() })));
                return keywords;
            }
        }

        private void OnTemplatedKeywordPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("IsValid");
            RaisePropertyChanged("Keywords");
        }
    }
}
