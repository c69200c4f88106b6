using UnityEngine;

/// <summary>
/// Always returns a new Android social manager, whatever the platform.
/// </summary>
public static class SocialManagerFactory
{
	public static SocialManager GetSocialManager()
	{
            return new AndroidSocialManager();
	}
}
