using System.ComponentModel;

namespace Renmevik.Common
{
    /// <summary>
    /// Base of the objects that tell their listeners when one of their properties changes.
    /// </summary>
    public class BindableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Whether a PropertyChanged notification is about the named property; an empty name
        /// stands for all the properties of the sender.
        /// </summary>
        public static bool IsProperty(object sender, PropertyChangedEventArgs e, string propertyName)
        {
            return e != null && (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == propertyName);
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
