using System.Collections.Generic;

namespace Branevia.HorizonChase.Telemetry.Model
{
    /// <summary>
    /// Event raised when an upgrade is unlocked
    /// </summary>
    public class UpgradeUnlockedEvent : TelemetryEvent
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="p_builder">Builder for the event</param>
        private UpgradeUnlockedEvent(UpgradeUnlockedEventBuilder p_builder)
            : base(TelemetryEventType.UpgradeUnlocked)
        {
            UpgradeId = p_builder.UpgradeId;
            RaceId = p_builder.RaceId;
            GameRaceCount = p_builder.GameRaceCount;
        }

        /// <summary>
        /// Upgrade that was unlocked. e.g. acceleration10
        /// </summary>
        public string UpgradeId { get; private set; }

        /// <summary>
        /// Race during which the upgrade was unlocked. e.g. 1-4
        /// </summary>
        public string RaceId { get; private set; }

        /// <summary>
        /// Progress: Number of races attempted at game level (default 0)
        /// (Pipeline note: discretize into bins, e.g. 0,1,2-5,6-10,11-15,+20
        /// </summary>
        public int GameRaceCount { get; private set; }

        /// <summary>
        /// Get event specific data as a dictionary
        /// </summary>
        public override Dictionary<string, object> GetEventData()
        {
            Dictionary<string, object> data = base.GetEventData();
            data.Add("UpgradeId", this.UpgradeId);
            data.Add("RaceId", this.RaceId);
            data.Add("GameRaceCount", this.GameRaceCount);
            return data;
        }

        /// <summary>
        /// Builder for event class.
        /// Ideally, all Telemetry event classes should be built through
        /// their builders and clients should not instantiate the classes directly.
        /// E.g. UpgradeUnlockedEvent.Builder evtBuilder = new UpgradeUnlockedEvent.Builder();
        /// </summary>
        public class UpgradeUnlockedEventBuilder
        {
            public string UpgradeId;
            public string RaceId;
            public int GameRaceCount;

            public UpgradeUnlockedEventBuilder()
            {
                UpgradeId = "Invalid";
                RaceId = "Invalid";
                GameRaceCount = 0;
            }

            /// <summary>
            /// Call to convert Builder instance into Event instance.
            /// </summary>
            public UpgradeUnlockedEvent Build()
            {
                return new UpgradeUnlockedEvent(this);
            }
        }
    }
}
