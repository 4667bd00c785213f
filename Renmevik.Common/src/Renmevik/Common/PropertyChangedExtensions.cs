using System.ComponentModel;

namespace Renmevik.Common
{
    /// <summary>
    /// BindableObject.IsProperty called on the sender or on the notification.
    /// </summary>
    public static class PropertyChangedExtensions
    {
        public static bool IsProperty(this object sender, PropertyChangedEventArgs e, string propertyName)
        {
            return BindableObject.IsProperty(sender, e, propertyName);
        }

        public static bool IsProperty(this PropertyChangedEventArgs e, object sender, string propertyName)
        {
            return BindableObject.IsProperty(sender, e, propertyName);
        }
    }
}
