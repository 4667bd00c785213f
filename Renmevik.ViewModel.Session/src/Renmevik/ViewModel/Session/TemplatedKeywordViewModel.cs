using Renmevik.LibraryCore.WebServices;

namespace Renmevik.ViewModel.Session
{
    /// <summary>
    /// The value that the user gives to one keyword template.
    /// </summary>
    public class TemplatedKeywordViewModel : ViewModelBase
    {
        private string m_value;

        public TemplatedKeywordViewModel(KeywordTemplate template)
        {
            Template = template;
        }

        public KeywordTemplate Template { get; private set; }

        public string Value
        {
            get { return m_value; }
            set
            {
                m_value = value;
                RaisePropertyChanged("Value");
            }
        }
    }
}
