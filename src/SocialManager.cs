/*
 * Wraps Unity's Social API as a lazily created singleton; the concrete subclass comes from
 * SocialManagerFactory and supplies the leaderboard id. Score reports, achievement reports and UI
 * requests made before the local user is authenticated are queued as messages, and most of them
 * also start authentication. On success, ProcessAuthentication reports the profile's token count,
 * replays the queue and clears it. Authentication callbacks accumulate in one event that is
 * invoked with the result and then reset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class SocialManager
{
	/// <summary>
	/// Queued request; Score matters only for ReportScore and AchievementId only for
	/// ReportAchievement.
	/// </summary>
	private class Message
	{
		public enum EType
		{
			ReportScore,
			ShowLeaderboard,
			ReportAchievement,
			ShowAchievements
		};
		
		public EType Type;
		public int Score;
		public string AchievementId;
		
		public Message (EType p_type)
		{
			Type = p_type;
			AchievementId = string.Empty;
		}
		
		public Message (EType p_type, int p_score)
		{
			Type = p_type;
			Score = p_score;
			AchievementId = string.Empty;
		}
		
		public Message (EType p_type, string p_achievementId)
		{
			Type = p_type;
			AchievementId = p_achievementId;
		}
	}

	/// <summary>
	/// Collects every callback passed to Authenticate until the next result, then is nulled so each
	/// registered callback fires once.
	/// </summary>
	private event Action<bool> m_onAuthentication;

    protected abstract string LeaderboardID { get; }

	private List<Message> m_messages;

	private static SocialManager m_instance;

	//----------------------------------------------------------------------------------------------
	protected SocialManager ()
	{
		m_messages = new List<Message> ();
	}

	//----------------------------------------------------------------------------------------------
	public bool IsAuthenticated
	{
		get
		{ 
			return Social.localUser.authenticated; 
		}
	}
	
	//----------------------------------------------------------------------------------------------
	public virtual void Authenticate (Action<bool> p_onAuthenticationCallback = null)
	{
		// When already authenticated, the new callback is added and the event fired with true,
		// which also runs any callbacks still pending from an earlier attempt.
		if (IsAuthenticated)
		{
			m_onAuthentication += p_onAuthenticationCallback;
			m_onAuthentication.SafeCall (true);
			m_onAuthentication = null;
		}
		else
		{
			// Each call while unauthenticated starts another Social authentication, and callbacks
			// registered meanwhile fire together in ProcessAuthentication.
			m_onAuthentication += p_onAuthenticationCallback; 
			PreAuthInit ();
			Debug.Log ("[SocialManager] Authenticating user...");
		    Social.localUser.Authenticate (ProcessAuthentication);
		}
	}

	/// <summary>
	/// Subclass hook that runs just before authentication starts; empty here.
	/// </summary>
	protected virtual void PreAuthInit ()
	{

	}

	public void ReportScore(int p_score)
	{
		if (IsAuthenticated == false)
		{
			// Queued even when no login is attempted, so it waits for a later successful
			// authentication started from anywhere.
			m_messages.Add (new Message (Message.EType.ReportScore, p_score));

			if (UserProfilePersistence.Instance.UserProfile.ShouldDoSocialLogin)
			{
				Authenticate(null);
			}
		}
		else
		{
			Debug.Log ("[SocialManager] Reporting a score of " + p_score);
            DoReportScore(p_score);
		}
	}

    protected virtual void DoReportScore(int p_score)
    {
        Social.ReportScore(p_score, LeaderboardID, (sucess) => {
            Debug.Log("[SocialManager] Posting score to leaderboard: " + (sucess ? "SUCCESS" : "FAILURE"));
        });
    }

	public void ReportAchievement(string p_achievementId)
	{
		if (IsAuthenticated == false)
		{
			m_messages.Add (new Message (Message.EType.ReportAchievement, p_achievementId));

			if (UserProfilePersistence.Instance.UserProfile.ShouldDoSocialLogin)
			{
				Authenticate(null);
			}
		}
		else
		{
            Debug.Log("[SocialManager] Reporting achievement " + p_achievementId);
			// A progress of 100.0 marks the achievement as fully completed.
			Social.ReportProgress (p_achievementId, 100.0, (bool result) => {
                Debug.LogFormat("[SocialManager] Posting achievement ({0}) progress: {1}", p_achievementId, result ? "SUCCESS" : "FAILURE");
            });
		}
	}

	public void ReportCupCompletedAchievement (string p_cupId)
	{
		AchievementDataHolder.AchievementType _achievementType = AchievementDataHolder.GetCupCompletedAchievement (p_cupId);

		// Cups without a matching achievement are logged and not reported.
		if (_achievementType == AchievementDataHolder.AchievementType.None)
		{
			Debug.Log ("[SocialManager] Error: cannot find cup completed achievement for " + p_cupId);
			return;
		}

		ReportAchievement (AchievementDataHolder.GetAchievementId (_achievementType));
	}

	public void ReportCup100Achievement (string p_cupId)
	{
		AchievementDataHolder.AchievementType _achievementType = AchievementDataHolder.GetCup100Achievement (p_cupId);
		
		if (_achievementType == AchievementDataHolder.AchievementType.None)
		{
			Debug.Log ("[SocialManager] Error: cannot find cup 100% achievement for " + p_cupId);
			return;
		}
		
		ReportAchievement (AchievementDataHolder.GetAchievementId (_achievementType));
	}

	public void ReportOstUnlockedAchievement ()
	{
		ReportAchievement (AchievementDataHolder.GetAchievementId(AchievementDataHolder.AchievementType.OSTUnlocked));
	}

	public void ReportExplorerUnlockedAchievement ()
	{
		ReportAchievement (AchievementDataHolder.GetAchievementId(AchievementDataHolder.AchievementType.ExplorerUnlocked));
	}

	public void ReportRetroUnlockedAchievement ()
	{
		ReportAchievement (AchievementDataHolder.GetAchievementId(AchievementDataHolder.AchievementType.RetroUnlocked));
	}
	
	public void ShowLeaderboardUI()
	{
		if (IsAuthenticated == false)
		{
			// UI requests always start authentication, unlike score and achievement reports, which
			// respect the profile's login preference.
			m_messages.Add (new Message (Message.EType.ShowLeaderboard));
			Authenticate(null);
		}
		else
		{
			Social.ShowLeaderboardUI();
		}
	}
	
	public void ShowAchievementsUI()
	{
		if (IsAuthenticated == false)
		{
			m_messages.Add (new Message (Message.EType.ShowAchievements));
			Authenticate(null);
		}
		else
		{
			Social.ShowAchievementsUI();
		}
	}

	//----------------------------------------------------------------------------------------------
	private void ProcessAuthentication (bool p_success)
	{
		if (p_success)
		{
			Debug.Log ("[SocialManager] User successfully authenticated.");
			// Success turns the login preference on and failure turns it off, which decides
			// whether later reports and map startup try to authenticate.
			UserProfilePersistence.Instance.SetShouldDoSocialLogin(true);
			if (UserProfilePersistence.Instance.UserProfile != null)
            {
                // The current token count is reported as the leaderboard score on every successful
                // login, before queued messages.
                ReportScore(UserProfilePersistence.Instance.UserProfile.NumberOfTokens);
            }

			HandleMessages();
		}
		else
		{
			Debug.Log ("[SocialManager] Failed to authenticate user.");
			// Failure leaves the queue intact for a later successful attempt.
			UserProfilePersistence.Instance.SetShouldDoSocialLogin(false);
		}

		m_onAuthentication.SafeCall (p_success);
		m_onAuthentication = null;
	}
	
	private void HandleMessages ()
	{
		bool _showedLeaderboard = false;
	  
		// Messages are replayed through the public methods, which queue again only if the user
		// reads as unauthenticated at that point.
		for (int _i = 0; _i < m_messages.Count; _i++)
		{
			Message _message  = m_messages[_i];       
           
            switch (_message.Type)
			{
              case Message.EType.ReportScore:
                  {
                      ReportScore (_message.Score);
                  }
                  break;
              case Message.EType.ShowLeaderboard:
                  {
					// Several queued leaderboard requests open the UI only once; achievements UI
					// requests are not collapsed this way.
					if (_showedLeaderboard == false)
					{
						_showedLeaderboard = true;
						ShowLeaderboardUI();
					}
                  }
                  break;
              case Message.EType.ReportAchievement:
                  {
                      ReportAchievement (_message.AchievementId);
                  }
                  break;
              case Message.EType.ShowAchievements:
                  {
                      ShowAchievementsUI ();
                  }
                  break;
            }
          }
          
          // The whole queue is discarded after replay.
          m_messages.Clear ();
     }

	//----------------------------------------------------------------------------------------------
	public static SocialManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				// Built on first access by the factory; Cleanup drops it so the next access builds
				// a new one.
				m_instance = SocialManagerFactory.GetSocialManager();
			}
			return m_instance;
		}
	}

	//----------------------------------------------------------------------------------------------
	public static void Cleanup ()
	{
		m_instance = null;
	}
 }
