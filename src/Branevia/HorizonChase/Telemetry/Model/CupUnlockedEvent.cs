using System.Collections.Generic;

namespace Branevia.HorizonChase.Telemetry.Model
{
    /// <summary>
    /// Event raised when a cup is unlocked
    /// </summary>
    public class CupUnlockedEvent : TelemetryEvent
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="p_builder">Builder for the event</param>
        private CupUnlockedEvent(CupUnlockedEventBuilder p_builder)
            : base(TelemetryEventType.CupUnlocked)
        {
            CupId = p_builder.CupId;
            RaceId = p_builder.RaceId;
            GameRaceCount = p_builder.GameRaceCount;
        }

        /// <summary>
        /// Cup that was unlocked. e.g. Cup0
        /// </summary>
        public string CupId { get; private set; }

        /// <summary>
        /// Race during which the cup was unlocked. e.g. TheMine
        /// </summary>
        public string RaceId { get; private set; }

        /// <summary>
        /// Progress: Number of races attempted at game level (default 0).
        /// (Pipeline note: discretize into bins, e.g. 0,1,2-5,6-10,11-15,+20)
        /// </summary>
        public int GameRaceCount { get; private set; }

        /// <summary>
        /// Get event specific data as a dictionary
        /// </summary>
        public override Dictionary<string, object> GetEventData()
        {
            Dictionary<string, object> data = base.GetEventData();
            data.Add("CupId", this.CupId);
            data.Add("RaceId", this.RaceId);
            data.Add("GameRaceCount", this.GameRaceCount);
            return data;
        }

        /// <summary>
        /// Builder for event class.
        /// Ideally, all Telemetry event classes should be built through
        /// their builders and clients should not instantiate the classes directly.
        /// E.g. CupUnlockedEvent.Builder evtBuilder = new CupUnlockedEvent.Builder();
        /// </summary>
        public class CupUnlockedEventBuilder
        {
            public string CupId;
            public string RaceId;
            public int GameRaceCount;

            public CupUnlockedEventBuilder()
            {
                CupId = "Invalid";
                RaceId = "Invalid";
                GameRaceCount = 0;
            }

            /// <summary>
            /// Call to convert Builder instance into Event instance.
            /// </summary>
            public CupUnlockedEvent Build()
            {
                return new CupUnlockedEvent(this);
            }
        }
    }
}
