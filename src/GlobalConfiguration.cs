/*
 * Scene component of tuning values edited in the Unity inspector and reached at run time through
 * RRApplication.Instance.Configuration, which obtains it via ComponentFactory on the application's
 * transform. It holds only public fields with defaults and has no behaviour of its own; the Space,
 * Header, Range and Tooltip attributes only shape the inspector. Of these fields,
 * SpeedMaskingFactor is read by BaseCarPropertyManager to scale the displayed speed.
 */
using System;
using UnityEngine;
public class GlobalConfiguration : MonoBehaviour
{
    [Space(10f)]
    public Vector3 CarModelOffset = new Vector3(0f, 0f, 0f);
    [Space(10f)]
    public float TimeBeforeRaceCountdown;
    /// <summary>
    /// Rain and snow each have their own additional duration: rain adds nothing by default, snow
    /// adds 0.32.
    /// </summary>
    public float InputFilterWindowDuration = 0.25f;
    public float InputFilterRainAdditionalDuration;
    public float InputFilterSnowAdditionalDuration = 0.32f;
    [Tooltip("Curve that will determine the prop lerp speed along the track.")]
    public AnimationCurve PropLerpCurve;
    public bool ShouldLerpProps = true;
    [Space(10f)]
    [Tooltip("Base curve force applied to cars.")]
    public float BaseCurveForce = 100f;
    /// <summary>
    /// Snow's matching factor defaults to zero, so only rain changes the curve factor unless tuned.
    /// </summary>
    public float RainAdditionalCurveFactor = 0.15f;
    public float SnowAdditionalCurveFactor;
    [Tooltip("Curvature angle at which the car will suffer a lateral curve force.")]
    public float CurveTolerance = 0.3f;
    /// <summary>
    /// Range limits the inspector slider to 0 to 1; values assigned from code are not clamped.
    /// </summary>
    [Range(0f, 1f), Tooltip("Threshold for starting to reduce acceleration from steering.")]
    public float TiltSteeringThreshold = 0.5f;
    [Range(0f, 1f), Tooltip("Threshold for input to be considered for drifting.")]
    public float TiltDriftingThreshold = 0.5f;
    [Tooltip("Determines the factor by which the speed will be masked in the HUD.")]
    public float SpeedMaskingFactor = 0.55f;
    /// <summary>
    /// Inspector slider limited to 1 to 10.
    /// </summary>
    [Range(1f, 10f), Tooltip("Exponential factor applied over time if collision puts you inside another car.")]
    public float CollisionDebuffFactor = 2f;
    [Tooltip("Should the speed be masked?")]
    public bool ActivateSpeedMasking = true;
    [Tooltip("How much the player car's fuel depletes (per second) when it's accelerating."), Header("Fuel")]
    public float FuelDepletionRate = 2f;
    /// <summary>
    /// With the defaults, nitro multiplies the 2 per second depletion by 1.1, giving 2.2 per
    /// second.
    /// </summary>
    [Tooltip("Factor to be applied to the fuel depletion rate whenever the nitro is on.")]
    public float FuelNitroDepletionFactor = 1.1f;
    /// <summary>
    /// A fraction rather than a percentage number: a tank of 40 warns at 12 with the default 0.3.
    /// </summary>
    [Tooltip("Percentage of the tank capacity at which the player will be warned the fuel is low.")]
    public float FuelLowThreshold = 0.3f;
    [Tooltip("Fuel lost when colliding to a prop.")]
    public float PropCollisionFuelLoss;
    [Tooltip("Fuel lost when colliding to a car.")]
    public float CarCollisionFuelLoss;
    [Tooltip("Prevent enemies from being spawned at startup.")]
    public bool NoEnemyCars;
    [Tooltip("Show enemy debug info above enemy cars.")]
    public bool ShowEnemyDebug;
    [Tooltip("Window of time for enemy cars to activate driver and collisions."), Header("Enemies")]
    public Vector2 EnemyActivationDelay = new Vector2(1.5f, 4f);
    [Tooltip("Curvature angle at which enemy cars will suffer deceleration.")]
    public float EnemyCurveTolerance = 0.15f;
    [Tooltip("The factor to be applied to the enemies' speed when they're turning.")]
    public float EnemyTurningSpeedFactor = 0.9f;
    [Tooltip("Minimum speed the car must be at in order to start drifting."), Header("Drifts")]
    public float DriftSpeedToleranceKPH = 200f;
    [Tooltip("Activates drifting effect when the car turns for longer than the speed tolerance")]
    public bool DriftOnTolerance = true;
    [Tooltip("Activates drifting effect when the car is making a hard turn (i.e. a turn that is stronger than the car's turning force.")]
    public bool DriftOnHardTurn = true;
    [Tooltip("The factor applied to the car's rotation when it enters a drift state.")]
    public float DriftRotationFactor = 1.5f;
    [Header("Cup Completion Percentage Weights")]
    public float CCGoldThrophiesWeight = 0.6f;
    public float CCProScoreWeight = 0.2f;
    public float CCCarsUnlockedWeight = 0.1f;
    public float CCUpgradesWeight = 0.1f;
    [Tooltip("Testing aid: when this is on, the car isn't affected by turn forces and automatically accelerates.")]
    public bool RunOnRails;
    [Header("Player Position")]
    public float AdditionalPlayerPositionFractionInGrid;
    [Header("Retro Mode")]
    public float RetroYawAngleSnap = 4.5f;
    public float RetroRollAngleSnap = 4.5f;
    public float RetroPitchAngleSnap = 4.5f;
}
