/*
 * Guides the tutorial race (a race whose id contains "tutorial"): when the race starts it points
 * out the nitro button, a few seconds later it drains the tank low so that the player has to pick
 * up fuel, and at the finish it marks the tutorial as played (the race end then commits the
 * profile). In any other race it does nothing.
 */
using System.Collections;
using UnityEngine;

public class TutorialController : MonoBehaviour
{
	[SerializeField]
	private HudView m_hud;
	[SerializeField]
	private float m_lowFuelDelay = 8f;

	private void Start()
	{
		if (StaticData.Race == null || !StaticData.Race.ItemId.Contains("tutorial"))
		{
			return;
		}
		RRApplication.Instance.Game.onGameStart += HandleGameStart;
		RRApplication.Instance.Game.onGameEnd += HandleGameEnd;
	}

	private void HandleGameStart()
	{
		m_hud.TutorialPlayNitroHighlight();
		StartCoroutine(LowFuelCR());
	}

	private IEnumerator LowFuelCR()
	{
		float start = TimeManager.time;
		while (TimeManager.time - start < m_lowFuelDelay)
		{
			yield return null;
		}
		if (!RRApplication.Instance.Game.HasGameFinished)
		{
			RRApplication.Instance.Game.PlayerCar.TutorialSetLowFuel();
		}
	}

	private void HandleGameEnd()
	{
		UserProfilePersistence.Instance.SetHasPlayedTutorial(true);
	}
}
