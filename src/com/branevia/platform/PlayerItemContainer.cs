/*
 * Lazily built singleton index of every player item in the user profile, keyed by ItemId.
 * UpdateContainer refills it from the profile's cup, city, race, car and upgrade lists and holds
 * the same item objects the profile holds. Lookups go by ItemId, by type or by BaseGameItemId, and
 * the type and base-id lookups scan every entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.branevia.retroracers.model.item.player;
using UnityEngine;

namespace com.branevia.platform
{
    public class PlayerItemContainer
    {
        static private PlayerItemContainer m_instance = null;
        private Dictionary<string, PlayerItem> m_dictionary;

        public static PlayerItemContainer Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new PlayerItemContainer();
                    // Initialize runs inside the getter, so the first access reads
                    // UserProfilePersistence and needs its profile to be loaded.
                    m_instance.Initialize();
                }
                return m_instance;
            }
        }

        private void Initialize()
        {
            m_dictionary = new Dictionary<string, PlayerItem>();
            UpdateContainer();
        }

        public void UpdateContainer()
        {
            // The index is a snapshot: items added to the profile lists later appear only after
            // another call. Because it holds references, edits to existing items show at once.
            m_dictionary.Clear();

            for (int i = 0; i < UserProfilePersistence.Instance.UserProfile.Cups.Count; i++ )
            {
                // Dictionary.Add throws ArgumentException if any two items across these lists
                // share an ItemId, leaving the index partly filled.
                m_dictionary.Add(UserProfilePersistence.Instance.UserProfile.Cups[i].ItemId, UserProfilePersistence.Instance.UserProfile.Cups[i]);
            }
            for (int i = 0; i < UserProfilePersistence.Instance.UserProfile.Cities.Count; i++)
            {
                m_dictionary.Add(UserProfilePersistence.Instance.UserProfile.Cities[i].ItemId, UserProfilePersistence.Instance.UserProfile.Cities[i]);
            }
            for (int i = 0; i < UserProfilePersistence.Instance.UserProfile.Races.Count; i++)
            {
                m_dictionary.Add(UserProfilePersistence.Instance.UserProfile.Races[i].ItemId, UserProfilePersistence.Instance.UserProfile.Races[i]);
            }
            for (int i = 0; i < UserProfilePersistence.Instance.UserProfile.Cars.Count; i++)
            {
                m_dictionary.Add(UserProfilePersistence.Instance.UserProfile.Cars[i].ItemId, UserProfilePersistence.Instance.UserProfile.Cars[i]);
            }
            for (int i = 0; i < UserProfilePersistence.Instance.UserProfile.Upgrades.Count; i++)
            {
                m_dictionary.Add(UserProfilePersistence.Instance.UserProfile.Upgrades[i].ItemId, UserProfilePersistence.Instance.UserProfile.Upgrades[i]);
            }
        }

        private void UpdatePlayerItem(PlayerItem item)
        {
            // A new id is added. A known id is updated in place through the item's virtual Update,
            // so anyone holding the stored object sees the new values.
            if (m_dictionary.ContainsKey(item.ItemId) == false)
            {
                m_dictionary.Add(item.ItemId, item);

                return;
            }

            // send an update...
            m_dictionary[item.ItemId].Update(item);

            return;
        }

        private void RemoveItemById(string itemId)
        {
            // Removing an unknown id does nothing.
            if (m_dictionary.ContainsKey(itemId) == false)
            {
                return;
            }

            m_dictionary.Remove(itemId);
        }

        public PlayerItem GetPlayerItem(string itemId)
        {
            // The indexer throws KeyNotFoundException for an unknown id instead of returning null.
            return m_dictionary[itemId];
        }

        public List<T> GetPlayerItemsByType<T>() where T : PlayerItem
        {
            // OfType also matches subclasses of T, and each call builds a new list.
            return m_dictionary.Values.OfType<T>().ToList();
        }

        public T GetPlayerItemByTypeId<T>(string p_gameItemId) where T : PlayerItem
        {
            // Linear scan that returns the first match in dictionary enumeration order, or null
            // when no item of type T has that base id.
            foreach (KeyValuePair<string, PlayerItem> player in m_dictionary)
            {
                if (player.Value is T && player.Value.BaseGameItemId.Equals(p_gameItemId))
                {
                    return player.Value as T;
                }
            }

            return null;
        }

        public bool HasPlayerItem(string p_gameItemId)
        {
            foreach (KeyValuePair<string, PlayerItem> player in m_dictionary)
            {
                // Matches the base game id and not ItemId. PlayerItem builds ItemId as the game id
                // plus "_player", so asking for "car01" finds the item stored under
                // "car01_player".
                if (player.Value.BaseGameItemId.Equals(p_gameItemId))
                {
                    return true;
                }
            }

            return false;
        }


    }
}
