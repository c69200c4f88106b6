/*
 * Stand-in for the Google Play Games plug-in's platform (GooglePlayGames, GooglePlayGames.BasicApi):
 * a Google Play Games account of this machine, signed in without any network. It is a social
 * platform of its own (Activate makes UnityEngine.Social use it); scores and achievements are kept
 * and logged by the engine's local platform under the service's name, in the player's folder of
 * saved games, which are files in a local folder (see LocalSavedGameClient).
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		private static PlayGamesPlatform m_instance;

		private readonly PlayGamesClientConfiguration m_configuration;
		private readonly Local m_local;
		private ISavedGameClient m_savedGame;

		private PlayGamesPlatform(PlayGamesClientConfiguration p_configuration)
		{
			m_configuration = p_configuration;
			m_local = new Local("Google Play Games", () => ((LocalSavedGameClient)SavedGame).PlayerFolder);
		}

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (m_instance == null)
				{
					InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
				}
				return m_instance;
			}
		}

		public static void InitializeInstance(PlayGamesClientConfiguration p_configuration)
		{
			if (m_instance != null)
			{
				Debug.Log("[Google Play Games] Platform already initialized; ignoring the new configuration");
				return;
			}
			m_instance = new PlayGamesPlatform(p_configuration);
			Debug.Log("[Google Play Games] Platform initialized with " + p_configuration);
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			Debug.Log("[Google Play Games] Activated as the social platform");
			return Instance;
		}

		public ILocalUser localUser
		{
			get { return m_local.localUser; }
		}

		public ISavedGameClient SavedGame
		{
			get
			{
				if (m_savedGame == null)
				{
					m_savedGame = new LocalSavedGameClient(m_local.localUser);
				}
				return m_savedGame;
			}
		}

		public void ReportScore(long p_score, string p_board, Action<bool> p_callback)
		{
			m_local.ReportScore(p_score, p_board, p_callback);
		}

		public void ReportProgress(string p_achievementId, double p_progress, Action<bool> p_callback)
		{
			m_local.ReportProgress(p_achievementId, p_progress, p_callback);
		}

		public void ShowLeaderboardUI()
		{
			m_local.ShowLeaderboardUI();
		}

		public void ShowAchievementsUI()
		{
			m_local.ShowAchievementsUI();
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum DataSource
	{
		ReadCacheOrNetwork
	}

	/// <summary>The client's configuration; the game builds the default one.</summary>
	public class PlayGamesClientConfiguration
	{
		private PlayGamesClientConfiguration()
		{
		}

		public override string ToString()
		{
			return "the default configuration";
		}

		public class Builder
		{
			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration();
			}
		}
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	/// <summary>The game imports this namespace and uses nothing from it.</summary>
	internal static class MultiplayerNamespace
	{
	}
}
