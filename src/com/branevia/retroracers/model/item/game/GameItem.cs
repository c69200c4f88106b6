/*
 * Base of every catalogue item: the id it is looked up by (unique across all kinds) and the name
 * that serves as its localization key.
 */
using System;

namespace com.branevia.retroracers.model.item.game
{
    [Serializable]
    public class GameItem
    {
        public string ItemId;
        public string ItemName;
    }
}
