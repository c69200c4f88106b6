/*
 * A car upgrade the player can install: the property it changes and the amount added to it.
 */
using System;

namespace com.branevia.retroracers.model.item.game.upgrade
{
    [Serializable]
    public class Upgrade : GameItem
    {
        public UpgradeType Type;
        public float Value;
    }
}
