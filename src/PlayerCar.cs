/*
 * Drives the player's car on top of BaseCar. Each active frame it smooths the horizontal input
 * over a short time window, turns it into lateral movement, pushes the car sideways on curves and
 * drains fuel. It then derives drift, gear and shake animation state before BaseCar.Update runs.
 * SetCarModel must run before InitializeEngine and before active updates, because it creates the
 * gear box and fuel tank they use. Props cost fuel, spin the car and change its speed; other cars
 * cost fuel and pin lateral offsets; each reports a speed difference through onCollision.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Branevia.DoctorAudio;
using UnityEngine.Audio;
using UnityEngine.Rendering;

public class PlayerCar : BaseCar
{
    private float m_curveForce;
    /// <summary>
    /// Parallel histories for ProcessAxisInput: index i of both lists belongs to the same unpaused
    /// frame, so entries are always added and removed together.
    /// </summary>
    private List<float> m_inputCache = new List<float>();
    private List<float> m_deltaTimeCache = new List<float>();
    private float m_lastVerticalCurvature;
    private float m_verticalOffset;
    private float m_verticalSpeed;
    private bool m_isJumping;
    private float m_jumpThreshold = -1.46f;
    private float m_gravity = 0.75f;

	/// <summary>
	/// Raw horizontal axis of the last controlled frame, zeroed while control is lost; drift checks
	/// and the drift animation direction read it.
	/// </summary>
	private float m_lastPlayerInput;
	/// <summary>
	/// Unsmoothed lateral push the input would give this frame, compared against the curve push in
	/// HandleCurveForce.
	/// </summary>
	private float m_maxInputForce;

	private bool m_lastDriftState;
	private bool m_hasHighSpeed;
	private bool m_isOnDirt;
	private float m_lastCurveLateralForce;
	private CarFuelTank m_fuelTank;

	private List<AudioClip> m_motorSounds;
	private float m_minMotorPitch;
	private float m_maxMotorPitch;
	private RPMHelper m_rpmHelper;

	public GearBox GearBox;

	public Action OnCarCollision;
	public Action OnCoinCollect;
	public Action OnFuelCollect;
	public Action OnNitroCollect;

	public Action<float> onCollision;

	/// <summary>
	/// The RPM helper is built with this car so HUD updates can read its RPM.
	/// </summary>
	public PlayerCar(CurvePosition p_evaluator) : base(p_evaluator)
	{
		m_rpmHelper = new RPMHelper(this);
	}

	public float NormalizedRPM
	{
		get { return GearBox.NormalizedRPM; }
	}

	public List<AudioClip> MotorSounds
	{
		get { return m_motorSounds; }
	}

	public float MinMotorPitch
	{
		get { return m_minMotorPitch; }
	}

	public float MaxMotorPitch
	{
		get { return m_maxMotorPitch; }
	}

	public AudioMixerGroup EngineAudioMixerGroup { get; private set; }

	public float LastCurvature { get; set; }

    public PlayerCarTrackView PlayerView
    {
        get { return View as PlayerCarTrackView; }
    }
	public CarFuelTank FuelTank {
		get { return m_fuelTank; }
	}

	public override bool IsPlayer
	{
		get { return true; }
	}

	public override float DriftTimeTolerance
	{
		// LastCurvature is nonzero only while HandleCurveForce sees a curve above tolerance, so
		// the curve tolerance applies on real curves and the straight one otherwise.
		get { return LastCurvature != 0 ? DriftTimeCurveTolerance : DriftTimeStraightTolerance; }
	}

	public bool IsAboveDriftSpeedTolerance
	{
		get { return m_engine.IsAccelerating && m_engine.CurrentSpeedKPH > DriftSpeedTolerance; }
	}

    public override float CurrentTravelled
    {
        get { return m_curvePosition.TravelledPercentage + RRApplication.Instance.Track.TrackPlayerOffset; }
    }

    protected override void OnActivation()
    {
        base.OnActivation();

	    RRApplication.Instance.UI.HUD.SetNitroCount(PropertyManager.RemainingNitroUses);

	    SetSlopeData(PropertyManager.SlopeData);
	    m_engine.UpdateDriftingData(PropertyManager.DriftFrictionData);
	    
		m_engine.SetLesserBrakingValues(PropertyManager.GetBrakingSpeedThreshold(), PropertyManager.GetLesserBrakingForce());
		// Base curve strength for the race; GetCurrentCurveForce scales it by speed and weather
		// each frame.
		m_curveForce = RRApplication.Instance.RaceDataManager.Data.CurveForceFactor * RRApplication.Instance.Configuration.BaseCurveForce;
        
        // Seeds the slope history so the first HandleJumpForce call compares against the real
        // slope instead of zero.
        m_lastVerticalCurvature = m_curvePosition.GetCurrentSlope();

        // ApplyLateralImpact sets m_lostControl; RegainControl is tied to the end of the lateral
        // impulse.
        m_lateralController.OnImpulseFinish += RegainControl;
        
		m_engine.SteeringAccelFactor = PropertyManager.GetSteeringAccelFactor();
		m_engine.DriftingAccelFactor = PropertyManager.GetDriftingAccelFactor();

    }

    public override void SetBaseData(CarData p_data)
    {
        base.SetBaseData(p_data);

        m_propertyManager.SetUpgradeValues(RRApplication.Instance.Upgrades.GetUpgradeValues());
    }

    protected override void HandleLapChange(int p_newLap)
    {
        base.HandleLapChange(p_newLap);
    }

	protected override void OnTireChanged(bool p_insideCurb, bool p_insideDirt)
	{
		base.OnTireChanged(p_insideCurb, p_insideDirt);
        // Stored so CheckStrongShakeAnimation can restart the strong shake on dirt after a
        // slowdown stopped it.
        m_isOnDirt = p_insideDirt;
        if (p_insideDirt)
        {
            View.AnimController.Play(ECarAnimation.ShakeStrong);
        }
        else
        {
            View.AnimController.Stop(ECarAnimation.ShakeStrong);
        }
    }

    public void DisableColliders()
    {
        PlayerView.DisableColliders();
    }

    private void CheckStrongShakeAnimation()
    {
        // Below 25 km/h the strong shake stops even on dirt; it restarts only when speed is back
        // up, the car is still on dirt and the shake is not already playing.
        if (CurrentSpeedKPH < 25.0f)
        {
            View.AnimController.Stop(ECarAnimation.ShakeStrong);
        }
        else if (m_isOnDirt && !View.AnimController.IsPlaying(ECarAnimation.ShakeStrong))
        {
            View.AnimController.Play(ECarAnimation.ShakeStrong);
        }
    }
    public override void Update()
	{
		if(IsActive)
		{
			HandleInputs();
			HandleCurveForce();
			m_fuelTank.UpdateFuel();
        }
		else
		{
			// While inactive the car accelerates only once the game has finished, and the wheels
			// are straightened.
			m_engine.IsAccelerating = RRApplication.Instance.Game.HasGameFinished;
            PlayerView.SetTurningDirection(0.0f);
		}

		// Uses the raw tilt rather than the filtered one, so a single strong tilt above the drift
		// threshold starts the timer while accelerating above drift speed.
		m_driftTimerRunning = IsAboveDriftSpeedTolerance && Mathf.Abs(m_lastPlayerInput) >= RRApplication.Instance.Configuration.TiltDriftingThreshold;
		m_engine.IsDrifting = IsAboveDriftSpeedTolerance && IsDrifting;

		// Animations fire only when IsDrifting changes, not every frame; a drift start takes its
		// direction from the last tilt sign, negative meaning left.
		if ( m_lastDriftState != IsDrifting )
		{
			m_lastDriftState = IsDrifting;

			if ( m_lastDriftState )
			{
				ECarAnimation animToPlay = m_lastPlayerInput < 0 ? ECarAnimation.DriftStartLeft : ECarAnimation.DriftStartRight;

				View.AnimController.OverridePlay(animToPlay);

                View.AnimController.Play(ECarAnimation.ShakeMedium);
            }
			else
			{
                View.AnimController.Stop(ECarAnimation.ShakeMedium);
            }
		}

		GearBox.Update();

		// The 300 km/h checks and the flag make Play and Stop of the weak shake happen once per
		// crossing of that speed.
		if(!m_hasHighSpeed && m_engine.CurrentSpeedKPH >= 300.0f)
		{
			m_hasHighSpeed = true;
            View.AnimController.Play(ECarAnimation.ShakeWeak);
		}

		if(m_hasHighSpeed && m_engine.CurrentSpeedKPH < 300.0f)
		{
			m_hasHighSpeed = false;
            View.AnimController.Stop(ECarAnimation.ShakeWeak);
		}

        CheckStrongShakeAnimation();

        // Runs after this car's input, curve and drift updates so the base logic sees this frame's
        // values.
        base.Update();

	}

	public override void DoNitro()
	{
		// Nitro cannot stack or fire before the race starts; with no uses left the car shows smoke
		// and raises OnNitroFail instead.
		if (!IsNitroOn && RRApplication.Instance.Game.HasGameStarted)
		{
			if (m_propertyManager.RemainingNitroUses > 0)
			{
				IsNitroOn = true;
				m_propertyManager.RemainingNitroUses--;
				if ( OnNitro != null )
					OnNitro( m_propertyManager.RemainingNitroUses );

				// Both the countdown and the last duration start at the property manager's nitro
				// duration.
				m_nitroTimer = m_lastNitroDuration = m_propertyManager.GetNitroDuration();
			}
			else
			{
				View.PlayNitroSmoke();
				if (OnNitroFail != null)
					OnNitroFail();
			}
		}
	}

	public void GetFuelPickup()
	{
		m_fuelTank.RegainFuel();
		// Clears the flag HandleOutOfFuel set, so the engine runs again after refuelling.
		m_engine.OutOfFuel = false;
	}

	public void GetNitroPickup()
	{
		m_propertyManager.RemainingNitroUses++;
		RRApplication.Instance.UI.HUD.PickUpNitroAnimation();
		RRApplication.Instance.UI.HUD.SetNitroCount(m_propertyManager.RemainingNitroUses);
	}

	public void TutorialSetLowFuel(){
		m_fuelTank.TutorialLowFuel();
	}

	public void SetNitroData(NitroEngineData p_data)
	{
		// A null argument leaves the current nitro data in place.
		if ( p_data == null )
			return;
		
		m_propertyManager.NitroData = p_data;
	}

	public override void InitializeEngine()
	{
		base.InitializeEngine();
		m_engine.UpdateNitroData();
		// The fuel tank exists only after SetCarModel, so that call has to come first.
		m_fuelTank.SetEngine(m_engine);
	}

	public void SetSlopeData(SlopeEngineData p_data)
	{
        m_propertyManager.SlopeData = p_data;
		// The data is stored before the engine is told to re-read it.
		m_engine.UpdateSlopeData();
	}

	public override void SetCarModel(CarModel p_carModel)
	{
		base.SetCarModel(p_carModel);

		// Gear box and fuel tank are rebuilt from the car data each time a model is set; the
		// tank's out-of-fuel event stops the engine through HandleOutOfFuel.
		GearBox = new GearBox(m_propertyManager.BaseCarData.RPMCurve, this);
		m_fuelTank = new CarFuelTank(m_propertyManager.GetMaxFuel());
		m_fuelTank.OnOutOfFuel += HandleOutOfFuel;
		SetNitroData(p_carModel.NitroData);

	}

	private void HandleOutOfFuel()
	{
		m_engine.OutOfFuel = true;
		DoctorAudio.Play("sfx_ui_outoffuel", false);
	}

	public void UpdateHUDValues()
	{
		// HUD values freeze once the game has finished; the null checks cover calls made before
		// SetCarModel.
		if(RRApplication.Instance.Game.HasGameFinished)
		{
			return;
		}

        if (GearBox != null)
        {
            RRApplication.Instance.UI.HUD.SetRevCounter(m_rpmHelper.GetRPM());
        }

        if (m_fuelTank != null)
        {
            RRApplication.Instance.UI.HUD.SetFuelGauge(m_fuelTank.FuelLevelNormalized);
        }

	}

	protected void HandleInputs()
	{
		// While control is lost, zeros keep going into the input filter so the smoothed steering
		// fades out, and the car accelerates with no turn.
		if(m_lostControl)
		{
			ProcessAxisInput(0);
			m_engine.IsAccelerating = true;
			m_lastPlayerInput = 0;
			m_maxInputForce = 0;
            PlayerView.SetTurningDirection(0.0f);
		}
		else
		{
			InputHandler inputHandler = RRApplication.Instance.Input;

            float horAxis = inputHandler.GetHorizontalAxis();

            // Filtered axis times turning strength times frame time: a filtered value of 0.5,
            // strength 4 and 0.02 s give a lateral step of 0.04.
            float movementDeltaX = ProcessAxisInput(horAxis) * GetCurrentTurningStrength() * TimeManager.deltaTime;

            // On rails the car always accelerates; otherwise any positive vertical axis does.
            m_engine.IsAccelerating = RRApplication.Instance.Configuration.RunOnRails || inputHandler.GetVerticalAxis() > 0;
            m_engine.IsSteering = IsAboveDriftSpeedTolerance && Mathf.Abs(horAxis) > RRApplication.Instance.Configuration.TiltSteeringThreshold;

            m_lastPlayerInput = horAxis;
			m_maxInputForce = horAxis * GetCurrentTurningStrength() * TimeManager.deltaTime;

            // Without acceleration the step is 6% larger, so the 0.04 example becomes 0.0424.
            m_lateralController.IncrementOffset(m_engine.IsAccelerating? movementDeltaX : (movementDeltaX * 1.06f));

            float playerRotationDirection = horAxis;
            if (horAxis == 0)
            {
                // With no input the view leans against the curve: curvature 2 clamps to 1 and
                // gives -0.3.
                playerRotationDirection = Mathf.Clamp(LastCurvature, -1.0f, 1.0f) * -0.3f;
            }
            PlayerView.SetTurningDirection(playerRotationDirection);

        }

        // The Y key fires nitro through Unity's Input class directly, outside InputHandler.
        if (Input.GetKeyDown(KeyCode.Y))
        {
            DoNitro();
        }
	}

	/// <summary>
	/// Moving average over a time window. Each unpaused frame appends its input and frame time,
	/// then the oldest entries are dropped while the summed time exceeds the configured window plus
	/// the weather filter. With a 0.1 s window and 0.02 s frames about five samples are averaged.
	/// If one frame's time alone exceeds the window, every entry is dropped and the raw input is
	/// returned. While paused nothing is added and the existing average is returned.
	/// </summary>
	private float ProcessAxisInput(float p_frameInput)
	{
		if(!TimeManager.isPaused)
		{
			m_inputCache.Add(p_frameInput);
			m_deltaTimeCache.Add(TimeManager.deltaTime);

			float cachedDeltaSum = Sum(m_deltaTimeCache);

			while(cachedDeltaSum > RRApplication.Instance.Configuration.InputFilterWindowDuration + RRApplication.Instance.Environment.WeatherInputFilter)
			{
				m_inputCache.RemoveAt(0);
				m_deltaTimeCache.RemoveAt(0);
				cachedDeltaSum = Sum(m_deltaTimeCache);
			}
		}

		return m_inputCache.Count > 0 ? Sum(m_inputCache)/m_inputCache.Count : p_frameInput;
	}

	private float Sum(IList<float> p_list) {
		float sum = 0;
		for (var i = 0; i < p_list.Count; i++) sum += p_list[i];
		return sum;
	}

	public override void ApplyLateralImpact(float p_force, float p_forceSign = 0f)
	{
		base.ApplyLateralImpact(p_force, p_forceSign);
		// Set after the base impact so HandleInputs and HandleCurveForce stop player steering and
		// curve push from the next frame.
		m_lostControl = true;
	}

	public override void ForceLateralOffset(float p_offset)
	{
		base.ForceLateralOffset(p_offset);
	}

	protected void HandleCurveForce()
	{
		// No curve push on rails or while control is lost; LastCurvature and the hard-turn drift
		// flag then keep their previous values.
		if (RRApplication.Instance.Configuration.RunOnRails || m_lostControl )
			return;
		
		float curvature = m_curvePosition.GetCurrentCurvatureHorizontal();

		float lateralCurveAmount = 0;

		// Curvature within the tolerance counts as straight and leaves LastCurvature at 0.
		if ( Mathf.Abs(curvature) > m_curveTolerance )
		{
			// Curvature is in degrees: 30 gives a factor of 0.5, so the push is 0.5 times frame
			// time times the current curve force, with its sign flipped.
			float hFactor = Mathf.Sin(curvature * Mathf.Deg2Rad);

			lateralCurveAmount = hFactor * TimeManager.deltaTime * GetCurrentCurveForce() * -1;
            
			m_lateralController.IncrementOffset(lateralCurveAmount);
			
			// Stored negated, so it shares the sign of the lateral push.
			LastCurvature = -curvature;
            

        }
		else
		{
			LastCurvature = 0;
		}

		m_lastCurveLateralForce = lateralCurveAmount;

		float driftThreshold = RRApplication.Instance.Configuration.TiltDriftingThreshold;

		// Drift from a hard turn needs the option on, a tilt at or above the drift threshold and
		// drift speed. The curve push must also be larger than the input push and point the
		// opposite way.
		m_isDriftingFromHardTurn = RRApplication.Instance.Configuration.DriftOnHardTurn && Mathf.Abs(m_lastPlayerInput) >= driftThreshold && Mathf.Abs(lateralCurveAmount) > Mathf.Abs(m_maxInputForce) && ((lateralCurveAmount >= 0) == (m_maxInputForce < 0)) && IsAboveDriftSpeedTolerance;
	}

	protected float GetCurrentCurveForce()
	{
		// Speed scales the force per 100 km/h: at 150 km/h the factor is 1.5, at standstill 0.
		float hFactor = m_engine.CurrentSpeedKPH != 0 ? (m_engine.CurrentSpeedKPH / 100.0f) : 0;
		float weatherFactor = RRApplication.Instance.Environment.WeatherCurveFactor;
		
		return m_curveForce * hFactor * weatherFactor;
	}

	protected override float GetCurrentCurveLateralForce()
	{
		return m_lastCurveLateralForce;
	}

	protected override void TreatCollisionStay(Collidable p_collidable)
	{
		if(p_collidable is CarCollidable)
		{
			// During contact with another car, both cars are held at the lateral offsets recorded
			// for the collision and this car's nitro is broken.
			ForceLateralOffset(CollisionLastLateralOffset);
			((CarCollidable)p_collidable).View.Controller.ForceLateralOffset(((CarCollidable)p_collidable).View.Controller.CollisionLastLateralOffset);
			m_engine.BreakNitro();

			base.TreatCollisionStay(p_collidable);
		}
	}

	protected override void TreatCollision(Collidable p_collidable)
	{
		float speedDiff;

		if ( p_collidable is PropCollidable)
		{
			m_fuelTank.LosePropCollisionFuel();
			float lateralOffset = LateralOffset;

			// Prop hits report the car's own masked speed as the speed difference.
			speedDiff = CurrentSpeedKPHMasked;

			// Spin direction depends on the side of the track: an offset of zero or more spins
			// left.
			ECarAnimation animToPlay = lateralOffset >= 0 ? ECarAnimation.SpinLeft : ECarAnimation.SpinRight;

			View.AnimController.OverridePlay(animToPlay);

			if(p_collidable.OverrideSpeed)
			{
				// An override only lowers speed: at or above the prop's value the car is capped to
				// it, otherwise its speed is kept; without override the value is applied as a
				// boost.
				if(CurrentSpeedKPH >= p_collidable.SpeedBoost)
					m_engine.OverrideSpeedKPH(p_collidable.SpeedBoost);
			}
			else
			{
				m_engine.ApplySpeedBoostKPH(p_collidable.SpeedBoost);
			}

			if(p_collidable.LateralImpact)
			{
				ApplyLateralImpact(p_collidable.LateralForce);
			}
		}
		else if (p_collidable is CarCollidable)
		{
			m_fuelTank.LoseCarCollisionFuel();
			// Car hits report the absolute difference between the other car's speed scaled by the
			// masking factor and this car's masked speed.
			speedDiff = Mathf.Abs((p_collidable as CarCollidable).GetCurrentSpeedInKPH() * RRApplication.Instance.Configuration.SpeedMaskingFactor - CurrentSpeedKPHMasked);
			ForceLateralOffset(CollisionLastLateralOffset);
			
			base.TreatCollision(p_collidable);

			if (OnCarCollision != null)
				OnCarCollision();
		}
		else
		{
			// Any other collidable reports a speed difference of 0.
			speedDiff = 0;
		}

		if ( onCollision != null )
			onCollision(speedDiff);
	}

	protected override void TreatCollisionExit(Collidable p_collidable)
	{
		if(p_collidable is CarCollidable)
		{
			// Leaving a car that was hit from the side turns on the acceleration override; a front
			// collision turns it off again.
			if(m_collisionMap[p_collidable] == LATERAL_COLLISION)
			{
				m_accelOverride = true;
			}
		}

		base.TreatCollisionExit(p_collidable);
	}

	protected override void DoFrontCollision(CarCollidable p_otherCollidable, float p_speedDiff)
	{
		m_accelOverride = false;
		base.DoFrontCollision(p_otherCollidable, p_speedDiff);
	}

	public override void DoLateralCollision(CarCollidable p_otherCollidable, float p_forceSign)
	{
		// After the base handling, the other car, taken as an EnemyCar, is told it collided with
		// the player.
		base.DoLateralCollision(p_otherCollidable, p_forceSign);

		((EnemyCar)p_otherCollidable.View.Controller).CollidedWithPlayer();
	}

	public override float GetCarWidth()
	{
		return PlayerView.Width;
	}

	public override float GetTrackSlopeAngle()
	{
		return m_curvePosition.GetCurrentSlope();
	}
	
	
	public  float GetSlopeDifference()
	{
		// Central difference of the slope 0.00012 percent ahead and behind; positive when the
		// slope rises across the current position.
		float currentPercent = m_curvePosition.CurrentPercent;
		float diff = 0.00012f;
		float nextSlope = m_curvePosition.GetSlopeAt(currentPercent + diff);
		float prevSlope = m_curvePosition.GetSlopeAt(currentPercent - diff);
		return nextSlope - prevSlope;
	}

	public override void Collided(Collider p_other)
	{
		base.Collided(p_other);

		// Any collider carrying a RaceCollectible is collected on contact, after the base
		// collision handling.
		RaceCollectible collectible = p_other.gameObject.GetComponent<RaceCollectible>();
		if (collectible != null)
		{
			collectible.Collect();
		}
	}

	internal void SetMotorData(List<AudioClip> p_list, float p_minMotorPitch, float p_maxMotorPitch, AudioMixerGroup p_mixerGroup)
	{
		m_motorSounds = p_list;
		m_minMotorPitch = p_minMotorPitch;
		m_maxMotorPitch = p_maxMotorPitch;
		EngineAudioMixerGroup = p_mixerGroup;
	}

    /// <summary>
    /// Starts a jump at vertical speed 20 when the slope has fallen by more than 1.46 since the
    /// last call. Gravity then lowers the speed by 0.75 each call, and the car lands when the
    /// offset returns to 0. The slope is stored at the end for the next comparison.
    /// </summary>
    private void HandleJumpForce()
    {
        if (!m_isJumping)
        {

            float curslope = m_curvePosition.GetCurrentSlope();
            float difference = m_lastVerticalCurvature - curslope;
            Debug.Log(String.Format("Difference: {0} Jump threshold: {1}", difference, m_jumpThreshold));
            if (Mathf.Abs(difference) > 0 && difference < m_jumpThreshold)
            {
                m_verticalSpeed = 20;

                m_verticalOffset += m_verticalSpeed * TimeManager.deltaTime;

                PlayerView.SetVerticalOffset(m_verticalOffset);

                m_isJumping = true;
            }
        }
        else
        {
            m_verticalSpeed = m_verticalSpeed - m_gravity;
            m_verticalOffset += m_verticalSpeed * TimeManager.deltaTime;

            Debug.Log(String.Format("Jumping! Speed: {0} Offset: {1}", m_verticalSpeed, m_verticalOffset));

            if (m_verticalOffset <= 0)
            {
                m_verticalOffset = 0;
                m_verticalSpeed = 0;
                m_isJumping = false;
            }

            PlayerView.SetVerticalOffset(m_verticalOffset);
        }

        m_lastVerticalCurvature = m_curvePosition.GetCurrentSlope();
    }
}
