/*
 * Defines the exception that synchronization processes raise, carrying a
 * SynchronizationExceptionCode that picks a fixed message and drives two retry flags. Constructors
 * taking a code look its text up in a static table, then record the code; the other constructors
 * take a caller's message. ShouldRetry is true only for the four lock codes; CanRetry also allows
 * every other code except the two missing-collection codes and the deleted-document code.
 */
using System;
using System.Resources;
using System.Collections.Generic;

namespace Renmevik.Library.Synchronization
{
    /// <summary>
    /// This class is intended to be raised by processes working in the synchronization. If should not be thrown by the public interface.
    /// <para><see cref="SynchronizationException.CanRetry"/> Whether the operation that failed can be retried or not.</para>
    /// <para><see cref="SynchronizationException.ShouldRetry"/> Whether the operation should be retried automatically or not.</para>
    /// </summary>
    internal class SynchronizationException : Exception
    {
        internal SynchronizationException()
        {
            Code = SynchronizationExceptionCode.Undefined;
        }

        /// <summary>
        /// The message comes from s_exceptionMessages, so the code must be one of its keys. The
        /// call chains to the (message, inner) constructor first, and Code is assigned only after
        /// that returns.
        /// </summary>
        internal SynchronizationException(Exception innerException, SynchronizationExceptionCode code)
            : this(s_exceptionMessages[code], innerException)
        {
            Code = code;
        }

        /// <summary>
        /// Swaps the argument order so the inner exception can be optional, then forwards to the
        /// constructor above.
        /// </summary>
        internal SynchronizationException(SynchronizationExceptionCode code, Exception innerException = null)
            : this(innerException, code)
        { }

        internal SynchronizationException(string message)
            : base(message)
        {
            Code = SynchronizationExceptionCode.Undefined;
        }

        /// <summary>
        /// Leaves Code at the enum's default value; the code-based constructor relies on this and
        /// sets Code itself afterwards.
        /// </summary>
        internal SynchronizationException(string message, Exception innerException)
            : base(message, innerException)
        { }

        private static Dictionary<SynchronizationExceptionCode, string> s_exceptionMessages =
            new Dictionary<SynchronizationExceptionCode, string>
            {
                { SynchronizationExceptionCode.Undefined, "Unexpected error. Details follow." },
                { SynchronizationExceptionCode.LocalDocumentIsLocked, "The document on the device is locked." },
                { SynchronizationExceptionCode.RemoteDocumentIsLocked, "The document on the platform is locked." },
                { SynchronizationExceptionCode.LocalCollectionIsLocked, "The collection on the device is locked." },
                { SynchronizationExceptionCode.RemoteCollectionIsLocked, "The collection on the platform is locked." },
                { SynchronizationExceptionCode.LocalCollectionDoesNotExist, "The destination collection on the device does not exist." },
                { SynchronizationExceptionCode.RemoteCollectionDoesNoExist, "The destination collection on the platform does not exist." },
                { SynchronizationExceptionCode.LocalDocumentHasBeenDeleted, "The local document has been deleted." }
            };

        public SynchronizationExceptionCode Code { get; private set; }

        /// <summary>
        /// Example: a RemoteDocumentIsLocked code gives true through ShouldRetry,
        /// LocalDocumentHasBeenDeleted gives false, and Undefined falls through to true.
        /// </summary>
        public bool CanRetry
        {
            get
            {
                if (ShouldRetry)
                    return true;
                else if (
                    Code == SynchronizationExceptionCode.LocalCollectionDoesNotExist
                 || Code == SynchronizationExceptionCode.RemoteCollectionDoesNoExist
                 || Code == SynchronizationExceptionCode.LocalDocumentHasBeenDeleted
                 )
                    return false;
                else
                    return true;
            }
        }

        public bool ShouldRetry
        {
            get
            {
                if (
                    Code == SynchronizationExceptionCode.LocalDocumentIsLocked
                 || Code == SynchronizationExceptionCode.RemoteDocumentIsLocked
                 || Code == SynchronizationExceptionCode.LocalCollectionIsLocked
                 || Code == SynchronizationExceptionCode.RemoteCollectionIsLocked
                  )
                    return true;
                else
                    return false;
            }
        }
    }

}
