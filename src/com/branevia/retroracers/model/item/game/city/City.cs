/*
 * Holds a city's race ids with its token cost, cup, bonus flag and prize car; AddRace builds the
 * list on first use and drops repeats.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.branevia.xp.model.item.store.definition;
using com.branevia.xp.model.entity.definition;
using com.branevia.xp.application.persistence;

namespace com.branevia.retroracers.model.item.game.city {
    [Serializable]
    public class City : GameItem {
        public int TokenCost;

        public string CupId;

        public List <string> RacesIds;

        public bool IsBonus;

        public string PrizeCar;

        public int NumberOfRaces {
            get {
                // A city whose list was never set counts zero races instead of throwing.
                return RacesIds == null ? 0 : RacesIds.Count;
            }
        }

        internal void AddRace(string p_id) {
            if (RacesIds == null) {
                RacesIds = new List <string>();
            }

            // Adding an id twice leaves the count unchanged.
            if (!RacesIds.Contains(p_id)) {
                RacesIds.Add(p_id);
            }
        }
    }
}
