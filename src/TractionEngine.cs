/*
 * Engine variant tied to a CarEngine owner. It counts as accelerating only while the owner also
 * is, and reports its speed scaled by the owner's normalized speed: 10 units at 0.5 gives 5.
 */
using UnityEngine;

public class TractionEngine : Engine
{
    public TractionEngine(CarEngine p_owner) : base()
    {
        Owner = p_owner;
    }

    public TractionEngine(CarEngine p_owner, float p_maxSpeed, float p_zeroToMax, AnimationCurve p_gearCurve, float p_brakeForce) : 
        base(p_maxSpeed, p_zeroToMax, p_gearCurve, p_brakeForce) 
    {
        Owner = p_owner;
    }

    public CarEngine Owner { get; private set; }

    private bool m_waitingToAccelerate;

    public bool IsAccelerating {
        get { return Owner.IsAccelerating && m_isAccelerating; }
        set {
            bool prev = m_isAccelerating;
            m_isAccelerating = value;
            // Stopping zeroes the speed, and starting refreshes the owner's gears.
            if (!value)
                OverrideSpeed(0);
            if (!prev && value)
                Owner.RefreshGears();
        }
    }

    public float CurrentSpeed {
        get {
            return IsAccelerating ? m_currentSpeed * Owner.NormalizedSpeed : 0f;
        }
    }
}
