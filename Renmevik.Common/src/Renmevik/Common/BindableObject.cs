using System.ComponentModel;

namespace Renmevik.Common
{
    /// <summary>
    /// An object that reports the changes of its properties (INotifyPropertyChanged).
    /// </summary>
    public class BindableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// True when the notification is about that property (an empty name stands for all of them).
        /// </summary>
        public static bool IsProperty(object sender, PropertyChangedEventArgs e, string propertyName)
        {
            return e != null && (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == propertyName);
        }
    }
}
