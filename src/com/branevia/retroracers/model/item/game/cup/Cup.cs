/*
 * A cup: its cities in map order, the total tokens that unlock it and the car given when every
 * normal city in it is won.
 */
using System;
using System.Collections.Generic;

namespace com.branevia.retroracers.model.item.game.cup
{
    [Serializable]
    public class Cup : GameItem
    {
        public List<string> CityIds;
        public int TokenCost;
        public string PrizeCar;
    }
}
