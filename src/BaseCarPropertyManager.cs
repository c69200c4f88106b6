/*
 * Computes a car's effective driving values by adding per-upgrade bonuses to base car, nitro,
 * slope and drift data. The base car data is held as its own instance copy, so SetCarModel can
 * overwrite speed, acceleration, turning and fuel on it without touching the source asset. Nitro,
 * slope and drift data fall back to shared defaults from RRApplication resources when unset, and
 * that default is kept on first read. Bonuses live in a float list indexed by UpgradeType and
 * zero-filled on first read. Most getters return a base field plus the matching bonus, while the
 * CarEngine-based getters read live speed from the engine passed in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class BaseCarPropertyManager : ICarPropertyManager
{
    private CarData m_baseCarData;
    private NitroEngineData m_nitroData;
    private SlopeEngineData m_slopeData;
    private DriftFrictionData m_driftFrictionData;
    /// <summary>
    /// Upgrade bonus per UpgradeType, indexed by the enum's integer value; null until
    /// SetUpgradeValues runs or the first read through CurrentBonuses fills it.
    /// </summary>
    private List<float> m_currentBonuses;
    private CarModel m_carModel;
    public CarData BaseCarData
    {
        get
        {
            return this.m_baseCarData;
        }
        set
        {
            // Instantiate clones the assigned CarData, so later writes such as
            // OverrideCarModelValues change only this manager's copy.
            this.m_baseCarData = UnityEngine.Object.Instantiate<CarData>(value);
        }
    }
    public NitroEngineData NitroData
    {
        get
        {
            // The assignment inside the null-coalescing expression caches the resource default on
            // first read, so the same object is returned afterwards.
            return this.m_nitroData ?? (this.m_nitroData = RRApplication.Instance.Resources.BaseNitroData);
        }
        set
        {
            this.m_nitroData = value;
            // Remaining uses are recomputed only here, from the current bonuses; bonuses set later
            // through SetUpgradeValues leave RemainingNitroUses unchanged until NitroData is
            // assigned again.
            this.RemainingNitroUses = this.GetNitroUses();
        }
    }
    public int RemainingNitroUses
    {
        get;
        set;
    }
    public SlopeEngineData SlopeData
    {
        get
        {
            return this.m_slopeData ?? (this.m_slopeData = RRApplication.Instance.Resources.BaseSlopeEngineData);
        }
        set
        {
            this.m_slopeData = value;
        }
    }
    public DriftFrictionData DriftFrictionData
    {
        get
        {
            return this.m_driftFrictionData ?? (this.m_driftFrictionData = RRApplication.Instance.Resources.DriftFrictionData);
        }
        set
        {
            this.m_driftFrictionData = value;
        }
    }
    private List<float> CurrentBonuses
    {
        get
        {
            // Reading bonuses before SetUpgradeValues yields 0 for every upgrade instead of
            // failing.
            if (this.m_currentBonuses == null)
            {
                this.Startup();
            }
            return this.m_currentBonuses;
        }
        set
        {
            this.m_currentBonuses = value;
        }
    }
    public CarModel CarModel
    {
        get
        {
            return this.m_carModel;
        }
        set
        {
            this.m_carModel = value;
        }
    }
    public BaseCarPropertyManager()
    {
    }
    public BaseCarPropertyManager(CarData p_baseCarData, NitroEngineData p_nitrodata)
    {
        this.BaseCarData = p_baseCarData;
        // The NitroData setter also fills RemainingNitroUses; with no bonuses set yet, the
        // zero-fill makes it NumberOfUses floored.
        this.NitroData = p_nitrodata;
    }
    public void SetCarModel(CarModel p_carModel)
    {
        this.m_carModel = p_carModel;
        // Copies four model values into the cloned base data, so the model's numbers replace those
        // from the CarData given earlier; BaseCarData must already be set.
        this.OverrideCarModelValues(p_carModel);
    }
    public void OverrideCarModelValues(CarModel p_model)
    {
        this.m_baseCarData.MaxSpeedInKPH = p_model.MaxSpeedInKPH;
        this.m_baseCarData.ZeroToMaxSpeedInSeconds = p_model.ZeroToMaxSpeedInSeconds;
        this.m_baseCarData.TurningStrength = p_model.TurningStrength;
        this.m_baseCarData.MaxFuel = p_model.TankCapacity;
    }
    private void Startup()
    {
        // Sized to the number of UpgradeType members; a new list's Capacity equals the requested
        // size, so the loop adds exactly one zero per member.
        this.m_currentBonuses = new List<float>(Enum.GetValues(typeof(UpgradeType)).Length);
        for (int i = 0; i < this.m_currentBonuses.Capacity; i++)
        {
            this.m_currentBonuses.Add(0f);
        }
    }
    public void SetUpgradeValues(List<float> p_values)
    {
        // The list reference is stored as is, so later changes the caller makes to it show up
        // here; it needs one entry per UpgradeType.
        this.m_currentBonuses = p_values;
    }
    public float GetUpgradeValue(UpgradeType p_type)
    {
        // The enum value is used directly as an index, so UpgradeType values must fall below the
        // list's count.
        return this.CurrentBonuses[(int)p_type];
    }
    public virtual float GetCurrentSpeedKPHMasked(CarEngine p_engine)
    {
        // Scales the displayed speed, e.g. 200 KPH with the default factor 0.55 reads as 110;
        // ActivateSpeedMasking is not consulted here.
        return p_engine.CurrentSpeedKPH * RRApplication.Instance.Configuration.SpeedMaskingFactor;
    }
    public virtual float GetNormalizedSpeed(CarEngine p_engine)
    {
        // Ratio of current to the engine's max, e.g. 150 of 300 KPH gives 0.5.
        return p_engine.CurrentSpeedKPH / p_engine.MaxSpeedInKPH;
    }
    public virtual float GetCurrentSpeed(CarEngine p_engine)
    {
        return p_engine.CurrentSpeed;
    }
    public virtual float GetCurrentSpeedKPH(CarEngine p_engine)
    {
        return p_engine.CurrentSpeedKPH;
    }
    public float GetMaxSpeedWithNitroKPH()
    {
        return this.NitroData.MaxSpeedWhileUsingBoost + this.GetUpgradeValue(UpgradeType.MaxSpeedWithNitro);
    }
    public float GetMaxTurningStrength()
    {
        return this.BaseCarData.TurningStrength + this.GetUpgradeValue(UpgradeType.Steering);
    }
    public float GetTurningStrength(CarEngine p_engine)
    {
        if (this.BaseCarData == null)
        {
            return 0f;
        }
        // Up to the speed threshold the curve is sampled proportionally, e.g. threshold 100 KPH at
        // 50 KPH samples 0.5; above it the sample is fixed at 1.
        float time = (p_engine.CurrentSpeedKPH <= this.BaseCarData.SpeedThreshold) ? (p_engine.CurrentSpeedKPH / this.BaseCarData.SpeedThreshold) : 1f;
        // Upgraded turning strength scaled by the curve, e.g. base 3 plus steering bonus 1 with
        // curve value 0.5 gives 2.
        return (this.BaseCarData.TurningStrength + this.GetUpgradeValue(UpgradeType.Steering)) * this.BaseCarData.TurningCurve.Evaluate(time);
    }
    public float GetCarZeroToMax()
    {
        return this.BaseCarData.ZeroToMaxSpeedInSeconds + this.GetUpgradeValue(UpgradeType.CarAcceleration);
    }
    public float GetSteeringAccelFactor()
    {
        return this.BaseCarData.SteeringAccelFactor;
    }
    public float GetDriftingAccelFactor()
    {
        return this.BaseCarData.DriftingAccelFactor;
    }
    public float GetCarMaxSpeed()
    {
        // Same value as GetCarMaxSpeedKPH, converted to engine units per second by
        // Engine.KPH_TO_UNITS_PER_SECOND.
        return this.GetCarMaxSpeedKPH() * Engine.KPH_TO_UNITS_PER_SECOND;
    }
    public float GetCarMaxSpeedKPH()
    {
        return this.BaseCarData.MaxSpeedInKPH + this.GetUpgradeValue(UpgradeType.MaxSpeed);
    }
    public float GetMaxFuel()
    {
        // Reads the field directly rather than the BaseCarData property; both give the same
        // instance.
        return this.m_baseCarData.MaxFuel + this.GetUpgradeValue(UpgradeType.MaxFuel);
    }
    public AnimationCurve GetGearCurve()
    {
        return this.BaseCarData.GearCurve;
    }
    public float GetBrakingSpeedThreshold()
    {
        return this.BaseCarData.BrakingSpeedThreshold;
    }
    public float GetBrakingForce()
    {
        return this.BaseCarData.BrakingForce;
    }
    public float GetLesserBrakingForce()
    {
        return this.BaseCarData.LesserBrakingForce;
    }
    public AnimationCurve GetTurningCurve()
    {
        return this.BaseCarData.TurningCurve;
    }
    public float GetSpeedThreshold()
    {
        return this.BaseCarData.SpeedThreshold;
    }
    public float GetRelativeCurveForce()
    {
        return this.BaseCarData.RelativeCurveForce;
    }
    public float GetMultiplierOnCollisionFromTheBack()
    {
        return this.BaseCarData.BoostMultiplierOnCollisionFromTheBack;
    }
    public float GetNitroMaxSpeedKPH()
    {
        return this.NitroData.MaxSpeedBuffInKPH + this.GetUpgradeValue(UpgradeType.NitroMaxSpeed);
    }
    public float GetNitroDuration()
    {
        return this.NitroData.NitroDuration + this.GetUpgradeValue(UpgradeType.NitroDuration);
    }
    public int GetNitroUses()
    {
        // The bonus is added before flooring, so fractional upgrades count only once the sum
        // crosses an integer, e.g. 2 uses plus 0.7 gives 2, plus 1.2 gives 3.
        return Mathf.FloorToInt(this.NitroData.NumberOfUses + this.GetUpgradeValue(UpgradeType.NitroUses));
    }
    public AnimationCurve GetNitroAccelerationCurve()
    {
        return this.NitroData.AccelerationCurve;
    }
    public float GetNitroZeroToMax()
    {
        return this.NitroData.ZeroToMaxBuffInSeconds;
    }
    public float GetNitroStabilizationSpeed()
    {
        return this.NitroData.StabilizationSpeed;
    }
}
