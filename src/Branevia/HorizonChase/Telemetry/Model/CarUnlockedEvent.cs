using System.Collections.Generic;

namespace Branevia.HorizonChase.Telemetry.Model
{
    /// <summary>
    /// Event raised when a car is unlocked
    /// </summary>
    public class CarUnlockedEvent : TelemetryEvent
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="p_builder">Builder for the event</param>
        private CarUnlockedEvent(CarUnlockedEventBuilder p_builder)
            : base(TelemetryEventType.CarUnlocked)
        {
            CarId = p_builder.CarId;
            RaceId = p_builder.RaceId;
            GameRaceCount = p_builder.GameRaceCount;
        }

        /// <summary>
        /// Car that was unlocked. e.g. Rocket
        /// </summary>
        public string CarId { get; private set; }

        /// <summary>
        /// Race during which the car was unlocked. e.g. 1-4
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
            data.Add("CarId", this.CarId);
            data.Add("RaceId", this.RaceId);
            data.Add("GameRaceCount", this.GameRaceCount);
            return data;
        }

        /// <summary>
        /// Builder for event class.
        /// Ideally, all Telemetry event classes should be built through
        /// their builders and clients should not instantiate the classes directly.
        /// E.g. CarUnlockedEvent.Builder evtBuilder = new CarUnlockedEvent.Builder();
        /// </summary>
        public class CarUnlockedEventBuilder
        {
            public string CarId;
            public string RaceId;
            public int GameRaceCount;

            public CarUnlockedEventBuilder()
            {
                CarId = "Invalid";
                RaceId = "Invalid";
                GameRaceCount = 0;
            }

            /// <summary>
            /// Call to convert Builder instance into Event instance.
            /// </summary>
            public CarUnlockedEvent Build()
            {
                return new CarUnlockedEvent(this);
            }
        }
    }
}
