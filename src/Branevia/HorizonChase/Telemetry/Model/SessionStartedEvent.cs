namespace Branevia.HorizonChase.Telemetry.Model
{
    /// <summary>
    /// Event raised when a session is started
    /// </summary>
    public class SessionStartedEvent : TelemetryEvent
    {
        /// <summary>
        /// Constructor
        /// </summary>
        private SessionStartedEvent(SessionStartedEventBuilder p_builder)
            : base(TelemetryEventType.SessionStarted)
        {
        }

        /// <summary>
        /// Builder for event class.
        /// Ideally, all Telemetry event classes should be built through
        /// their builders and clients should not instantiate the classes directly.
        /// E.g. SessionStartedEvent.Builder evtBuilder = new SessionStartedEvent.Builder();
        /// </summary>
        public class SessionStartedEventBuilder
        {
            public SessionStartedEventBuilder()
            {
            }

            /// <summary>
            /// Call to convert Builder instance into SessionStartedEvent
            /// instance.
            /// </summary>
            public SessionStartedEvent Build()
            {
                return new SessionStartedEvent(this);
            }
        }
    }
}
