/*
 * Opens the social service's leaderboard and achievement screens from map HUD buttons.
 */
using UnityEngine;

public class MapHudView : MonoBehaviour
{
	public void ShowLeaderboards()
	{
		SocialManager.Instance.ShowLeaderboardUI();
	}

	public void ShowAchievements()
	{
		SocialManager.Instance.ShowAchievementsUI();
	}
}
