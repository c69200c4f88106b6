/*
 * Social manager variant that overrides LeaderboardID with a fixed id.
 */
using UnityEngine;

public class IOSSocialManager : SocialManager 
{
	protected override string LeaderboardID 
	{
		get
		{
			return "top_scores";
		}
	}
}
