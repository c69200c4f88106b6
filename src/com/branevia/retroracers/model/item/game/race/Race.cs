/*
 * A race: its id is the scene name of its track; it belongs to a city and a cup, and holds the
 * values shown on its card (laps, distance, minimap) and the prizes it gives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.branevia.retroracers.model.item.game.race.ui;

namespace com.branevia.retroracers.model.item.game.race
{
    [Serializable]
    public class Race : GameItem
    {
        public string CupId;
        public string CityId;
        public int NumberOfLaps;
        public float RaceDistance;
        public int NumberOfCoins;
        public int TokenPrize;
        public List<Vector2> MinimapPoints;
        public float MinimapRotation;
        public float FinishLinePercentage;
        public RaceUIData RaceUIData;
    }
}
