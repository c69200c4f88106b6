using System.Collections.Generic;

namespace Branevia.HorizonChase.Telemetry.Model
{
    /// <summary>
    /// Base class for Game Telemetry events
    /// </summary>
    public class TelemetryEvent
    {
        // type of telemetry event
        private TelemetryEventType m_eventType;

        /// <summary>
        /// Constructor
        /// </summary>
        public TelemetryEvent(TelemetryEventType p_evtType)
        {
            m_eventType = p_evtType;
        }

        /// <summary>
        /// Return event specific data of the telemetry event as a dictionary.
        /// </summary>
        public virtual Dictionary<string, object> GetEventData()
        {
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// Return event name of a telemetry event
        /// </summary>
        public string GetEventName()
        {
            return m_eventType.ToString();
        }
    }
}
