/*
 * Telemetry event for a race that ended without a finish (out of fuel, or given up from the pause
 * menu: RaceForfeit): the race, car, play count, upgrades used and the game-level totals.
 */
using System.Collections.Generic;

namespace Branevia.HorizonChase.Telemetry.Model
{
    /// <summary>
    /// Event raised when a player fails or forfeits a race
    /// </summary>
    public class RaceFailedEvent : TelemetryEvent
    {
        private RaceFailedEvent(RaceFailedEventEventBuilder p_builder)
            : base(TelemetryEventType.RaceFailed)
        {
            RaceId = p_builder.RaceId;
            CarId = p_builder.CarId;
            RaceTimesPlayed = p_builder.RaceTimesPlayed;
            RaceUpgradesUsed = p_builder.RaceUpgradesUsed;
            RaceForfeit = p_builder.RaceForfeit;
            GameTotalCoins = p_builder.GameTotalCoins;
            GameRaceCount = p_builder.GameRaceCount;
        }

        /// <summary>
        /// Race failed (e.g. Runway)
        /// </summary>
        public string RaceId { get; private set; }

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
        /// True when the player gave the race up, false when it was lost
        /// </summary>
        public bool RaceForfeit { get; private set; }

        /// <summary>
        /// Total coins at game level.
        /// </summary>
        public int GameTotalCoins { get; private set; }

        /// <summary>
        /// Number of races attempted at game level (default 0).
        /// </summary>
        public int GameRaceCount { get; private set; }

        /// <summary>
        /// Get event specific data as a dictionary
        /// </summary>
        public override Dictionary<string, object> GetEventData()
        {
            Dictionary<string, object> data = base.GetEventData();
            data.Add("RaceId", this.RaceId);
            data.Add("CarId", this.CarId);
            data.Add("RaceTimesPlayed", this.RaceTimesPlayed);
            data.Add("RaceUpgradesUsed", this.RaceUpgradesUsed);
            data.Add("RaceForfeit", this.RaceForfeit);
            data.Add("GameTotalCoins", this.GameTotalCoins);
            data.Add("GameRaceCount", this.GameRaceCount);
            return data;
        }

        /// <summary>
        /// Builder for event class.
        /// </summary>
        public class RaceFailedEventEventBuilder
        {
            public string RaceId;
            public string CarId;
            public int RaceTimesPlayed;
            public int RaceUpgradesUsed;
            public bool RaceForfeit;
            public int GameTotalCoins;
            public int GameRaceCount;

            public RaceFailedEventEventBuilder()
            {
                RaceId = "Invalid";
                CarId = "Invalid";
                RaceTimesPlayed = 0;
                RaceUpgradesUsed = 0;
                RaceForfeit = false;
                GameTotalCoins = 0;
                GameRaceCount = 0;
            }

            /// <summary>
            /// Call to convert Builder instance into Event instance.
            /// </summary>
            public RaceFailedEvent Build()
            {
                return new RaceFailedEvent(this);
            }
        }
    }
}
