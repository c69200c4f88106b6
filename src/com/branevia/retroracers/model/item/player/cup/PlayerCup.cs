/*
 * The player's unlocked cup: how many races were started in it and their summed time in seconds.
 */
using System;

using com.branevia.retroracers.model.item.game.cup;

namespace com.branevia.retroracers.model.item.player.cup
{
    [Serializable]
    public class PlayerCup : PlayerItem
    {
        public int TimesRaced;
        public float TotalCupRaceTime;

        public PlayerCup(Cup p_cup)
            : base(p_cup)
        {
        }

        public PlayerCup()
        {
        }

        public override void Update(PlayerItem other)
        {
            PlayerCup other_cup = other as PlayerCup;
            if (other_cup == null) { return; }

            base.Update(other);
            TimesRaced = other_cup.TimesRaced;
            TotalCupRaceTime = other_cup.TotalCupRaceTime;
        }
    }
}
