/*
 * Telemetry provider that sends each event to Unity Analytics as a custom event named after the
 * event type, with the event's data as parameters. Events are sent only between Initialize and
 * Shutdown; SubmitEvent is true when Analytics accepted the event.
 */
using UnityEngine.Analytics;

namespace Branevia.HorizonChase.Telemetry.Provider
{
	using Logging;
	using Model;

	public class UnityAnalyticsTelemetryProvider : ITelemetryProvider
	{
		private static readonly ILogger m_logger = LoggerFactory.GetLogger("UnityAnalyticsTelemetryProvider");

		private bool m_initialized;

		public bool Initialize()
		{
			m_initialized = true;
			return true;
		}

		public bool SubmitEvent(TelemetryEvent p_evt)
		{
			if (!m_initialized)
			{
				m_logger.LogWarning("Event {0} submitted before Initialize; dropped.", p_evt.GetEventName());
				return false;
			}

			AnalyticsResult result = Analytics.CustomEvent(p_evt.GetEventName(), p_evt.GetEventData());
			if (result != AnalyticsResult.Ok)
			{
				m_logger.LogWarning("Event {0} not sent: {1}", p_evt.GetEventName(), result);
				return false;
			}

			return true;
		}

		public void Shutdown()
		{
			m_initialized = false;
		}
	}
}
