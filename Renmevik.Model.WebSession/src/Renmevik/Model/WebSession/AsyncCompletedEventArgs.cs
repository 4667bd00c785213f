using System;

namespace Renmevik.Model.WebSession
{
    /// <summary>
    /// Completion of an asynchronous call of WebServiceClient with its result.
    /// </summary>
    public class AsyncCompletedEventArgs<T> : System.ComponentModel.AsyncCompletedEventArgs
    {
        public AsyncCompletedEventArgs(T result, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            Result = result;
        }

        public T Result { get; private set; }
    }
}
