using System;

using com.branevia.retroracers.model.item.game;

namespace com.branevia.retroracers.model.item.player
{
    [Serializable]
    public class PlayerItem
    {
        public string ItemId;
        public string ItemName;
        public string BaseGameItemId;

        public PlayerItem(GameItem p_item)
        {
            ItemId = string.Format("{0}_{1}", p_item.ItemId, "player");
            ItemName = string.Format("{0}_{1}", p_item.ItemName, "player");
            BaseGameItemId = p_item.ItemId;
        }

        public PlayerItem()
        {
            ItemId = string.Empty;
            ItemName = string.Empty;
            BaseGameItemId = string.Empty;
        }

        public virtual void Update(PlayerItem other)
        {
            if (other == null) { return; }
        }
    }
}
