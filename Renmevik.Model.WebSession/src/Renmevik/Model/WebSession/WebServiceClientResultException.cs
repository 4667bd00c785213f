using System;
using System.ServiceModel;

namespace Renmevik.Model.WebSession
{
    /// <summary>
    /// A call of the cloud library refused by the server. Its message tells the error; a fault
    /// whose reason is an error number keeps that number as its message.
    /// </summary>
    public class WebServiceClientResultException : Exception
    {
        public WebServiceClientResultException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Returns the exception itself when it has a message, else one that explains it.
        /// </summary>
        public static Exception EnsureExceptionWithMessage(Exception exception)
        {
            if (exception == null || !string.IsNullOrEmpty(exception.Message))
            {
                return exception;
            }
            string message = exception is FaultException ? "The cloud library has refused the request." : "The cloud library cannot be reached.";
            return new WebServiceClientResultException(message, exception);
        }
    }
}
