/*
 * Hands out named loggers; one logger per name, shared by every caller that asks for it.
 */
using System.Collections.Generic;

namespace Branevia.Logging
{
	public static class LoggerFactory
	{
		private static readonly Dictionary<string, ILogger> m_loggers = new Dictionary<string, ILogger>();

		public static ILogger GetLogger(string p_name)
		{
			ILogger logger;
			if (!m_loggers.TryGetValue(p_name, out logger))
			{
				logger = new DebugLogger(p_name);
				m_loggers.Add(p_name, logger);
			}
			return logger;
		}
	}
}
