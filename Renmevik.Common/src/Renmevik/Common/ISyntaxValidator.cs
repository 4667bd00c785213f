using System.ComponentModel;

namespace Renmevik.Common
{
    /// <summary>
    /// Checks a text input against syntax rules and tells which of their messages apply.
    /// </summary>
    public interface ISyntaxValidator : INotifyPropertyChanged
    {
        string Input { get; set; }

        bool IsValid { get; }

        string[] Violations { get; }
    }
}
