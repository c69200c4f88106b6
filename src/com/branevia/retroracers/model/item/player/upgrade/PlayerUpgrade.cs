/*
 * An upgrade the player has installed.
 */
using System;

using com.branevia.retroracers.model.item.game.upgrade;

namespace com.branevia.retroracers.model.item.player.upgrade
{
    /// <summary>
    /// Adds no fields and no Update override, so updating it copies only what PlayerItem's Update
    /// copies.
    /// </summary>
    [Serializable]
    public class PlayerUpgrade : PlayerItem
    {
        public PlayerUpgrade(Upgrade p_upgrade)
            : base(p_upgrade)
        {
        }

        public PlayerUpgrade()
        {
        }
    }
}
