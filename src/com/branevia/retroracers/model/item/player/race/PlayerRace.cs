/*
 * Player-side record of one race: best position and time, pro-score flag, times raced, and
 * collected tokens, coins and fuel. Update copies these stats from another PlayerRace, and
 * PlayerItemContainer relies on this to refresh a stored item in place.
 */
using System;

using com.branevia.retroracers.model.history.mission;
using com.branevia.retroracers.model.item.game.mission;
using com.branevia.retroracers.model.info;
using com.branevia.retroracers.model.history.race;
using com.branevia.retroracers.model.item.game.race;
using com.branevia.retroracers.model.info.platform;
using com.branevia.platform;

namespace com.branevia.retroracers.model.item.player.race
{
    /// <summary>
    /// Player race: Contains latest information about player race preview 
    /// </summary>
    [Serializable]
    public class PlayerRace : PlayerItem
    {
        public int TimesRaced;
        public int BestPosition;
        public double BestTime;
        public bool HasProScore;
        public int TokensCollected;
        public int CoinsCollected;
        public int FuelRemaining;

        /// <summary>
        /// Stats start at zero, and the ids come from the base constructor, built from the race.
        /// </summary>
        public PlayerRace(Race p_race)
            : base(p_race)
        {
            BestPosition = 0;
            BestTime = 0;
            CoinsCollected = 0;
            TokensCollected = 0;
            FuelRemaining = 0;
            HasProScore = false;
        }

        /// <summary>
        /// The implicit base constructor sets all ids and the name to empty strings and leaves the
        /// stats at their defaults.
        /// </summary>
        public PlayerRace()
        {
        }

        public int Score
        {
            // For example, 10 tokens, 250 coins and 30 fuel give a score of 290. Best time and
            // position are not part of it.
            get { return TokensCollected + CoinsCollected + FuelRemaining; }
        }

        public override void Update(PlayerItem other)
        {
            PlayerRace other_race = other as PlayerRace;
            // Anything that is not a PlayerRace is ignored. Only stats are copied, never ids or
            // names.
            if (other_race == null) { return; }

            base.Update(other);
            BestPosition = other_race.BestPosition;
            BestTime = other_race.BestTime;
            HasProScore = other_race.HasProScore;
            TokensCollected = other_race.TokensCollected;
            CoinsCollected = other_race.CoinsCollected;
            FuelRemaining = other_race.FuelRemaining;
            TimesRaced = other_race.TimesRaced;
        }
    }
}
