/*
 * Android implementation of SocialManager's hooks: it activates Google Play Games with a default
 * configuration before sign-in and forwards scores to the leaderboard.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using UnityEngine;

public class AndroidSocialManager : SocialManager
{
	protected override string LeaderboardID
	{
		get
		{
			return "YOUR_LEADERBOARD_ID";
		}
	}

	protected override void PreAuthInit()
	{
		base.PreAuthInit();
		// The flag is per instance, so repeated calls skip re-initializing the platform.
		if (!m_activated)
		{
			Debug.Log("[SocialManager] Activating PlayGamesPlatform.");
			var config = new PlayGamesClientConfiguration.Builder().Build();
			PlayGamesPlatform.InitializeInstance(config);
			PlayGamesPlatform.Activate();
			m_activated = true;
		}
	}

	protected override void DoReportScore(int p_score)
	{
		// The score is widened to long, and the callback only logs the outcome.
		PlayGamesPlatform.Instance.ReportScore(
			(long)p_score,
			LeaderboardID,
			(bool sucess) =>
			{
				Debug.Log("[SocialManager] Posting score to leaderboard (PlayGamesPlatform): " + (sucess ? "SUCCESS" : "FAILURE"));
			});
	}

	private bool m_activated = false;
}
