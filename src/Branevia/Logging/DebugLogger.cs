/*
 * Logger writing to the engine's Debug log, each line prefixed with the logger's name. Every
 * LogType has a level (0 by default); a message goes out when its level is at most that level.
 * Overloads without a level log at level 0. Messages with parameters are string.Format patterns.
 */
namespace Branevia.Logging
{
	public class DebugLogger : ILogger
	{
		private readonly string m_name;
		private readonly int[] m_levels = new int[3];

		public DebugLogger(string p_name)
		{
			m_name = p_name;
		}

		public void SetLogLevel(LogType p_type, int p_level)
		{
			m_levels[(int)p_type] = p_level;
		}

		public void SetLogLevel(int p_level)
		{
			for (int i = 0; i < m_levels.Length; i++)
			{
				m_levels[i] = p_level;
			}
		}

		public int GetLogLevel(LogType p_type)
		{
			return m_levels[(int)p_type];
		}

		public void Log(LogType p_type, int p_level, string p_message, params object[] p_params)
		{
			if (p_level > m_levels[(int)p_type])
			{
				return;
			}

			string text = "[" + m_name + "] " + (p_params != null && p_params.Length > 0 ? string.Format(p_message, p_params) : p_message);
			switch (p_type)
			{
				case LogType.WARNING:
					UnityEngine.Debug.LogWarning(text);
					break;
				case LogType.ERROR:
					UnityEngine.Debug.LogError(text);
					break;
				default:
					UnityEngine.Debug.Log(text);
					break;
			}
		}

		public void Log(string p_message, params object[] p_params)
		{
			Log(LogType.INFO, 0, p_message, p_params);
		}

		public void Log(int p_level, string p_message, params object[] p_params)
		{
			Log(LogType.INFO, p_level, p_message, p_params);
		}

		public void LogWarning(string p_message, params object[] p_params)
		{
			Log(LogType.WARNING, 0, p_message, p_params);
		}

		public void LogWarning(int p_level, string p_message, params object[] p_params)
		{
			Log(LogType.WARNING, p_level, p_message, p_params);
		}

		public void LogError(string p_message, params object[] p_params)
		{
			Log(LogType.ERROR, 0, p_message, p_params);
		}

		public void LogError(int p_level, string p_message, params object[] p_params)
		{
			Log(LogType.ERROR, p_level, p_message, p_params);
		}
	}
}
