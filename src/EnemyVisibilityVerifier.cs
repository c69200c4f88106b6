/*
 * Keeps a per-frame list of enemy cars within view of this object's curve position, starting once
 * the spline manager reports a baked curve. The sampler and evaluator are fetched lazily from the
 * same GameObject, and their current percent and view distance feed the enemy car query.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyVisibilityVerifier : MonoBehaviour
{
    private CurveSampler m_curveSampler                       = null;
    private bool m_active                                       = false;
    private ICurveEvaluator m_curveEvaluator                   = null;
    private List<EnemyCarSplineController> m_carsInSight       = null;


    private CurveSampler Sampler
    {
        get
        {
            if (m_curveSampler == null)
            {
                m_curveSampler = gameObject.GetComponent<CurveSampler>();
                
            }
            return m_curveSampler;
        }
    }
    private ICurveEvaluator Evaluator
    {
        get
        {
            if (m_curveEvaluator == null)
            {
                m_curveEvaluator = gameObject.GetComponent(typeof(ICurveEvaluator)) as ICurveEvaluator;
                
            }
            return m_curveEvaluator;
        }
    }
    public List<EnemyCarSplineController> CarsInSight
    {
        get
        {
            return m_carsInSight;
        }
    }

    public float PositionPercent
    {
        get
        {
            return Evaluator.GetCurrentPercent();
        }
    }
    public float ViewDistance
    {
        get
        {
            return Sampler.GetViewDistance();
        }
    }

    private void Start()
    {
        RRApplication.Instance.Spline.onCurveFinishedBaking += HandleCurveBaked;
    }

    /// <summary>
    /// Only the first bake is handled: the component activates and then unsubscribes, so later
    /// bakes do not reach it.
    /// </summary>
    private void HandleCurveBaked(BakedCurve p_curve)
    {
        m_active = true;
        RRApplication.Instance.Spline.onCurveFinishedBaking -= HandleCurveBaked;
    }
    private void Update()
    {
        if(m_active)
        {
            // CarsInSight stays null until the first active frame and is replaced with a new
            // result each frame after.
            m_carsInSight = RRApplication.Instance.EnemyCars.GetCarsInSight(PositionPercent, ViewDistance);
        }
    }
}
