/*
 * Holds one race's inspector-serialized assets and tuning values, and turns its transition list
 * into a lazily built two-level map of lane counts to transition textures. The
 * TransitionDictionary property builds the map on first read. GetTransitionTexture normalizes its
 * arguments and reads that map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RaceData
{
    public Texture DayTexture;
    public Texture NightTexture;
    public Texture AlphaTexture;
    public GameObject Spline;
    public List<TrackTransitionInfo> TransitionList;
    public List<SplineTextureInfo> TextureInfos;
    public List<PropData> PropData;
    public float CurveForceFactor = 1;

    /// <summary>
    /// Null until TransitionDictionary is first read. After that it is not rebuilt, so later edits
    /// to TransitionList are not reflected.
    /// </summary>
    private Dictionary<int, Dictionary<int, Texture>> m_dictionary;

    public float FinishLinePercentage;

    public int NumberOfLaps;

    public List<SplineEnemyInfo> EnemyInfos;

    public AudioClip Music;

    public Vector2 OffsetMultiplier;

    public float ReferencePlayerSpeed;

    public AnimationClip EnvironmentAnimation;

    public RubberBandingData RubberBanding;


    public Dictionary<int, Dictionary<int, Texture>> TransitionDictionary
    {
        get
        {
            if(m_dictionary == null)
            {
                CreateDictionary();
            }
            return m_dictionary;
        }
    }

    /// <summary>
    /// Outer key is OriginalNumberOfLanes and inner key is NewNumberOfLanes. When two entries share
    /// both counts, the first one in the list is kept.
    /// </summary>
    private void CreateDictionary()
    {
        m_dictionary = new Dictionary<int, Dictionary<int, Texture>>();

        for(int i = 0; i < TransitionList.Count; i++)
        {
            int originalNumberLanes = TransitionList[i].OriginalNumberOfLanes;
            int newNumberLanes = TransitionList[i].NewNumberOfLanes;

            if(!m_dictionary.ContainsKey(originalNumberLanes))
            {
                m_dictionary.Add(originalNumberLanes, new Dictionary<int, Texture>());
            }

            if(!m_dictionary[originalNumberLanes].ContainsKey(newNumberLanes))
            {
                m_dictionary[originalNumberLanes].Add(newNumberLanes, TransitionList[i].TransitionTexture);
            }
        }
    }

    public Texture GetTransitionTexture(int p_from, int p_to)
    {
        // The argument order is ignored: (2, 3) and (3, 2) both read [3][2]. So only entries whose
        // original lane count is the larger one can be found.
        int max = Mathf.Max(p_from, p_to);
        int min = Mathf.Min(p_from, p_to);

        if(!TransitionDictionary.ContainsKey(max))
        {
            // A missing pair is logged and yields null, so callers must handle null.
            Debug.LogWarning(string.Format("Couldn't find transition textures with values {0} and {1}.", max, min));

            return null;
        }

        if(!TransitionDictionary[max].ContainsKey(min))
        {
            Debug.LogWarning(string.Format("Couldn't find transition textures with values {0} and {1}.", max, min));

            return null;
        }

        return TransitionDictionary[max][min];
    }
}
