/*
 * Maps animation clips to race conditions through a lazily built ScriptableObject singleton. The
 * first static lookup loads the resource asset and clones it, or creates a fresh instance if the
 * asset is missing, then builds a dictionary from the serialized pair list. The dictionary is
 * built only once, so SortList and RemoveDuplicates change the list alone, and CleanUp drops the
 * singleton so the next lookup rebuilds it.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaceConditionsMapping : ScriptableObject
{
    [System.Serializable]
    class AnimationConditionsPair
    {
        public AnimationClip animation;
        public RaceConditions conditions = new RaceConditions();
    }

    [SerializeField]
    List<AnimationConditionsPair> m_pairList;
    Dictionary<AnimationClip, RaceConditions> m_mapping;

    static RaceConditionsMapping m_instance;
    private RaceConditionsMapping()
    { }

    static RaceConditionsMapping instance
    {
        get
        {
            // The ?? assignment builds the instance on first access only; later calls reuse it
            // until CleanUp sets it back to null.
            return m_instance ?? (m_instance = GetInstance());
        }
    }

    static RaceConditionsMapping GetInstance()
    {
        RaceConditionsMapping mapping = null;

        Object asset = Resources.Load("RaceConditionsMapping_asset");

        if( asset == null )
        {
            mapping = CreateInstance<RaceConditionsMapping>();
        }
        else
        {
            // Instantiate works on a copy, so building the dictionary never touches the loaded
            // asset itself.
            mapping = Instantiate(asset) as RaceConditionsMapping;
        }        

        mapping.m_mapping = new Dictionary<AnimationClip,RaceConditions>();

        for (int i = 0; i < mapping.m_pairList.Count; i++)
        {
            AnimationConditionsPair pair = mapping.m_pairList[i];

            // Pairs without a clip are skipped; Dictionary.Add throws if the same clip appears
            // twice in the list.
            if (pair.animation != null)
            {
                mapping.m_mapping.Add(pair.animation, pair.conditions);
            }
        }

        return mapping;
    }

    public static RaceConditions GetWeather( AnimationClip p_animation )
    {
        return instance.iGetWeather( p_animation );
    }

    RaceConditions iGetWeather(AnimationClip p_animation)
    {
        if (p_animation != null && m_mapping.ContainsKey(p_animation))
        {
            return m_mapping[p_animation];
        }

        // Null or unmapped clips get a new Day and Rain conditions object, not a shared one.
        return new RaceConditions(ETimeOfDay.Day, EWeather.Rain);
    }

    public void SortList()
    {
        if (m_pairList != null && m_pairList.Count > 1)
        {
            // Pairs without a clip sort to the end and the rest sort by clip name, so [null, b, a]
            // becomes [a, b, null].
            m_pairList.Sort((a, b) =>
            {
                if (a.animation == null)
                {
                    return 1;
                }
                else if (b.animation == null)
                {
                    return -1;
                }
                else
                {
                    return a.animation.name.CompareTo(b.animation.name);
                }
            });
        }
    }

    /// <summary>
    /// Keeps the first entry for each clip and drops later ones, null clips included. Indexes are
    /// sorted and removed from the highest down so earlier ones stay valid: for clips [A, B, B, A],
    /// indexes 3 and 2 are collected, sorted to [2, 3], then 3 and 2 are removed, leaving [A, B].
    /// </summary>
    public void RemoveDuplicates()
    {
        List<int> indexesToRemove = new List<int>();

        for (int i = 0; i < m_pairList.Count; i++)
        {
            for (int j = i + 1; j < m_pairList.Count; j++)
            {
                if (m_pairList[i].animation == m_pairList[j].animation && !indexesToRemove.Contains(j))
                {
                    indexesToRemove.Add(j);
                }
            }
        }

        indexesToRemove.Sort();
        for (int i = indexesToRemove.Count - 1; i >= 0; i--)
        {
            m_pairList.RemoveAt(indexesToRemove[i]);
        }
    }

    public static void CleanUp()
    {
        m_instance = null;
    }
}
