/*
 * Main drive engine for a car that layers four sub-engines on its own speed: reverse traction is
 * subtracted from the base speed, while nitro, slope and drift speeds are summed into an auxiliary
 * term added when CurrentSpeed is read. Effective values come from the controller's property
 * manager, so SetController must run before speed, braking or nitro values are read. Running out
 * of fuel with nitro off lowers the internal max speed over a stopping period. Once the car then
 * sits at zero for a short delay, it raises OnOutOfFuel once and marks the engine dead, after
 * which CurrentSpeed reports zero.
 */
using System;
using UnityEngine;
public class CarEngine : Engine
{
    /// <summary>
    /// Sum of boost, slope and drift sub-engine speeds from the last UpdateEngine, kept apart from
    /// m_currentSpeed and added only in CurrentSpeed.
    /// </summary>
    protected float m_auxiliarySpeeds;
    private bool m_nitro;
    private float m_brakingSpeedThreshold;
    private float m_lesserBrakingForce;
    /// <summary>
    /// Seconds the car must stay at zero speed while out of fuel before OnOutOfFuel fires.
    /// </summary>
    private float m_outOfFuelDelay = 1.5f;
    private float m_outOfFuelTimer;
    /// <summary>
    /// Seconds over which InternalMaxSpeed falls from m_maxSpeed to zero while out of fuel with
    /// nitro off.
    /// </summary>
    private float m_outOfFuelStoppingDuration = 12f;
    private float m_outOfFuelStoppingTimer;
    private bool m_engineDead;
    protected BaseCar m_controller;
    public Action OnOutOfFuel;
    public override float CurrentSpeed
    {
        get
        {
            if (this.m_engineDead)
            {
                return 0f;
            }
            // Clamped between zero and the larger of the upgraded top speed and the nitro top
            // speed, both converted from KPH; e.g. 200 and 260 KPH give a cap of 260 KPH in units
            // per second.
            return Mathf.Clamp(this.m_currentSpeed + this.m_auxiliarySpeeds, 0f, Mathf.Max(this.m_controller.PropertyManager.GetCarMaxSpeedKPH() * KPH_TO_UNITS_PER_SECOND, this.m_controller.PropertyManager.GetMaxSpeedWithNitroKPH() * KPH_TO_UNITS_PER_SECOND));
        }
    }
    public DriftEngine DriftTractionEngine
    {
        get;
        private set;
    }
    public TractionEngine ReverseEngine
    {
        get;
        private set;
    }
    public SlopeEngine SlopeController
    {
        get;
        private set;
    }
    public NitroEngine BoostEngine
    {
        get;
        private set;
    }
    public BaseCar Controller
    {
        get
        {
            return this.m_controller;
        }
    }
    public bool IsNitroOn
    {
        get
        {
            return this.m_nitro;
        }
        set
        {
            this.m_nitro = value;
            this.BoostEngine.Nitro(value);
        }
    }
    public override float InternalMaxSpeed
    {
        get
        {
            // Linear fall-off, e.g. 6 of 12 seconds into the stopping timer gives half of
            // m_maxSpeed, and 12 gives zero.
            return Mathf.Lerp(this.m_maxSpeed, 0f, this.m_outOfFuelStoppingTimer / this.m_outOfFuelStoppingDuration);
        }
    }
    public override bool IsAccelerating
    {
        get
        {
            return base.IsAccelerating;
        }
        set
        {
            bool wasAccelerating = this.m_isAccelerating;
            this.m_isAccelerating = value;
            // Start-of-acceleration handling and the reverse engine gear refresh run only on the
            // false-to-true edge, not on repeated sets to true.
            if (!wasAccelerating && value)
            {
                this.OnStartAccelerating();
                this.ReverseEngine.RefreshGears();
            }
        }
    }
    public override float BrakingForce
    {
        get
        {
            // Out of fuel with the controller's nitro off uses the lesser force; otherwise a zero
            // threshold falls back to the base force, and any other threshold picks the lesser
            // force at or below it and the full force above it.
            if (this.OutOfFuel && !this.Controller.IsNitroOn)
            {
                return this.m_lesserBrakingForce;
            }
            if (this.m_brakingSpeedThreshold == 0f)
            {
                return base.BrakingForce;
            }
            return (this.CurrentSpeedKPH <= this.m_brakingSpeedThreshold) ? this.m_lesserBrakingForce : this.m_brakingForce;
        }
    }
    public bool IsBrakeLightOn
    {
        get
        {
            // Lit whenever the car is stopped or not accelerating.
            return this.CurrentSpeedKPH == 0f || !this.IsAccelerating;
        }
    }
    public CarEngine(float p_maxSpeed, float p_zeroToMax, AnimationCurve p_gearCurve, float p_brakeForce) : base(p_maxSpeed, p_zeroToMax, p_gearCurve, p_brakeForce)
    {
    }
    protected override void Initiate()
    {
        base.Initiate();
        this.ReverseEngine = new TractionEngine(this);
        this.BoostEngine = new NitroEngine(this);
        // Sub-engines must exist before SetTerrainData, which writes into ReverseEngine. The slope
        // engine starts with these fixed values until UpdateSlopeData applies the property
        // manager's slope data.
        this.SlopeController = new SlopeEngine(this, 50f, 50f, 3f, AnimationCurve.Linear(0f, 0f, 1f, 1f), 500f);
        this.DriftTractionEngine = new DriftEngine(this);
        // Arms the zero-speed countdown at its full delay.
        this.m_outOfFuelTimer = this.m_outOfFuelDelay;
        this.SetTerrainData(RRApplication.Instance.Track.BaseTerrainFrictionData);
    }
    protected override void CalculateSpeed()
    {
        // UpdateEngine subtracts reverse speed from m_currentSpeed, so it is floored at zero
        // before the base calculation.
        this.m_currentSpeed = Mathf.Max(this.m_currentSpeed, 0f);
        base.CalculateSpeed();
        if (this.OutOfFuel && !this.Controller.IsNitroOn)
        {
            // Capped at the stopping duration so InternalMaxSpeed bottoms out at exactly zero.
            this.m_outOfFuelStoppingTimer = Mathf.Min(this.m_outOfFuelStoppingTimer + TimeManager.deltaTime, this.m_outOfFuelStoppingDuration);
            if (this.CurrentSpeed <= 0f)
            {
                // Counts down only while fully stopped; at 60 frames per second the default 1.5 s
                // delay takes about 90 stopped frames.
                this.m_outOfFuelTimer -= TimeManager.deltaTime;
                if (!this.m_engineDead && this.m_outOfFuelTimer <= 0f)
                {
                    this.OnOutOfFuel.SafeCall();
                    // Set right after the call so the event fires only once.
                    this.m_engineDead = true;
                }
            }
            else
            {
                // Any movement restarts the full delay, so the car must stay stopped without a
                // break.
                this.m_outOfFuelTimer = this.m_outOfFuelDelay;
            }
        }
        else
        {
            float previousStoppingTimer = this.m_outOfFuelStoppingTimer;
            this.m_outOfFuelStoppingTimer = 0f;
            // Refuelling or nitro restores the full max speed; UpdateAccelTimer runs only on the
            // frame the stopping timer drops back from a non-zero value, not every frame.
            if (previousStoppingTimer != 0f)
            {
                this.UpdateAccelTimer();
            }
        }
    }
    public void SetLesserBrakingValues(float p_brakingSpeedThreshold, float p_lesserBrakingForce)
    {
        this.m_brakingSpeedThreshold = p_brakingSpeedThreshold;
        this.m_lesserBrakingForce = p_lesserBrakingForce;
    }
    public void SetNitroData(NitroEngineData p_nitroEngineData)
    {
        // Assigning NitroData also resets RemainingNitroUses in the property manager before the
        // boost engine receives the new values.
        this.m_controller.PropertyManager.NitroData = p_nitroEngineData;
        this.UpdateNitroData();
    }
    public void SetTerrainData(FrictionDebuffData p_data)
    {
        this.ReverseEngine.OverwriteEngine(p_data);
    }
    public void UpdateNitroData()
    {
        this.BoostEngine.OverwriteEngine(this.m_controller.PropertyManager.GetNitroMaxSpeedKPH(), this.m_controller.PropertyManager.GetNitroZeroToMax(), this.m_controller.PropertyManager.GetNitroAccelerationCurve(), this.m_controller.PropertyManager.GetNitroStabilizationSpeed());
    }
    public void UpdateDriftingData(FrictionDebuffData p_data)
    {
        this.DriftTractionEngine.OverwriteEngine(p_data);
    }
    public void UpdateSlopeData()
    {
        SlopeEngineData slopeData = this.m_controller.PropertyManager.SlopeData;
        this.SlopeController.SetupSlope(slopeData.MaxSpeedUphillKPH, slopeData.MaxSpeedDownhillKPH, slopeData.TimeUntilMaxSpeed, slopeData.AccelerationCurve, slopeData.BrakeForce);
    }
    public override void UpdateEngine()
    {
        base.UpdateEngine();
        this.ReverseEngine.UpdateEngine();
        this.BoostEngine.UpdateEngine();
        this.SlopeController.UpdateEngine();
        this.DriftTractionEngine.UpdateEngine();
        // Reverse traction reduces the stored base speed; a negative result is floored at the
        // start of CalculateSpeed.
        this.m_currentSpeed -= this.ReverseEngine.CurrentSpeed;
        // Stored for CurrentSpeed, which adds it to the base speed on each read.
        this.m_auxiliarySpeeds = this.BoostEngine.CurrentSpeed + this.SlopeController.CurrentSpeed + this.DriftTractionEngine.CurrentSpeed;
    }
    public override void ApplySpeedBoostKPH(float p_boost)
    {
        this.ApplySpeedBoost(p_boost * KPH_TO_UNITS_PER_SECOND);
        if (this.m_controller.IsNitroOn)
        {
            // While nitro is on, a speed boost cancels the nitro engine's current contribution by
            // zeroing its speed.
            this.BoostEngine.OverrideSpeed(0f);
        }
    }
    internal void SetController(BaseCar p_baseCar)
    {
        this.m_controller = p_baseCar;
    }
    internal void BreakNitro()
    {
        if (this.m_controller.IsNitroOn)
        {
            this.BoostEngine.OverrideSpeed(0f);
        }
    }
}
