/*
 * Logging contract with one method per severity, each taking a format string and arguments; only
 * the error method adds an exception and makes the format optional.
 */
using System;
using Renmevik.Library;


namespace Renmevik.Library
{
	public interface IInternalLogger
	{
		void LogError( Exception exception, string format = null, params object[] args );
		void LogWarning( string format, params object[] args );
		void LogVerbose( string format, params object[] args );
		void LogInfo( string format, params object[] args );
	}
}
