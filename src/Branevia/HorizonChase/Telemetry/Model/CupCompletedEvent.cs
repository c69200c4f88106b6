using System.Collections.Generic;
using Branevia.HorizonChase.Telemetry.Helper;

namespace Branevia.HorizonChase.Telemetry.Model
{
    /// <summary>
    /// Event raised when a cup is completed
    /// </summary>
    public class CupCompletedEvent : TelemetryEvent
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="p_builder">Builder for the event</param>
        private CupCompletedEvent(CupCompletedEventBuilder p_builder)
            : base(TelemetryEventType.CupCompleted)
        {
            CupId = p_builder.CupId;
            CupRaceCount = p_builder.CupRaceCount;
            CompletionType = p_builder.CompletionType;
            CupTotalTime = p_builder.CupTotalTime;
        }

        /// <summary>
        /// Cup that was completed. e.g. Cup0
        /// </summary>
        public string CupId { get; private set; }

        /// <summary>
        /// Progress: Number of races attempted during cup (default 0).
        /// (Pipeline note: discretize into bins, e.g. 0,1,2-5,6-10,11-15,+20)
        /// </summary>
        public int CupRaceCount { get; private set; }

        /// <summary>
        /// Completion type achieved. e.g. Undertime, OnTime, Overtime
        /// </summary>
        public TelemetryCompletionType CompletionType { get; private set; }

        /// <summary>
        /// Total Time shared by the races that comprise a cup (default 0)
        /// (Pipeline note: discretize into deciles)
        /// </summary>
        public int CupTotalTime { get; private set; }

        /// <summary>
        /// Get event specific data as a dictionary
        /// </summary>
        public override Dictionary<string, object> GetEventData()
        {
            Dictionary<string, object> data = base.GetEventData();
            data.Add("CupId", this.CupId);
            data.Add("CupRaceCount", this.CupRaceCount);
            data.Add("CompletionType", this.CompletionType.ToString());
            data.Add("CupTotalTime", this.CupTotalTime);
            return data;
        }

        /// <summary>
        /// Builder for event class.
        /// Ideally, all Telemetry event classes should be built through
        /// their builders and clients should not instantiate the classes directly.
        /// E.g. CupCompletedEvent.Builder evtBuilder = new CupCompletedEvent.Builder();
        /// </summary>
        public class CupCompletedEventBuilder
        {
            public string CupId;
            public int CupRaceCount;
            public TelemetryCompletionType CompletionType;
            public int CupTotalTime;

            public CupCompletedEventBuilder()
            {
                CupId = "Invalid";
                CupRaceCount = 0;
                CompletionType = TelemetryCompletionType.Invalid;
                CupTotalTime = 0;
            }

            /// <summary>
            /// Call to convert Builder instance into Event instance.
            /// </summary>
            public CupCompletedEvent Build()
            {
                return new CupCompletedEvent(this);
            }
        }
    }
}
