using System;

namespace Renmevik.Publishing.BackgroundTransferService
{
    /// <summary>
    /// Constructors whose message is the standard message of the code, formatted with args.
    /// </summary>
    public partial class BackgroundTransferException
    {
        internal BackgroundTransferException(BackgroundTransferExceptionCode code, params string[] args)
            : base(FormatMessage(code, args))
        {
            Code = code;
        }

        internal BackgroundTransferException(Exception innerException, BackgroundTransferExceptionCode code, params string[] args)
            : base(FormatMessage(code, args), innerException)
        {
            Code = code;
        }

        private static string FormatMessage(BackgroundTransferExceptionCode code, string[] args)
        {
            string message;
            if (!s_exceptionMessages.TryGetValue(code, out message))
            {
                return code.ToString();
            }
            return string.Format(message, args);
        }
    }
}
