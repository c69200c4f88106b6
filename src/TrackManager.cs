/*
 * Manages the track by sending lane, curb, texture, path-node and particle queries to a TrackView
 * and by spawning props through a PropView. Its constants convert between lanes, meters, curve
 * units and spline percentages. Awake finds the two views if none were assigned in the inspector.
 * Start subscribes to the texture events and caches the offset calculator from the track view's
 * GameObject, so prop spawning depends on Start having run. SetViewOffset turns per-frame movement
 * into a track offset, and SetTrack replaces the points and reports the new range.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TrackManager : MonoBehaviour
{
    public const float UNIT_TO_OFFSET = 0.108f;
    public const float TRACK_OFFSET_RATIO_TO_REAL_WORLD = 0.998f;
    /// <summary>
    /// Lateral width of one lane: curb bounds, track width and prop distance all start from a lane
    /// count times this value.
    /// </summary>
    public const float OFFSET_PER_LANE = 1.527f;
    public const float TRACK_TO_METERS_RATIO = 9.240741f;
    public const float CURB_OFFSET = 0.44f;
    public const float MINIMUM_PROP_OFFSET = 1.6f;

    /// <summary>
    /// 250 meters span 25 curve units, which agrees with METERS_TO_CURVE_UNITS of 0.1.
    /// </summary>
    public const float TRACK_LENGTH_IN_METERS = 250f;
    public const float INVERSE_TRACK_LENGTH_IN_METERS = 1f / TRACK_LENGTH_IN_METERS;
    public const float TRACK_LENGTH_IN_CURVE_UNITS = 25.0f;
    public const float METERS_TO_CURVE_UNITS = 0.1f;

    public const float DRIFT_MIN_SPEED = 300.0f;

    [SerializeField]
    private FrictionDebuffData m_baseTerrainFrictionData;
    [SerializeField]
    private TrackView m_trackView;
    [SerializeField]
    private PropView m_propView;

    /// <summary>
    /// -1 means not yet computed; PlayerViewDistance fills it in on first read.
    /// </summary>
    private float m_playerViewDistance = -1.0f;
    private TrackNodeOffsetCalculator m_offsetCalculator;

    #region Properties
     public CurveSampler ReferenceSampler { get; set; }

    public float ThisFrameOffset { get; private set; }

    public bool LerpTrackControlPoints { get { return m_trackView.LerpTrackControlPoints; } }

    public float NodeLerpSpeed { get { return m_trackView.NodeLerpSpeed; } }

    public float ZToStartColliding {get {return m_propView.ZToStartColliding; } }
    
    public FrictionDebuffData BaseTerrainFrictionData { get { return m_baseTerrainFrictionData; } }

    
    
    public float PlayerViewDistance
    {
        get
        {
            if(m_playerViewDistance == -1.0f)
            {
                // Visible track length as a fraction of the whole spline: a baked linear length of
                // 500 gives 25 / 500 = 0.05. The value is cached, so the spline is measured only
                // once.
                m_playerViewDistance = TRACK_LENGTH_IN_CURVE_UNITS / RRApplication.Instance.Spline.LastBakedCurve.CalculateLinearLength();
            }
            return m_playerViewDistance;
        }
    }

    public float TrackPlayerOffset { get; set; }

    #endregion

    private void Awake()
    {
        if (m_trackView == null)
        {
            m_trackView = ComponentFactory<TrackView>.Get(transform, false);
        }
        if (m_propView == null)
        {
            m_propView = ComponentFactory<PropView>.Get(transform, false);
        }
    }

    private void Start ()
    {
        // Both texture events go to the same track view setter, whether the texture is first set
        // up or changed later.
        RRApplication.Instance.RaceDataManager.OnInitializeTexture += InitializeTexture;
        RRApplication.Instance.RaceDataManager.OnTextureChange += OnTextureChange;

        // Read here, after Awake has made sure the track view exists; ActivateProp depends on this
        // cached calculator.
        m_offsetCalculator = GetOffsetCalculator();
    }

    public void InitializeProps(IList<PropData> p_propList)
    {
        for(int i = 0; i < p_propList.Count; i++)
        {
            if(p_propList[i].Prefab != null)
            {
            	ActivateProp(p_propList[i]);
            }
        }
    }

    public void ActivateProp(PropData p_prop)
    {
        if (p_prop.Prefab != null)
        {
            if (p_prop.ShouldSpawn)
            {
                PlayerCar player = RRApplication.Instance.Game.PlayerCar;

                // Props without custom lap visibility always spawn. Other props are tested at the
                // player's travelled amount plus the spline gap from the player to the prop,
                // normalized by PercentageUtils.
                if (!p_prop.CustomLapVisibility ||
                    p_prop.IsCustomVisible(player.CurrentTravelled + PercentageUtils.NormalizeRatio(p_prop.SplinePercentage - player.Evaluator.CurrentPercent)))
                {
                    // The position comes from TrackPercentage, while the visibility test above
                    // uses SplinePercentage.
                    Vector3 position = m_offsetCalculator.GetPositionByPercent(p_prop.TrackPercentage);
                    m_propView.SpawnProp(p_prop, position);
                }
            }
        }
    }

	internal void SetViewOffset(float p_speed)
    {

        // Scaled by frame time and by the unit factor: p_speed = 100 over a 0.02 s frame gives 100 ×
        // 0.02 × 0.108 = 0.216.
        ThisFrameOffset = p_speed * TimeManager.deltaTime * UNIT_TO_OFFSET;
        m_trackView.HandleOffsetChange(ThisFrameOffset);
    }

    public void SetTrack(List<Vector3> p_points, float p_startPercent, float p_endPercent)
    {
        // The points are applied first, and only then is the race data manager told the new start
        // and end percentages.
        m_trackView.SetTrack(p_points);

        RRApplication.Instance.RaceDataManager.HandleTrackPositionChange(p_startPercent, p_endPercent);
    }

    internal float GetPropModuleDistanceFromTrack()
    {
        // Lanes times 1.527, plus the curb and the minimum prop gap: with 2 lanes, 3.054 + 0.44 +
        // 1.6 = 5.094.
        return (m_trackView.GetNumberOfLanesForProp() * OFFSET_PER_LANE) + CURB_OFFSET + MINIMUM_PROP_OFFSET;
    }

    public int GetNumberOfLanes()
    {
        return m_trackView.GetNumberOfLanes();
    }

    public float GetTrackOffsetRatioToRealWorld()
    {
        return m_trackView.GetTrackOffsetRatioToRealWorld();
    }

    public Transform GetPathNodeTransform(int p_index)
    {
        return m_trackView.GetPathNodeTransform(p_index);
    }

    public Transform GetLastPathNodeTransform()
    {
        return m_trackView.GetLastPathNodeTransform();
    }

    public int GetPathNodeCount()
    {
        return m_trackView.GetPathNodeCount();
    }

    public TrackNode GetReferenceNode()
    {
        return m_trackView.ReferenceNode;
    }
    public TrackNodeOffsetCalculator GetOffsetCalculator()
    {
        return m_trackView.gameObject.GetComponent<TrackNodeOffsetCalculator>();
    }

    private void InitializeTexture(SplineTextureInfo p_textureInfo, Texture p_transitionTexture)
    {
        m_trackView.SetSplineTextureInfo(p_textureInfo, p_transitionTexture);
    }

    private void OnTextureChange(SplineTextureInfo p_textureInfo, Texture p_transitionTexture)
    {
        m_trackView.SetSplineTextureInfo(p_textureInfo, p_transitionTexture);
    }

    internal void SetTransitionOffsetPercentage(float p_percentage)
    {
        m_trackView.SetTransitionOffsetPercentage(p_percentage);
    }

    public Vector2 GetCurbBounds()
    {
        // x is the outer lane edge and y is the curb edge, both measured from the center line: 3
        // lanes give 4.581 and 5.021.
        var numberOfLanes = (m_trackView.GetCurrentNumberOfLanes());
        float laneOffset = numberOfLanes * OFFSET_PER_LANE;
        float curbOffset = laneOffset + CURB_OFFSET;
        

        return new Vector2(laneOffset, curbOffset);
    }

    public Vector2 GetCurbBoundsAtPercentage(float p_percentage)
    {
        // Same arithmetic as GetCurbBounds, but uses the lane count of the texture that covers the
        // given percentage.
        var numberOfLanes = GetNumberOfLanesForPercentage(p_percentage);
        float laneOffset = numberOfLanes * OFFSET_PER_LANE;
        float curbOffset = laneOffset + CURB_OFFSET;

        return new Vector2(laneOffset, curbOffset);
    }

    public float GetTrackWidth()
    {
        var numberOfLanes = (m_trackView.GetCurrentNumberOfLanes());
        // Doubled because the lane offset is counted on each side of the center line: 3 lanes give
        // 9.162.
        return numberOfLanes * OFFSET_PER_LANE * 2;
    }

    public float GetTrackWidthForPercentage(float p_percentage)
    {
        var numberOfLanes = GetNumberOfLanesForPercentage(p_percentage);
        return numberOfLanes * OFFSET_PER_LANE * 2;
    }

    public int GetNumberOfLanesForPercentage(float p_percentage)
    {
        var textureInfo = RRApplication.Instance.RaceDataManager.GetTextureInfoForPercentage(p_percentage);
        // Falls back to the current lane count when no texture info covers that percentage.
        return (textureInfo != null) ? textureInfo.Value.TrackInfo.NumberOfLanes : m_trackView.GetCurrentNumberOfLanes();
    }

    internal GameObject GetDirtParticle(Vector3 p_position, float p_lateralOffset)
    {
        return m_trackView.GetDirtParticle(p_position, p_lateralOffset);
    }

    public float CalculateSplinePercentageFromTrackZ(float p_z)
    {
        // Converts meters into a fraction of the visible track, then scales it by
        // PlayerViewDistance: z = 125 with a view distance of 0.05 gives 0.5 × 0.05 = 0.025.
        float normalizedTrackDistance = p_z / TRACK_LENGTH_IN_METERS;
        return normalizedTrackDistance * PlayerViewDistance;
    }
}
