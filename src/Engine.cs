/*
 * Simulates a car's forward speed each tick. While accelerating, speed follows a gear curve
 * sampled by a timer that runs from zero up to the zero-to-max time; otherwise speed decays toward
 * zero at the braking rate. Speeds are stored in units per second and converted from km/h wherever
 * values enter. When speed is set from outside, UpdateAccelTimer finds the timer value that
 * matches that speed, so acceleration resumes from there instead of jumping.
 */
using System;
using UnityEngine;

public class Engine
{
    /// <summary>
    /// Dividing by 3.6 turns km/h into units per second, so 250 km/h becomes about 69.4.
    /// </summary>
    public const float KPH_TO_UNITS_PER_SECOND = 1/3.6f;

    protected float m_maxSpeedInKPH;
    protected float m_ZeroToMaxSpeedInSeconds;
    protected AnimationCurve m_gearCurve;
    protected float m_brakingForce;
    protected float m_defaultAccel;
    protected float m_currentSpeed;
    protected float m_maxSpeed;

    public Action OnStopReversing;

    public Engine() {
        m_maxSpeedInKPH = 250;
        m_ZeroToMaxSpeedInSeconds = 6;
        m_gearCurve = AnimationCurve.Linear(0, 0, 1, 1);
        m_brakingForce = 50 * KPH_TO_UNITS_PER_SECOND;
        m_defaultAccel = 30 * KPH_TO_UNITS_PER_SECOND;
        SteeringAccelFactor = 1;
        DriftingAccelFactor = 1;

        m_currentSpeed = 0;
        m_maxSpeed = m_maxSpeedInKPH * KPH_TO_UNITS_PER_SECOND;

        Initiate();
    }

    public Engine(float p_maxSpeed, float p_zeroToMax, AnimationCurve p_gearCurve, float p_brakeForce) {
        m_maxSpeedInKPH = p_maxSpeed;
        m_ZeroToMaxSpeedInSeconds = p_zeroToMax;
        m_gearCurve = p_gearCurve;
        m_brakingForce = p_brakeForce * KPH_TO_UNITS_PER_SECOND;
        // Reverse acceleration is 70% of the braking force: a brake force of 50 gives 35 km/h,
        // about 9.72 units per second per second.
        m_defaultAccel = p_brakeForce * 0.7f * KPH_TO_UNITS_PER_SECOND;
        SteeringAccelFactor = 1;
        DriftingAccelFactor = 1;

        m_currentSpeed = 0;
        m_maxSpeed = m_maxSpeedInKPH * KPH_TO_UNITS_PER_SECOND;

        Initiate();
    }
    public bool OutOfFuel { get; set; }



    public bool IsSteering { get; set; }
    public bool IsDrifting { get; set; }

    public virtual float CurrentSpeed { get { return m_currentSpeed; } }
    /// <summary>
    /// Fraction of the configured top speed; it exceeds 1 after a boost past the limit and is
    /// negative while reversing.
    /// </summary>
    public float NormalizedSpeed { get { return CurrentSpeed / m_maxSpeed; } }
    public float CurrentSpeedKPH { get { return CurrentSpeed / KPH_TO_UNITS_PER_SECOND; } }
    public float MaxSpeedInKPH { get { return m_maxSpeedInKPH; } }
    public float MaxSpeed { get { return m_maxSpeed; } }
    public float ZeroToMaxSpeedInSeconds { get { return m_ZeroToMaxSpeedInSeconds; } }
    public AnimationCurve GearCurve { get { return m_gearCurve; } }
    public virtual float BrakingForce { get { return m_brakingForce; } }
    public virtual float InternalMaxSpeed { get { return m_maxSpeed; } }
    public float SteeringAccelFactor { get; set; }
    public float DriftingAccelFactor { get; set; }
    protected bool m_isAccelerating;
    public virtual bool IsAccelerating { 
        get { return m_isAccelerating; }
        set {
            bool prev = m_isAccelerating;
            m_isAccelerating = value;
            // The timer is resynced only on a false-to-true change, not on every repeated
            // assignment.
            if (!prev && value)
                OnStartAccelerating();
        }
    }
    protected float m_accelerationTimer;
    protected float m_accelerationNormalized;
    public float NormalizedAcceleration { get { return m_accelerationNormalized; } }
    public float AccelFactor { 
        get {
            // Drifting takes precedence, so a car that is both drifting and steering uses
            // DriftingAccelFactor.
            if (IsDrifting)
                return DriftingAccelFactor;
            if (IsSteering)
                return SteeringAccelFactor;
            return 1;
        }
    }

    protected virtual void Initiate() {
    
    }

