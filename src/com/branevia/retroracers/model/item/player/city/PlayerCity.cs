/*
 * The player's unlocked city; for a bonus city, remembers that its unlock popup was acknowledged.
 */
using System;

using com.branevia.retroracers.model.item.game.city;

namespace com.branevia.retroracers.model.item.player.city
{
    [Serializable]
    public class PlayerCity : PlayerItem
    {
        public bool IsBonusAndSeenPopup;

        public PlayerCity(City p_city)
            : base(p_city)
        {
        }

        public PlayerCity()
        {
        }

        public override void Update(PlayerItem other)
        {
            PlayerCity other_city = other as PlayerCity;
            if (other_city == null) { return; }

            base.Update(other);
            IsBonusAndSeenPopup = other_city.IsBonusAndSeenPopup;
        }
    }
}
