/*
 * Connects a car's collider to its track view and loads collision tuning from the shared
 * resources, choosing the player set or the rival set by the view's type. Initialize must run
 * before the speed getters, because they read through the stored view.
 */
using UnityEngine;

public class CarCollidable : Collidable
{
    private Collider m_collider;
    private ICarTrackView m_view;

    public ICarTrackView View { get { return m_view; } }
    public float SpeedLoss { get; private set; }
    public float LateralSpeedLoss { get; private set; }
    public float SpeedDifferenceFactor { get; private set; }


    protected override void Awake()
    {
        base.Awake();
        m_collider = GetComponent<Collider>();
    }

    /// <summary>
    /// Passes the impact on only after Initialize has stored a view; before that the call does
    /// nothing.
    /// </summary>
    public void ApplyLateralImpact(float p_force, float p_sign)
    {
        if (m_view != null)
        {
            m_view.ApplyLateralImpact(p_force, p_sign);
        }
    }

    public float GetCurrentSpeedInKPH()
    {
        return m_view.Controller.CurrentSpeedKPH;
    }

    public float GetCurrentSpeed()
    {
        return m_view.Controller.CurrentSpeed;
    }

    public void ApplyBackwardsImpact(float p_force)
    {
        if (m_view != null)
        {
        }
    }

    public void SetColliderState(bool p_state)
    {
        m_collider.enabled = p_state;
    }

    public void Initialize(ICarTrackView p_view)
    {
        m_view = p_view;

        // The two checks are independent, so a view of neither type leaves SpeedLoss and the other
        // values here unset.
        if (m_view is PlayerCarTrackView)
        {
            SetValuesFromData(RRApplication.Instance.Resources.PlayerCollisionData);
        }
        if(m_view is EnemyCarTrackView)
        {
            SetValuesFromData(RRApplication.Instance.Resources.EnemyCollisionData);
        }
    }

    private void SetValuesFromData(CollisionData p_data)
    {
        m_speedBoost = p_data.SpeedBoost;
        m_lateralForceOnHit = p_data.LateralForce;
        m_overrideSpeed = false;
        SpeedLoss = p_data.SpeedLoss;
        LateralSpeedLoss = p_data.LateralSpeedLoss;
        // Stored as a multiplier: a data value of 0.25 gives 1.25, and zero gives 1.
        SpeedDifferenceFactor = 1.0f + p_data.SpeedDifferenceFactor;

    }
}
