/*
 * Wraps an optional external logger and forwards each message only when that logger exists and its
 * level passes the method's threshold; a null logger silently drops everything.
 */
namespace Renmevik.Library
{
	using System;

	internal class LoggerExternalAdapter : IInternalLogger
	{
		private IExternalLogger m_logger;

		public LoggerExternalAdapter(IExternalLogger logger)
		{
			m_logger = logger;
		}

		public void LogError(Exception exception, string format = null, params object[] args)
		{
			// Errors pass at any level except None.
			if (m_logger != null && m_logger.Level != LoggingLevel.None)
				m_logger.LogError(exception, format, args);
		}

		public void LogWarning(string format, params object[] args)
		{
			// Warnings require a level at or above Metrics.
			if (m_logger != null && m_logger.Level >= LoggingLevel.Metrics)
				m_logger.LogWarning(format, args);
		}

		public void LogVerbose(string format, params object[] args)
		{
			if (m_logger != null && m_logger.Level >= LoggingLevel.Verbose)
				m_logger.LogVerbose(format, args);
		}

		public void LogInfo(string format, params object[] args)
		{
			if (m_logger != null && m_logger.Level >= LoggingLevel.Info)
				m_logger.LogInfo(format, args);
		}
	}
}
