/*
 * Plays the game-over sequence: a completion percentage count-up, then reveals for up to three
 * rewards, each waiting for the player to press OK. Start reads completion and unlock flags from
 * the profile, or from inspector values when simulating in the editor, builds a list of coroutines
 * and runs them one after another. The nested view classes are plain serializable objects, so they
 * start their animation coroutines on the static m_crSurrogate that Awake sets to this instance.
 * Profile flags are written and saved before the list starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Branevia.DoctorAudio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameOverView : MonoBehaviour
{
	private const string c_glassAnimationName = "glass_box_opening";
	private const string c_itemInAnimationName = "new_item_in";
	private const string c_itemOutAnimationName = "new_item_out";
	private const string c_goalInAnimationName = "new_goal_in";
	private const string c_goalOutAnimationName = "new_goal_out";
	private const string c_percentageGlowAnimationName = "percentage_glow";
	private const string c_showNextButtonAnimationName = "next_button";

	[SerializeField]
	private GlobalConfiguration m_globalConfiguration = null;
	[SerializeField]
	[Header("View")]
	private GameOverView.GameOverScene m_scene = null;
	[SerializeField]
	[Header("Simulation")]
	private bool				m_simulate = false;
	[SerializeField] private SimulateUnlock	m_simulatedInfo = null;

	/// <summary>
	/// Static so nested classes can start coroutines without a reference; cleared on destroy.
	/// </summary>
	private static MonoBehaviour m_crSurrogate
	{
		get;
		set;
	}
	private void Awake()
	{
		m_crSurrogate = this;
	}
	private void OnDestroy()
	{
		m_crSurrogate = null;
	}

	private IEnumerator Start()
	{
		UserProfile userProfile = UserProfilePersistence.Instance.UserProfile;
		// Only editor simulation lets a missing profile through; otherwise it returns to the map.
		// Simulating in a build counts as not simulating.
		if (userProfile == null && (!m_simulate || (m_simulate && !Application.isEditor)))
		{
			Debug.LogWarning("[GameOverView::Start] User somehow got into the game over scene without having a profile.");
			LoadingManager.LoadScene(EProjectScene.Map, 0f, false);
			yield break;
		}
		float percentageCompleted;
		ProfileUnlockable classicTuneUnlockable;
		ProfileUnlockable finalCarUnlockable;
		ProfileUnlockable pixelCameraUnlockable;
		if (m_simulate && Application.isEditor)
		{
			percentageCompleted = this.m_simulatedInfo.Percent;
			classicTuneUnlockable = this.m_simulatedInfo.Soundtrack;
			finalCarUnlockable = this.m_simulatedInfo.Car;
			pixelCameraUnlockable = this.m_simulatedInfo.RetroMode;
		}
		else
		{
			// Scaled by 100 before counting, e.g. 0.42 becomes 42 and shows as 42%.
			percentageCompleted = PlayerItemUtils.GetPlayerTotalCompletionPercentage(this.m_globalConfiguration) * 100f;
			classicTuneUnlockable = userProfile.ClassicTuneUnlockable;
			finalCarUnlockable = userProfile.FinalCarUnlockable;
			pixelCameraUnlockable = userProfile.PixelCameraUnlockable;
		}
		// Calling an iterator method runs none of its body, so nothing here animates until the
		// loop at the end starts it.
		List<IEnumerator> crList = new List<IEnumerator>();
		crList.Add(this.m_scene.PercentageCount.ResetCountCR(0f));
		// Rewards unlocked on an earlier visit lose their glass box at once, before the count;
		// only new unlocks play the opening.
		if (classicTuneUnlockable.Unlocked && classicTuneUnlockable.SeenUnlock)
		{
			crList.Add(this.m_scene.SoundtrackGlassBox.HideGlassBoxCR());
		}
		if (finalCarUnlockable.Unlocked && finalCarUnlockable.SeenUnlock)
		{
			crList.Add(this.m_scene.CarGlassBox.HideGlassBoxCR());
		}
		if (pixelCameraUnlockable.Unlocked && pixelCameraUnlockable.SeenUnlock)
		{
			crList.Add(this.m_scene.RetroModeGlassBox.HideGlassBoxCR());
		}
		crList.Add(this.DelayInSecondsCR(0.65f));
		crList.Add(this.m_scene.PercentageCount.CountFromToCR(0f, percentageCompleted));
		// A new unlock is marked seen and switched on before its animation, so SaveCurrent below
		// persists it even if the sequence is cut short. A goal popup for the next target follows
		// only while the next reward is locked.
		if (classicTuneUnlockable.Unlocked && !classicTuneUnlockable.SeenUnlock)
		{
			if (!m_simulate || !Application.isEditor)
			{
				UserProfilePersistence.Instance.SetSeenClassicTuneUnlockAnimation(true);
				UserProfilePersistence.Instance.SetClassicTuneOn(true);
			}
			crList.Add(this.m_scene.SoundtrackGlassBox.UnlockGlassBoxCR());
			crList.Add(this.m_scene.AllRewardsPopup.UnlockRewardCR(RewardPopup.RewardType.Soundtrack));
			if (!finalCarUnlockable.Unlocked)
			{
				crList.Add(this.m_scene.AllGoalsPopup.ShowGoalCR(GoalPopup.GoalType.GoldenTrophies));
				crList.Add(this.m_scene.AllGoalsPopup.CloseGoalCR());
			}
		}
		if (finalCarUnlockable.Unlocked && !finalCarUnlockable.SeenUnlock)
		{
			if (!m_simulate || !Application.isEditor)
			{
				UserProfilePersistence.Instance.SetSeenFinalCarUnlockAnimation(true);
			}
			// UnlockRewardCR does nothing while the popup is marked open, so the previous reward,
			// left visible behind its goal popup, is closed first; with none open this is a no-op.
			crList.Add(this.m_scene.AllRewardsPopup.CloseRewardCR());
			crList.Add(this.m_scene.CarGlassBox.UnlockGlassBoxCR());
			crList.Add(this.m_scene.AllRewardsPopup.UnlockRewardCR(RewardPopup.RewardType.Car));
			if (!pixelCameraUnlockable.Unlocked)
			{
				crList.Add(this.m_scene.AllGoalsPopup.ShowGoalCR(GoalPopup.GoalType.ProScores));
				crList.Add(this.m_scene.AllGoalsPopup.CloseGoalCR());
			}
		}
		if (pixelCameraUnlockable.Unlocked && !pixelCameraUnlockable.SeenUnlock)
		{
			if (!m_simulate || !Application.isEditor)
			{
				UserProfilePersistence.Instance.SetSeenPixelCameraUnlockAnimation(true);
				UserProfilePersistence.Instance.SetPixelCameraEnabled(true);
			}
			crList.Add(this.m_scene.AllRewardsPopup.CloseRewardCR());
			crList.Add(this.m_scene.RetroModeGlassBox.UnlockGlassBoxCR());
			crList.Add(this.m_scene.AllRewardsPopup.UnlockRewardCR(RewardPopup.RewardType.RetroMode));
			// The last reward always ends with the Done goal popup.
			crList.Add(this.m_scene.AllGoalsPopup.ShowGoalCR(GoalPopup.GoalType.Done));
			crList.Add(this.m_scene.AllGoalsPopup.CloseGoalCR());
		}
		// Both closes are no-ops on a closed popup; they close whatever the branches left open,
		// e.g. the car reward when retro mode is still locked.
		crList.Add(this.m_scene.AllRewardsPopup.CloseRewardCR());
		crList.Add(this.m_scene.AllGoalsPopup.CloseGoalCR());
		crList.Add(this.m_scene.NextButton.ShowButtonCR());
		UserProfilePersistence.Instance.SaveCurrent();
		// Each yield waits for the started coroutine to end, so steps run in list order and every
		// wait for OK holds back the rest.
		for (int i = 0; i < crList.Count; i++)
		{
			yield return StartCoroutine(crList[i]);
		}
		yield break;
	}

	private IEnumerator DelayInSecondsCR(float p_duration)
	{
		yield return new WaitForSeconds(p_duration);
		yield break;
	}

	private IEnumerator DelayInFramesCR(int p_frames)
	{
		for (int i = 0; i < p_frames; i++)
		{
			yield return null;
		}
		yield break;
	}

	[Serializable]
	private class PercentageCounter
	{
		[SerializeField] private Text m_text = null;
		[SerializeField] private Animation m_glowAnimation = null;
		[SerializeField] private float m_percentagePerSecond = 50f;
		[SerializeField] private float m_soundsPerSecond = 50f;

		/// <summary>
		/// Only the first text uses p_from; the count itself climbs from 0 at
		/// m_percentagePerSecond. At the default 50 per second, a target of 84 takes about 1.7
		/// seconds, then the text snaps to the target, the shine sound plays and the glow runs once
		/// before being hidden.
		/// </summary>
		public IEnumerator CountFromToCR(float p_from, float p_to)
		{
			this.m_text.text = AsPercentText(p_from);
			float currentPercent = 0f;
			float soundTimer = 0f;
			// A target of 0 or below skips the loop.
			while (currentPercent < p_to)
			{
				yield return null;
				currentPercent += Time.deltaTime * this.m_percentagePerSecond;
				this.m_text.text = this.AsPercentText(currentPercent);
				// At 50 sounds per second and 60 frames per second the timer gains about 0.83 a
				// frame, so a tick plays roughly every other frame; resetting to 0 drops the
				// overshoot.
				soundTimer += Time.deltaTime * this.m_soundsPerSecond;
				if (soundTimer >= 1f)
				{
					soundTimer = 0f;
					DoctorAudio.Play("sfx_ui_positionpoints", false);
				}
			}
			// The last step can pass the target, e.g. 85.1 for 84, so the text is set back to it.
			this.m_text.text = this.AsPercentText(p_to);
			DoctorAudio.Play("sfx_ui_positionpoints_shine", false);
			this.m_glowAnimation.gameObject.SetActive(true);
			yield return GameOverView.m_crSurrogate.StartCoroutine(this.m_glowAnimation.RewindAndWaitPlayCR(GameOverView.c_percentageGlowAnimationName, AnimationExtensionMethods.PlayDirection.Forward, 1f));
			this.m_glowAnimation.gameObject.SetActive(false);
			yield break;
		}

		public IEnumerator ResetCountCR(float p_number)
		{
			this.m_text.text = this.AsPercentText(p_number);
			yield break;
		}

		private string AsPercentText(float p_value)
		{
			// Truncates toward zero: 99.9 shows as 99%.
			return ((int)p_value).ToString() + "%";
		}
	}

	[Serializable]
	private class RewardGlassBox
	{
		[SerializeField] private Animation m_glassAnimation = null;

		public IEnumerator UnlockGlassBoxCR()
		{
			yield return GameOverView.m_crSurrogate.StartCoroutine(this.m_glassAnimation.RewindAndWaitPlayCR(GameOverView.c_glassAnimationName, AnimationExtensionMethods.PlayDirection.Forward, 1f));
			yield break;
		}

		public IEnumerator HideGlassBoxCR()
		{
			this.m_glassAnimation.gameObject.SetActive(false);
			yield break;
		}
	}
	[Serializable]
	private class RewardPopup
	{
		public enum RewardType
		{
			Soundtrack,
			Car,
			RetroMode
		}
		[SerializeField] private Animation m_popupAnimation = null;
		[SerializeField] private EventTrigger m_okTrigger = null;
		[SerializeField] private GameObject m_soundtrackDescription = null;
		[SerializeField] private GameObject m_carDescription = null;
		[SerializeField] private GameObject m_retroModeDescription = null;

		private bool m_done;
		private bool m_open;

		/// <summary>
		/// Ignored while already open, so callers close it first. Otherwise shows only the
		/// description for p_type, plays the in animation, then listens for OK and waits each frame
		/// until OnOkClick sets m_done.
		/// </summary>
		public IEnumerator UnlockRewardCR(RewardType p_type)
		{
			if (!this.m_open)
			{
				this.m_open = true;
				this.m_soundtrackDescription.SetActive(p_type == RewardType.Soundtrack);
				this.m_carDescription.SetActive(p_type == RewardType.Car);
				this.m_retroModeDescription.SetActive(p_type == RewardType.RetroMode);
				if (!this.m_popupAnimation.gameObject.activeSelf)
				{
					this.m_popupAnimation.gameObject.SetActive(true);
				}
				yield return GameOverView.m_crSurrogate.StartCoroutine(this.m_popupAnimation.RewindAndWaitPlayCR(GameOverView.c_itemInAnimationName, AnimationExtensionMethods.PlayDirection.Forward, 1f));
				this.m_okTrigger.AddTrigger(EventTriggerType.PointerClick, OnOkClick);
				while (!this.m_done)
				{
					yield return null;
				}
				// Reset so the next call waits for a new click.
				this.m_done = false;
			}
			yield break;
		}

		/// <summary>
		/// Detaches itself so one press completes one wait.
		/// </summary>
		private void OnOkClick()
		{
			this.m_done = true;
			this.m_okTrigger.RemoveTrigger(EventTriggerType.PointerClick, OnOkClick);
		}

		/// <summary>
		/// Plays the out clip backward, hides the popup and clears m_open; a no-op when not open.
		/// </summary>
		public IEnumerator CloseRewardCR()
		{
			if (this.m_open)
			{
				yield return GameOverView.m_crSurrogate.StartCoroutine(this.m_popupAnimation.RewindAndWaitPlayCR(GameOverView.c_itemOutAnimationName, AnimationExtensionMethods.PlayDirection.Backward, 1f));
				this.m_popupAnimation.gameObject.SetActive(false);
				this.m_open = false;
			}
			yield break;
		}
	}
	[Serializable]
	private class GoalPopup
	{
		public enum GoalType
		{
			GoldenTrophies = 0,
			ProScores = 1,
			Done = 2
		}
		[SerializeField] private Animation m_popupAnimation = null;
		[SerializeField] private EventTrigger m_okTrigger = null;
		[SerializeField] private GameObject m_goldenTrophiesDescription = null;
		[SerializeField] private GameObject m_proScoresDescription = null;
		[SerializeField] private GameObject m_doneDescription = null;

		private bool m_done;
		private bool m_open;

		/// <summary>
		/// Same open, wait-for-OK and reset cycle as RewardPopup, with goal descriptions and clips.
		/// </summary>
		public IEnumerator ShowGoalCR(GoalType p_type)
		{
			if (!this.m_open)
			{
				this.m_open = true;
				this.m_goldenTrophiesDescription.SetActive(p_type == GoalType.GoldenTrophies);
				this.m_proScoresDescription.SetActive(p_type == GoalType.ProScores);
				this.m_doneDescription.SetActive(p_type == GoalType.Done);
				if (!this.m_popupAnimation.gameObject.activeSelf)
				{
					this.m_popupAnimation.gameObject.SetActive(true);
				}
				yield return GameOverView.m_crSurrogate.StartCoroutine(this.m_popupAnimation.RewindAndWaitPlayCR(GameOverView.c_goalInAnimationName, AnimationExtensionMethods.PlayDirection.Forward, 1f));
				this.m_okTrigger.AddTrigger(EventTriggerType.PointerClick, OnOkClick);
				while (!this.m_done)
				{
					yield return null;
				}
				this.m_done = false;
			}
			yield break;
		}

		private void OnOkClick()
		{
			this.m_done = true;
			this.m_okTrigger.RemoveTrigger(EventTriggerType.PointerClick, OnOkClick);
		}

		public IEnumerator CloseGoalCR()
		{
			if (this.m_open)
			{
				yield return GameOverView.m_crSurrogate.StartCoroutine(this.m_popupAnimation.RewindAndWaitPlayCR(GameOverView.c_goalOutAnimationName, AnimationExtensionMethods.PlayDirection.Backward, 1f));
				this.m_popupAnimation.gameObject.SetActive(false);
				this.m_open = false;
			}
			yield break;
		}
	}

	[Serializable]
	private class NextButton 
	{
		[SerializeField] private Animation m_nextButtonAnimation = null;

		/// <summary>
		/// Once the button's animation ends, hands UI navigation to the ConfirmationModal context.
		/// </summary>
		public IEnumerator ShowButtonCR()
		{
			yield return GameOverView.m_crSurrogate.StartCoroutine(this.m_nextButtonAnimation.RewindAndWaitPlayCR(GameOverView.c_showNextButtonAnimationName, AnimationExtensionMethods.PlayDirection.Forward, 1f));

			RRScene.Instance.UIContextManager.ChangeContext(Branevia.HorizonChase.UINavigation.Context.UINavContextId.ConfirmationModal, -1f);
		}
	}

	[Serializable]
	private class GameOverScene
	{
		public PercentageCounter PercentageCount;
		public RewardGlassBox SoundtrackGlassBox;
		public RewardGlassBox CarGlassBox;
		public RewardGlassBox RetroModeGlassBox;
		public RewardPopup AllRewardsPopup;
		public GoalPopup AllGoalsPopup;
		public NextButton NextButton;
	}
	/// <summary>
	/// Read instead of the profile when m_simulate is on in the editor; Percent is counted as
	/// given, without the scaling by 100.
	/// </summary>
	[Serializable]
	private class SimulateUnlock
	{
		public ProfileUnlockable Soundtrack;
		public ProfileUnlockable Car;
		public ProfileUnlockable RetroMode;
		public float Percent = 120f;
	}
}
