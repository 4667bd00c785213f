using System.Reflection;
using Renmevik.Model.Presenter;

namespace Renmevik.Model.LocalPresenter
{
    /// <summary>
    /// The properties of the local presenter items that listeners watch by name.
    /// </summary>
    public static class PresenterItem
    {
        public static readonly PropertyInfo IsRetrievedProperty = typeof(IPresenterItem).GetProperty("IsRetrieved");
        public static readonly PropertyInfo StateProperty = typeof(IPresenterItem).GetProperty("State");
    }
}
