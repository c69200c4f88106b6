/*
 * Telemetry event for a finished race after the first: the race, position, time, coins ratio,
 * remaining fuel, car, play count, upgrades used and the game-level totals.
 */
using System.Collections.Generic;

namespace Branevia.HorizonChase.Telemetry.Model
{
    /// <summary>
    /// Event raised when a player completes a race (any but his first, which raises FirstRaceCompletedEvent)
    /// </summary>
    public class RaceCompletedEvent : TelemetryEvent
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="p_builder">Builder for the event</param>
        private RaceCompletedEvent(RaceCompletedEventBuilder p_builder)
            : base(TelemetryEventType.RaceCompleted)
        {
            RaceId = p_builder.RaceId;
            PlayerPosition = p_builder.PlayerPosition;
            RaceTime = p_builder.RaceTime;
            RaceCoinsRatio = p_builder.RaceCoinsRatio;
            RaceRemainingFuel = p_builder.RaceRemainingFuel;
            CarId = p_builder.CarId;
            RaceTimesPlayed = p_builder.RaceTimesPlayed;
            RaceUpgradesUsed = p_builder.RaceUpgradesUsed;
            GameTotalCoins = p_builder.GameTotalCoins;
            GameRaceCount = p_builder.GameRaceCount;
        }

        /// <summary>
        /// Race completed (e.g. Runway)
        /// </summary>
        public string RaceId { get; private set; }

        /// <summary>
        /// Player's rank position
        /// </summary>
        public int PlayerPosition { get; private set; }

        /// <summary>
        /// Time taken to finish in seconds
        /// (Pipeline note: discretize into deciles)
        /// </summary>
        public float RaceTime { get; private set; }

        /// <summary>
        /// race score / max score
        /// </summary>
        public float RaceCoinsRatio { get; private set; }

        /// <summary>
        /// Fuel left after completing race
        /// </summary>
        public float RaceRemainingFuel { get; private set; }

        /// <summary>
        /// Car used (e.g. Fury)
        /// </summary>
        public string CarId { get; private set; }

        /// <summary>
        /// Number of times race was played at race level
        /// </summary>
        public int RaceTimesPlayed { get; private set; }

        /// <summary>
        /// Number of upgrades used during race
        /// </summary>
        public int RaceUpgradesUsed { get; private set; }

        /// <summary>
        /// Total coins at game level.
        /// (Pipeline note: discretize into deciles)
        /// </summary>
        public int GameTotalCoins { get; private set; }

        /// <summary>
        /// Number of races attempted at game level (default 0).
        /// (Pipeline note: discretize into bins, eg 0,1,2-5,..., 21-25)
        /// </summary>
        public int GameRaceCount { get; private set; }

        /// <summary>
        /// Get event specific data as a dictionary
        /// </summary>
        public override Dictionary<string, object> GetEventData()
        {
            Dictionary<string, object> data = base.GetEventData();
            data.Add("RaceId", this.RaceId);
            data.Add("PlayerPosition", this.PlayerPosition);
            data.Add("RaceTime", this.RaceTime);
            data.Add("RaceCoinsRatio", this.RaceCoinsRatio);
            data.Add("RaceRemainingFuel", this.RaceRemainingFuel);
            data.Add("CarId", this.CarId);
            data.Add("RaceTimesPlayed", this.RaceTimesPlayed);
            data.Add("RaceUpgradesUsed", this.RaceUpgradesUsed);
            data.Add("GameTotalCoins", this.GameTotalCoins);
            data.Add("GameRaceCount", this.GameRaceCount);
            return data;
        }

        /// <summary>
        /// Builder for event class.
        /// Ideally, all Telemetry event classes should be built through
        /// their builders and clients should not instantiate the classes directly.
        /// E.g. RaceCompletedEvent.Builder evtBuilder = new RaceCompletedEvent.Builder();
        /// </summary>
        public class RaceCompletedEventBuilder
        {
            public string RaceId;
            public int PlayerPosition;
            public float RaceTime;
            public float RaceCoinsRatio;
            public float RaceRemainingFuel;
            public string CarId;
            public int RaceTimesPlayed;
            public int RaceUpgradesUsed;
            public int GameTotalCoins;
            public int GameRaceCount;

            public RaceCompletedEventBuilder()
            {
                RaceId = "Invalid";
                PlayerPosition = 0;
                RaceTime = 0.0f;
                RaceCoinsRatio = 0.0f;
                RaceRemainingFuel = 0.0f;
                CarId = "Invalid";
                RaceTimesPlayed = 0;
                RaceUpgradesUsed = 0;
                GameTotalCoins = 0;
                GameRaceCount = 0;
            }

            /// <summary>
            /// Call to convert Builder instance into Event instance.
            /// </summary>
            public RaceCompletedEvent Build()
            {
                return new RaceCompletedEvent(this);
            }
        }
    }
}
