using Renmevik.MediaServerUploadService.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Renmevik.Publishing.BackgroundTransferService
{
	/// <summary>
	/// Encapsule les exceptions liées au transfert fait par le service.
	/// </summary>
	public partial class BackgroundTransferException : Exception
	{
		/// <summary>
		/// Construit une exception sans détail sur la cause.
		/// </summary>
		internal BackgroundTransferException()
			: base()
		{
            this.Code = BackgroundTransferExceptionCode.Undefined;
		}

		/// <summary>
		/// Construit une exception pour encapsuler une autre exception générée durant une tâche de transfert.
		/// Le message est utilisé avec mention de l'exception interne.
		/// </summary>
		/// <param name="innerException">Exception originale interceptée.</param>
        /// <param name="code">Code: message deduit du code</param>
        internal BackgroundTransferException(Exception innerException, BackgroundTransferExceptionCode code)
            : this(s_exceptionMessages[code], innerException)
        {
            this.Code = code;
        }

		/// <summary>
		/// Construit une exception avec un message spécifique.
		/// </summary>
		/// <param name="message">Message décrivant l'exception.</param>
		internal BackgroundTransferException(string message)
			: base(message)
		{
            Code = BackgroundTransferExceptionCode.Undefined;
		}

		/// <summary>
		/// Construit une exception pour encapsuler une autre exception générée durant une tâche de transfert.
		/// </summary>
		/// <param name="innerException">Exception originale interceptée.</param>
		/// <param name="message">Message décrivant l'exception.</param>
		internal BackgroundTransferException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

        /// <summary>
        /// Codes associes aux exceptions, un message standard est associé à ce code.
        /// </summary>
        public BackgroundTransferExceptionCode Code { get; private set; }

        /// <summary>
        /// Convertit l'exception reçu de la complétion d'un webservice en exceptionde notre type correspondant.
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public static Exception GetWebResultException(System.ComponentModel.AsyncCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                return null;
            }

            if (
                e.Error is System.TimeoutException ||
                e.Error is System.ServiceModel.CommunicationException ||
                e.Error is System.Net.WebException
                )
            {
                return new BackgroundTransferException(e.Error, BackgroundTransferExceptionCode.NetworkProblem);
            }

            return new BackgroundTransferException(e.Error, BackgroundTransferExceptionCode.WebServiceProblem);
        }

        /// <summary>
        /// Maps les codes d'exceptions avec leur message correspndants.
        /// </summary>
        private static Dictionary<BackgroundTransferExceptionCode, string> s_exceptionMessages = new Dictionary<BackgroundTransferExceptionCode, string>()
        {
            {BackgroundTransferExceptionCode.UserCancelRequest, "User has cancelled operation." },
            {BackgroundTransferExceptionCode.InvalidState, "Invalid state {0} for operation {1}." },
            {BackgroundTransferExceptionCode.SourceFileError, "Unable to read local source file {0}" },
            {BackgroundTransferExceptionCode.TargetFileError, "Unable to open local target file {0} for write" },
            {BackgroundTransferExceptionCode.DownloadSourceFileError, "Unable to retrieve remote file {0}" },
            {BackgroundTransferExceptionCode.InvalidCredentialsFormat, "The format of the credentials is invalid" },
            {BackgroundTransferExceptionCode.CannotRemoveRunningJob, "Cannot remove a job from queue while it is running" },
            {BackgroundTransferExceptionCode.EmptySourceFile, "The source file {0} is empty" },
            {BackgroundTransferExceptionCode.NetworkProblem, "The web service cannot be contacted. Please verify your network connection." },
            {BackgroundTransferExceptionCode.WebServiceProblem, "The web service cannot processed the request." },
        };
	}
}
