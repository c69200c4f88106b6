/*
 * Picks random entries with Unity's generator, either uniformly from a list or array or by weight
 * from paired item and weight sequences, and returns the type's default when nothing is chosen.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Branevia.Utilities
{
public class RandomTools
{




    public static T GetRandomItem<T>(List<T> p_list)
    {
        if(p_list == null || p_list.Count == 0)
            return default(T);
        // Unity's integer Range excludes its upper bound, so the index stays within 0..Count-1.
        return p_list[UnityEngine.Random.Range(0,p_list.Count)];
    }

        public static T GetRandomItem<T>(T[] p_array)
        {
            if (p_array == null || p_array.Length == 0)
                return default(T);
            return p_array[UnityEngine.Random.Range(0, p_array.Length)];
        }

        public static T GetRandomItemFromWeightedList<T>(IEnumerable<T> p_list, IEnumerable<float> p_weights)
        {
            float randWeight = 0.0f;
            foreach (float wgt in p_weights) 
            {
                randWeight += wgt;
            }

            using( IEnumerator<T> objEnumerator = p_list.GetEnumerator() )
            using( IEnumerator<float> wgtEnumerator = p_weights.GetEnumerator() )
            {
                // Scales a unit draw to the weight total summed above.
                float randomValue = randWeight * UnityEngine.Random.value;
                // Subtracts each weight until the draw falls below one; e.g. with weights 1 and 3
                // and a draw of 2, the first is skipped (2-1=1) and the second is chosen.
                while(objEnumerator.MoveNext() && wgtEnumerator.MoveNext())
                {
                    float wgt = wgtEnumerator.Current;
                    if(randomValue < wgt)
                        return objEnumerator.Current;
                    randomValue -= wgt;
                }
            }

            // Reached when either sequence ends first, including when both are empty.
            return default(T);
        }
}
}
