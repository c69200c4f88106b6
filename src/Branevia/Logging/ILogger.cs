/*
 * Logging contract with a numeric level per LogType and a setter for all levels. Log, LogWarning
 * and LogError overloads take an optional level, a message and params arguments.
 */
namespace Branevia.Logging
{
	public interface ILogger
	{
		void SetLogLevel(LogType p_type, int p_level);
		
		void SetLogLevel(int p_level);
		
		int GetLogLevel(LogType p_type);
		
		void Log(LogType p_type, int p_level, string p_message, params object[] p_params);

        void Log (string p_message, params object[] p_params);

        void Log(int p_level, string p_message, params object[] p_params);

		void LogWarning (string p_message, params object[] p_params);

		void LogWarning (int p_level, string p_message, params object[] p_params);

		void LogError (string p_message, params object[] p_params);

		void LogError (int p_level, string p_message, params object[] p_params);
	}
    
    /// <summary>
    /// This LogType is separate from UnityEngine.LogType, so files importing both namespaces must
    /// qualify it.
    /// </summary>
    public enum LogType
    {
        INFO,
        WARNING,
        ERROR
    }
}
