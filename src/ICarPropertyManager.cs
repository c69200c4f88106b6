/*
 * Contract for the object holding a car's tuning: drift, slope and nitro data, the car model, and
 * upgrade levels from 0 to 1, plus the speed, braking, turning and nitro figures derived from
 * them. Speed queries take a CarEngine, so their result can follow live engine state. Max and
 * force getters take nothing, so any state they use must already be held by the manager. Units are
 * mixed: KPH forms equal meters per second times 3.6, so 50 m/s reads as 180 KPH. The nitro
 * stabilization speed is subtracted from MaxSpeedWithNitroKPH; for example, 300 minus 20 leaves
 * 280.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Describes the interface used by all car managers.
/// </summary>
public interface ICarPropertyManager
{
    /// <summary>
    /// Represents the car's current Drift Friction data.
    /// </summary>
    DriftFrictionData DriftFrictionData { get; set; }

    /// <summary>
    /// Represents the car's current Slop data.
    /// </summary>
    SlopeEngineData SlopeData { get; set; }

    /// <summary>
    /// Represents the car's current Nitro data.
    /// </summary>
    NitroEngineData NitroData { get; set; }

    /// <summary>
    /// Gets or sets the car controller reference used by the property manager.
    /// </summary>
    CarData BaseCarData { get; set; }

    /// <summary>
    /// The model can be set here, through SetCarModel, or through OverrideCarModelValues. The
    /// interface does not say how the three differ, so read the implementing class before picking
    /// one.
    /// </summary>
    CarModel CarModel { get; set; }

    /// <summary>
    /// Represents the amount of uses remaining for the current selected car.
    /// </summary>
    int RemainingNitroUses { get; set; }

	/// <summary>
	/// Takes a whole CarModel. Whether it replaces the model or copies values into the current one
	/// is left to the implementation.
	/// </summary>
	void OverrideCarModelValues(CarModel p_model);

    /// <summary>
    /// Returns the value describing the current status of the passed upgrade from 0 to 1.
    /// </summary>
    /// <param name="p_type">The target upgradeType to get the value.</param>
    /// <returns>Float value</returns>
    float GetUpgradeValue(UpgradeType p_type);

    /// <summary>
    /// Sets the upgrades based on a list of values scaled from 0/1. 
    /// </summary>
    /// <param name="p_values">The list of values corresponding the upgre index.</param>
    void SetUpgradeValues(List<float> p_values);

    /// <summary>
    /// This is a helper method that should be used when getting the car's speed (in meters/second).
    /// All speed logic and verification should be written here.
    /// </summary>
    float GetCurrentSpeed(CarEngine p_engine);

    /// <summary>
    /// Returns the KPH value from <see cref="GetCurrentSpeed"/>.
    /// </summary>
    /// <returns>Car speed in KPH.</returns>
    float GetCurrentSpeedKPH(CarEngine p_engine);

    /// <summary>
    /// Returns the normalized speed value from <see cref="GetCurrentSpeed"/>.
    /// </summary>
    /// <returns>Normalized car speed.</returns>
    float GetNormalizedSpeed(CarEngine p_engine);

    /// <summary>
    /// Returns the KPH value from <see cref="GetCurrentSpeed"/> that may have a masked value.
    /// </summary>
    float GetCurrentSpeedKPHMasked(CarEngine p_engine);

    /// <summary>
    /// Gets the maximum car speed (in meters/second).
    /// </summary>
	float GetCarMaxSpeed();

    /// <summary>
    /// Gets the maximum car speed (in kilometers/h).
    /// </summary>
    float GetCarMaxSpeedKPH();

    /// <summary>
    /// Gets the current curve representing the car's  0-60 mph engine force.
    /// </summary>
    float GetCarZeroToMax();

    /// <summary>
    /// Gets the steering acceleration speed when changing to sides.
    /// </summary>
    float GetSteeringAccelFactor();
   
    /// <summary>
    /// Gets the drifting acceleration speed when changing to sides.
    /// </summary>
    float GetDriftingAccelFactor();

    /// <summary>
    /// Gets the current curve representing the car's gear force.
    /// </summary>
    AnimationCurve GetGearCurve();

    /// <summary>
    /// Gets the lower limit to apply lower braking force to the vehicles.
    /// Used for smooth stopping easing and to avoid cars going reverse or getting shaggy.
    /// </summary>
    float GetBrakingSpeedThreshold();

    /// <summary>
    /// The force to decelerate the car in meters/second.
    /// </summary>
    float GetBrakingForce();

    /// <summary>
    /// The force to lerp the vehicle speed when the speed is below the <see cref="GetBrakingSpeedThreshold"/> value.
    /// </summary>
    float GetLesserBrakingForce();

    /// <summary>
    /// The base curve representing the car's speed to turn curve.
    /// </summary>
    AnimationCurve GetTurningCurve();

   /// <summary>
   /// Returns the current speed threshold that starts normalizing the radius.
   /// </summary>
    float GetSpeedThreshold();

	/// <summary>
	/// Unlike GetMaxTurningStrength, this takes the engine, so the result can vary with that
	/// engine's current state.
	/// </summary>
	float GetTurningStrength(CarEngine p_engine);

    /// <summary>
    /// Gets the current curve representing the car's speed to turn rate. Always increase, relatively to the MaxTurningStrength value.
    /// </summary>
    float GetMaxTurningStrength();

    /// <summary>
    /// Gets the relative inertia that will make the car continue moving based on the current curve.
    /// turning.
    /// </summary>
    float GetRelativeCurveForce();

    /// <summary>
    /// Represents how many times the car's speed is dampened when collided from the back.
    /// (Like when the player car rams into an AI car, the player car's speed is dampened to avoid long push effects).
    /// </summary>
    float GetMultiplierOnCollisionFromTheBack();

    /// <summary>
    /// Gets the acceleration curve for nitro values.
    /// </summary>
    AnimationCurve GetNitroAccelerationCurve();

    /// <summary>
    /// Gets the maximum vehicle speed supported when using a nitro boost.
    /// </summary>
    float GetMaxSpeedWithNitroKPH();

    /// <summary>
    /// Gets the maximum vehicle speed supported when using a nitro boost.
    /// </summary>
    float GetNitroMaxSpeedKPH();

    /// <summary>
    /// The representation of the car 0-max speed acceleration while using nitro.
    /// </summary>
    float GetNitroZeroToMax();

    /// <summary>
    /// Gets the speed required to stabilize the car when running with Nitro. This value is subtracted to <see cref="GetMaxSpeedWithNitroKPH"/> value.
    /// </summary>
    float GetNitroStabilizationSpeed();

    /// <summary>
    /// Length of a nitro boost; the interface fixes no unit.
    /// </summary>
    float GetNitroDuration();
    /// <summary>
    /// Returns an int count of nitro uses, separate from the settable RemainingNitroUses property.
    /// </summary>
    int GetNitroUses();
	/// <summary>
	/// Fuel capacity for the car; no unit is stated by the interface.
	/// </summary>
	float GetMaxFuel();

	/// <summary>
	/// A second setter for the model beside the CarModel property; see the note on that property.
	/// </summary>
	void SetCarModel(CarModel p_carModel);
}
