using System.Collections.Generic;
using Branevia.HorizonChase.Telemetry.Helper;

namespace Branevia.HorizonChase.Telemetry.Model
{
    /// <summary>
    /// Event raised when the game is completed
    /// </summary>
    public class GameCompletedEvent : TelemetryEvent
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="p_builder">Builder for the event</param>
        private GameCompletedEvent(GameCompletedEventBuilder p_builder)
            : base(TelemetryEventType.GameCompleted)
        {
            GameTotalCoins = p_builder.GameTotalCoins;
            GameRaceCount = p_builder.GameRaceCount;
            CompletionType = p_builder.CompletionType;
            GameTotalTime = p_builder.GameTotalTime;
        }

        /// <summary>
        /// Amount of coins owned by player when the game is completed
        /// (Pipeline note: discretize into deciles)
        /// </summary>
        public int GameTotalCoins { get; private set; }

        /// <summary>
        /// Number of races attempted at game level (default 0).
        /// (Pipeline note: discretize into bins, e.g. 0-10, 11-20, 21-30, 31-40, 41-50, +51)
        /// </summary>
        public int GameRaceCount { get; private set; }

        /// <summary>
        /// One of: Glutton, AwardCollector, OnTimeKiller
        /// </summary>
        public TelemetryCompletionType CompletionType { get; private set; }

        /// <summary>
        /// Total Time shared by the races that comprise the whole game (default 0)
        /// (Pipeline note: discretize into deciles)
        /// </summary>
        public int GameTotalTime { get; private set; }

        /// <summary>
        /// Get event specific data as a dictionary
        /// </summary>
        public override Dictionary<string, object> GetEventData()
        {
            Dictionary<string, object> data = base.GetEventData();
            data.Add("GameTotalCoins", this.GameTotalCoins);
            data.Add("GameRaceCount", this.GameRaceCount);
            data.Add("CompletionType", this.CompletionType.ToString());
            data.Add("GameTotalTime", this.GameTotalTime);
            return data;
        }       

        /// <summary>
        /// Builder for event class.
        /// Ideally, all Telemetry event classes should be built through
        /// their builders and clients should not instantiate the classes directly.
        /// E.g. GameCompletedEvent.Builder evtBuilder = new GameCompletedEvent.Builder();
        /// </summary>
        public class GameCompletedEventBuilder
        {
            public int GameTotalCoins;
            public int GameRaceCount;
            public TelemetryCompletionType CompletionType;
            public int GameTotalTime;

            public GameCompletedEventBuilder()
            {
                GameTotalCoins = 0;
                GameRaceCount = 0;
                CompletionType = TelemetryCompletionType.Invalid;
                GameTotalTime = 0;
            }

            /// <summary>
            /// Call to convert Builder instance into Event instance.
            /// </summary>
            public GameCompletedEvent Build()
            {
                return new GameCompletedEvent(this);
            }
        }
    }
}
