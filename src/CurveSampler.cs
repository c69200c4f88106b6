/*
 * Samples a curve evaluator at m_numSamples evenly spaced offsets around the evaluator's current
 * position, every frame while active. It stores world points and points relative to the
 * evaluator's transform. Setup finds the evaluator, allocates both lists to full length, then
 * takes a first sample. Update resamples only after the evaluator reports it is initialized.
 * Offsets are measured from a reference node, so node m_nodeToConsiderStart lands at the current
 * position and earlier nodes fall behind it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Samples points at regular intervals along a curve.
/// </summary>
public class CurveSampler : MonoBehaviour
{
    #region Fields
    [SerializeField] protected ICurveEvaluator m_bezierPositionEvaluator;
    [SerializeField] protected bool m_active                            = false;

    private List<Vector3> m_currentEvaluation                           = null;
    private List<Vector3> m_currentRelativeEvaluation                   = null;
    private int m_cachedSamples                                         = 0;

    protected int m_numSamples                                          = 50;
    protected int m_nodeToConsiderStart                                 = 8;

    [SerializeField] protected Vector2 m_offsetMultiplier               = Vector3.one;

	#endregion Fields

	#region Properties

    public float ReferenceNodePercentage
    {
        get { return GetPercentByNode(m_nodeToConsiderStart); }
	}

	public List<Vector3> CurrentEvaluation
    {
        get { return m_currentEvaluation; }
    }

    public List<Vector3> CurrentRelativeEvaluation
    {
        get { return m_currentRelativeEvaluation; }
    }

    public ICurveEvaluator Evaluator
    {
        get { return m_bezierPositionEvaluator; }
    }

    public bool IsActive
    {
        get { return m_active; }
        set { m_active = value; }
    }

    #endregion Properties

    #region Protected Methods

    protected virtual void Start()
    {
        Setup();
    }

    protected virtual void Setup()
    {
        // The evaluator is looked up on the same GameObject only if none was assigned in the
        // inspector; Sample dereferences it, so one must exist by this point.
        if ( m_bezierPositionEvaluator == null ) m_bezierPositionEvaluator = gameObject.GetComponent(typeof(ICurveEvaluator)) as ICurveEvaluator;
        
        // Sample writes by index rather than adding, so both lists must already hold m_numSamples
        // entries (all Vector3.zero) before the first Sample call.
        FillListsWithNull();
        Sample();
    }

    protected virtual void OnGameStartedChange(bool p_param)
    {
        m_active = p_param;
    }

    protected virtual void Update()
    {
        if(m_bezierPositionEvaluator == null || !m_bezierPositionEvaluator.IsInitialized)
        {
            return;
        }

        if (m_active)
        {
            if (m_numSamples != m_cachedSamples)
            {
                m_cachedSamples = m_numSamples;
            }

            Sample();
        }
    }

    #endregion Protected Methods

    #region Private Methods

    private void FillListsWithNull()
    {
        m_currentEvaluation = new List<Vector3>(m_numSamples);
        m_currentRelativeEvaluation = new List<Vector3>(m_numSamples);

        for (int i = 0; i < m_numSamples; i++)
        {
            m_currentEvaluation.Add(Vector3.zero);
            m_currentRelativeEvaluation.Add(Vector3.zero);
        }
    }

    #endregion Private Methods

    #region Public Methods

    public virtual void Sample()
    {
        Transform _evaluatorTransform = m_bezierPositionEvaluator.GetTransform();
        float referenceNodePercentage = GetPercentByNode(m_nodeToConsiderStart);

        for (int i = 0; i < m_numSamples; i++)
        {
            float nodePerc        = GetPercentByNode(i);
            // Offsets start below zero: with 50 samples, node 8 and a view distance of 0.1, the
            // reference is 8*0.1/50 = 0.016, so sample 0 sits at -0.016, sample 8 at 0 and sample
            // 49 at 0.082.
            Vector3 curPoint      = m_bezierPositionEvaluator.GetPointAtCurvePercentOffset(nodePerc - referenceNodePercentage);
            m_currentEvaluation[i] = curPoint;

            Vector3 inverse             = _evaluatorTransform.InverseTransformPoint(curPoint);
            // Subtracting the local z leaves only the sideways and vertical offset, so diff.z is
            // always zero; for local (2, 1, 30) and multiplier (1.5, 1) the stored value is (3, 1,
            // 0).
            Vector3 diff                = inverse - new Vector3(0, 0, inverse.z);
            m_currentRelativeEvaluation[i] = new Vector3(diff.x * m_offsetMultiplier.x, diff.y * m_offsetMultiplier.y, diff.z);
        }
    }

    #endregion Public Methods

    #region Virtual Methods
    protected virtual float GetPercentByNode(int p_nodeIndex)
    {
        // Maps a node index linearly onto the track's player view distance; the float in the
        // product keeps this from integer division.
        return p_nodeIndex * RRApplication.Instance.Track.PlayerViewDistance / m_numSamples;
    }
    public virtual float GetViewDistance()
    {
        // Node m_numSamples maps to n*V/n, so this returns the track's player view distance
        // itself.
        return GetPercentByNode( m_numSamples );
    }
    #endregion Virtual Methods
}
