/*
 * Delegate for session events. It gives the session's Guid and an exception for a failed step.
 */
using System;

namespace Renmevik.Publishing.BackgroundTransferService
{
    public delegate void SessionEventHandler(object sender, Guid sessionId, Exception error);
}