    /// <summary>
    /// Replaces the tuning but keeps the current speed and the timer, so the next CalculateSpeed
    /// evaluates the new curve at the old timer position.
    /// </summary>
    public void OverwriteEngine(float p_maxSpeed, float p_zeroToMax, AnimationCurve p_gearCurve, float p_brakeForce) {
        m_maxSpeedInKPH = p_maxSpeed;
        m_ZeroToMaxSpeedInSeconds = p_zeroToMax;
        m_gearCurve = p_gearCurve;
        m_brakingForce = p_brakeForce * KPH_TO_UNITS_PER_SECOND;
        m_defaultAccel = p_brakeForce * 0.7f * KPH_TO_UNITS_PER_SECOND;
        m_maxSpeed = m_maxSpeedInKPH * KPH_TO_UNITS_PER_SECOND;
    }

    internal virtual void OverwriteEngine(FrictionDebuffData p_data) {
        // StabilizationSpeed is passed as the braking force, so reverse acceleration also becomes
        // 70% of it.
        OverwriteEngine(p_data.MaxSpeedDebuffInKPH, p_data.ZeroToMaxDebuffInSeconds, p_data.AccelerationCurve, p_data.StabilizationSpeed);
    }

    

    public virtual void ApplySpeedBoostKPH(float p_boost) {
        ApplySpeedBoost(p_boost * KPH_TO_UNITS_PER_SECOND);
    }

    public void ApplySpeedBoost(float p_boost) {
        OverrideSpeed(m_currentSpeed + p_boost);
    }

    public void OverrideSpeedKPH(float p_boost) {
        OverrideSpeed(p_boost * KPH_TO_UNITS_PER_SECOND);
    }

    public void OverrideSpeed(float p_newSpeed) {
        m_currentSpeed = p_newSpeed;
        UpdateAccelTimer();
    }

    public virtual void UpdateEngine() {
        CalculateSpeed();
    }

    public virtual void RefreshGears() {
        OnStartAccelerating();
    }




    /// <summary>
    /// Accelerating from a negative speed climbs at the default rate. Below the limit, the timer
    /// advances (scaled by AccelFactor) and speed is read from the curve. Above the limit, speed
    /// brakes down. When not accelerating, speed decays toward zero from either side without
    /// crossing it.
    /// </summary>
    protected virtual void CalculateSpeed() {
        if (IsAccelerating) {
            if (m_currentSpeed < 0) {
                m_currentSpeed += m_defaultAccel * TimeManager.deltaTime;
                // On crossing zero, the timer is resynced and reversal listeners are told that
                // reversing ended.
                if (m_currentSpeed >= 0) {
                    UpdateAccelTimer();
                    OnStopReversing.SafeCall();
                }
            } else if (m_currentSpeed < InternalMaxSpeed) {
                m_accelerationTimer += TimeManager.deltaTime * AccelFactor;
                m_accelerationTimer = Mathf.Min(m_accelerationTimer, m_ZeroToMaxSpeedInSeconds);
                m_accelerationNormalized = m_accelerationTimer / m_ZeroToMaxSpeedInSeconds;
                // Example: with a 6 s zero-to-max and the timer at 3 s, the normalized value is
                // 0.5, so a linear curve gives half of InternalMaxSpeed.
                m_currentSpeed = Mathf.Min(m_gearCurve.Evaluate(m_accelerationNormalized) * InternalMaxSpeed, InternalMaxSpeed);
            } else if (m_currentSpeed >= 0 && m_currentSpeed > InternalMaxSpeed) {
                m_currentSpeed -= BrakingForce * TimeManager.deltaTime;
                m_currentSpeed = Mathf.Max(m_currentSpeed, 0);
            }
        } else if (m_currentSpeed > 0) {
            m_currentSpeed -= BrakingForce * TimeManager.deltaTime;
            m_currentSpeed = Mathf.Max(m_currentSpeed, 0);
        } else if (m_currentSpeed < 0) {
            m_currentSpeed += BrakingForce * TimeManager.deltaTime;
            m_currentSpeed = Mathf.Min(m_currentSpeed, 0);
        }
    }
    
    protected void OnStartAccelerating() {
        // A zero timer is left at zero, so the curve starts from its beginning.
        if (m_accelerationTimer == 0)
            return;
        UpdateAccelTimer();
    }

    /// <summary>
    /// Inverts the gear curve by sampling it from 1 down toward 0 in steps of 0.01 and keeping the
    /// point nearest the current speed; the strict comparison keeps the higher point on ties.
    /// Example: with a linear curve, limit 100, speed 40 and zero-to-max 6 s, it picks about 0.4
    /// and sets the timer to about 2.4 s.
    /// </summary>
    protected void UpdateAccelTimer() {
        float newNormalized = 0;
        float testSpeed = float.NegativeInfinity;
        for (float i = 1; i >= 0; i-=0.01f) {
            float iTest = m_gearCurve.Evaluate(i) * InternalMaxSpeed;
            if (Mathf.Abs(m_currentSpeed - iTest) < Mathf.Abs(m_currentSpeed - testSpeed)) {
                testSpeed = iTest;
                newNormalized = i;
            }
        }
        
        m_accelerationTimer = newNormalized * m_ZeroToMaxSpeedInSeconds;
    }

}
