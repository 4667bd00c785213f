using System;
using System.ComponentModel;

namespace Renmevik.Model.WebSession
{
    public static class ErrorHelper
    {
        /// <summary>
        /// The error of a completed WebServiceClient call, null if it succeeded.
        /// </summary>
        public static Exception GetWCFClientResultException(AsyncCompletedEventArgs e)
        {
            if (e == null || e.Error == null)
            {
                return null;
            }
            return WebServiceClientResultException.EnsureExceptionWithMessage(e.Error);
        }
    }
}
