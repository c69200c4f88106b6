/*
 * Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms). Social forwards
 * to the active ISocialPlatform, which a service plug-in may replace (PlayGamesPlatform.Activate);
 * until then it is Local: a player of this machine, signed in without any network. A platform
 * keeps the scores and achievement progress it is sent (in memory, or in the folder a service
 * stand-in names, read again at each use), writes them to the log, and answers its callbacks on
 * the next frame, as the real services answer asynchronously.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		private static ISocialPlatform m_active;

		public static ISocialPlatform Active
		{
			get
			{
				if (m_active == null)
				{
					m_active = new Local();
				}
				return m_active;
			}
			set
			{
				m_active = value;
			}
		}

		public static ILocalUser localUser
		{
			get { return Active.localUser; }
		}

		public static void ReportScore(long p_score, string p_board, Action<bool> p_callback)
		{
			Active.ReportScore(p_score, p_board, p_callback);
		}

		public static void ReportProgress(string p_achievementId, double p_progress, Action<bool> p_callback)
		{
			Active.ReportProgress(p_achievementId, p_progress, p_callback);
		}

		public static void ShowLeaderboardUI()
		{
			Active.ShowLeaderboardUI();
		}

		public static void ShowAchievementsUI()
		{
			Active.ShowAchievementsUI();
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		string id { get; }
		string userName { get; }
		bool authenticated { get; }
		void Authenticate(Action<bool> p_callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long p_score, string p_board, Action<bool> p_callback);
		void ReportProgress(string p_achievementId, double p_progress, Action<bool> p_callback);
		void ShowLeaderboardUI();
		void ShowAchievementsUI();
	}

	/// <summary>
	/// A social platform on this machine: the local player is the account running the program.
	/// Service stand-ins reuse it under their own service name.
	/// </summary>
	public class Local : ISocialPlatform
	{
		private readonly string m_service;
		private readonly LocalUser m_localUser;
		private readonly Dictionary<string, List<long>> m_scores = new Dictionary<string, List<long>>();
		private readonly Dictionary<string, double> m_achievements = new Dictionary<string, double>();
		private readonly Func<string> m_folder;

		public Local() : this("Local", null)
		{
		}

		/// <summary>A platform of the named service; p_folder, when given, names the folder it keeps what it is sent in.</summary>
		public Local(string p_service, Func<string> p_folder)
		{
			m_service = p_service;
			m_folder = p_folder;
			m_localUser = new LocalUser(this, Environment.UserName);
		}

		public ILocalUser localUser
		{
			get { return m_localUser; }
		}

		public void ReportScore(long p_score, string p_board, Action<bool> p_callback)
		{
			bool _kept = m_localUser.authenticated;
			if (_kept)
			{
				Load();
				AddScore(p_board, p_score);
				Store();
				Debug.Log("[" + m_service + "] Score " + p_score + " kept on board " + p_board + " for " + m_localUser.userName);
			}
			else
			{
				Debug.Log("[" + m_service + "] Score " + p_score + " for board " + p_board + " refused: no player signed in");
			}
			Answer(p_callback, _kept);
		}

		public void ReportProgress(string p_achievementId, double p_progress, Action<bool> p_callback)
		{
			bool _kept = m_localUser.authenticated;
			if (_kept)
			{
				Load();
				double _old;
				m_achievements.TryGetValue(p_achievementId, out _old);
				m_achievements[p_achievementId] = Math.Max(_old, Math.Min(100.0, p_progress));
				Store();
				Debug.Log("[" + m_service + "] Achievement " + p_achievementId + " progress " + m_achievements[p_achievementId] + "% for " + m_localUser.userName);
			}
			else
			{
				Debug.Log("[" + m_service + "] Achievement " + p_achievementId + " refused: no player signed in");
			}
			Answer(p_callback, _kept);
		}

		public void ShowLeaderboardUI()
		{
			Load();
			StringBuilder _text = new StringBuilder("[" + m_service + "] Leaderboards of " + m_localUser.userName + ":");
			foreach (KeyValuePair<string, List<long>> _board in m_scores)
			{
				List<long> _sorted = new List<long>(_board.Value);
				_sorted.Sort((a, b) => b.CompareTo(a));
				_text.Append(" " + _board.Key + " = [" + string.Join(", ", _sorted) + "];");
			}
			if (m_scores.Count == 0)
			{
				_text.Append(" none");
			}
			Debug.Log(_text.ToString());
		}

		public void ShowAchievementsUI()
		{
			Load();
			StringBuilder _text = new StringBuilder("[" + m_service + "] Achievements of " + m_localUser.userName + ":");
			foreach (KeyValuePair<string, double> _achievement in m_achievements)
			{
				_text.Append(" " + _achievement.Key + " = " + _achievement.Value + "%;");
			}
			if (m_achievements.Count == 0)
			{
				_text.Append(" none");
			}
			Debug.Log(_text.ToString());
		}

		private void AddScore(string p_board, long p_score)
		{
			List<long> _list;
			if (!m_scores.TryGetValue(p_board, out _list))
			{
				_list = new List<long>();
				m_scores[p_board] = _list;
			}
			_list.Add(p_score);
		}

		// The kept file: a line a score ("score", board, value) or achievement ("achievement", id, progress), tab-separated.
		private string KeptFile
		{
			get { return m_folder == null ? null : Path.Combine(m_folder(), "scores_and_achievements.txt"); }
		}

		private void Load()
		{
			if (KeptFile == null)
			{
				return;
			}
			m_scores.Clear();
			m_achievements.Clear();
			foreach (string _line in File.Exists(KeptFile) ? File.ReadAllLines(KeptFile) : new string[0])
			{
				string[] _parts = _line.Split('\t');
				if (_parts[0] == "score")
				{
					AddScore(_parts[1], long.Parse(_parts[2], CultureInfo.InvariantCulture));
				}
				else
				{
					m_achievements[_parts[1]] = double.Parse(_parts[2], CultureInfo.InvariantCulture);
				}
			}
		}

		private void Store()
		{
			if (KeptFile == null)
			{
				return;
			}
			List<string> _lines = new List<string>();
			foreach (KeyValuePair<string, List<long>> _board in m_scores)
			{
				_board.Value.ForEach(v => _lines.Add("score\t" + _board.Key + "\t" + v.ToString(CultureInfo.InvariantCulture)));
			}
			foreach (KeyValuePair<string, double> _achievement in m_achievements)
			{
				_lines.Add("achievement\t" + _achievement.Key + "\t" + _achievement.Value.ToString(CultureInfo.InvariantCulture));
			}
			Directory.CreateDirectory(Path.GetDirectoryName(KeptFile));
			File.WriteAllLines(KeptFile, _lines);
		}

		private void SignIn(LocalUser p_user, Action<bool> p_callback)
		{
			if (!p_user.authenticated)
			{
				p_user.authenticated = true;
				Debug.Log("[" + m_service + "] Signed in local player " + p_user.userName + " (" + p_user.id + ")");
			}
			Answer(p_callback, true);
		}

		private static void Answer(Action<bool> p_callback, bool p_result)
		{
			if (p_callback != null)
			{
				NextFrame.Run(() => p_callback(p_result));
			}
		}

		private class LocalUser : ILocalUser
		{
			private readonly Local m_platform;

			public LocalUser(Local p_platform, string p_userName)
			{
				m_platform = p_platform;
				userName = p_userName;
				id = p_platform.m_service.ToLowerInvariant().Replace(' ', '_') + ":" + p_userName;
			}

			public string id { get; private set; }
			public string userName { get; private set; }
			public bool authenticated { get; set; }

			public void Authenticate(Action<bool> p_callback)
			{
				m_platform.SignIn(this, p_callback);
			}
		}

		/// <summary>
		/// Runs an action on the next frame through a hidden object that survives scene loads.
		/// </summary>
		private class NextFrame : MonoBehaviour
		{
			private static NextFrame m_runner;

			public static void Run(Action p_action)
			{
				if (m_runner == null)
				{
					GameObject _object = new GameObject("[Social callbacks]");
					Object.DontDestroyOnLoad(_object);
					m_runner = _object.AddComponent<NextFrame>();
				}
				m_runner.StartCoroutine(RunCR(p_action));
			}

			private static IEnumerator RunCR(Action p_action)
			{
				yield return null;
				p_action();
			}
		}
	}
}
