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

        // Two copies of one item (a profile and its cloud copy) are the same item: UserProfile.Merge
        // relies on this to keep each item once.
        public override bool Equals(object p_obj)
        {
            PlayerItem other = p_obj as PlayerItem;
            return other != null && ItemId == other.ItemId;
        }

        public override int GetHashCode()
        {
            return ItemId == null ? 0 : ItemId.GetHashCode();
        }
    }
}
