using System;

namespace Renmevik.Model.Presenter
{
    /// <summary>
    /// The presenter model was used against its rules, or its library failed.
    /// </summary>
    public class PresenterModelException : Exception
    {
        public PresenterModelException(string message)
            : base(message)
        {
        }

        public PresenterModelException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public enum PresenterDataErrorExceptionDetail
    {
        PresenterItemNotFound
    }

    /// <summary>
    /// An error of the presenter's data, reported through the error manager.
    /// </summary>
    public class PresenterDataErrorException : Exception
    {
        public PresenterDataErrorException(PresenterDataErrorExceptionDetail detail)
            : base(detail.ToString())
        {
            Detail = detail;
        }

        public PresenterDataErrorExceptionDetail Detail { get; private set; }
    }
}
