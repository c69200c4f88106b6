using System.Collections.Generic;

namespace Branevia.HorizonChase.Telemetry.Model
{
    /// <summary>
    /// Event raised when a session is ended
    /// </summary>
    public class SessionEndedEvent : TelemetryEvent
    {
        /// <summary>
        /// Constructor
        /// </summary>
        private SessionEndedEvent(SessionEndedEventBuilder p_builder) 
            : base(TelemetryEventType.SessionEnded)
        {
            SessionGameplayTime = p_builder.SessionGameplayTime;
            SessionRaceCount = p_builder.SessionRaceCount;
        }

        /// <summary>
        /// Time spent per session.
        /// </summary>
        public int SessionGameplayTime { get; private set; }

        /// <summary>
        /// Number of races attempted per session. (default 0).
        /// (Pipeline note: discretize into bins, e.g. 0,1,2-5,6-10,11-15,+20)
        /// </summary>
        public int SessionRaceCount { get; private set; }

        /// <summary>
        /// Get event specific data as a dictionary
        /// </summary>
        public override Dictionary<string, object> GetEventData()
        {
            Dictionary<string, object> data = base.GetEventData();
            data.Add("SessionGameplayTime", this.SessionGameplayTime);
            data.Add("SessionRaceCount", this.SessionRaceCount);
            return data;
        }

        /// <summary>
        /// Builder for event class.
        /// Ideally, all Telemetry event classes should be built through
        /// their builders and clients should not instantiate the classes directly.
        /// E.g. SessionEndedEvent.Builder evtBuilder = new SessionEndedEvent.Builder();
        /// </summary>
        public class SessionEndedEventBuilder
        {
            public int SessionGameplayTime;
            public int SessionRaceCount;

            public SessionEndedEventBuilder()
            {
                SessionGameplayTime = 0;
                SessionRaceCount = 0;
            }

            /// <summary>
            /// Call to convert Builder instance into SessionEndedEvent
            /// instance.
            /// </summary>
            public SessionEndedEvent Build()
            {
                return new SessionEndedEvent(this);
            }
        }
    }
}
