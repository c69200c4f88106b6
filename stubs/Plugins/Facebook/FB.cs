/*
 * Stand-in for the Facebook SDK for Unity (Facebook.Unity; FacebookDelegate and HttpMethod are in
 * src/Facebook/Unity). A local Facebook user, no network: the user and the friends come from a
 * small local data file (see LocalGraph). Init, login and Graph requests answer on the next frame,
 * as the SDK's do. Login signs in the data file's user with the permissions asked for and an access
 * token derived from the user id; FB.API answers the Graph paths the game asks from the data file.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using PluginSupport;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
	}

	internal class LocalResult : ILoginResult, IGraphResult
	{
		public string Error { get; private set; }
		public string RawResult { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }

		public LocalResult(Dictionary<string, object> p_result, string p_error)
		{
			ResultDictionary = p_result;
			RawResult = LocalGraph.ToJson(p_result);
			Error = p_error;
		}
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string UserId { get; private set; }
		public string TokenString { get; private set; }

		internal AccessToken(string p_userId)
		{
			UserId = p_userId;
			// The token is the same on every login of a user and carries no expiry, unlike the
			// SDK's, which Facebook's server issues.
			byte[] _hash = SHA256.HashData(Encoding.UTF8.GetBytes("local-facebook-token:" + p_userId));
			TokenString = "LOCAL" + Convert.ToHexString(_hash, 0, 24);
		}
	}

	public static class FB
	{
		private static LocalGraph m_graph;

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(InitDelegate p_onInitComplete)
		{
			Debug.Log("[Facebook] Init");
			NextFrame.Run(() =>
			{
				IsInitialized = true;
				if (p_onInitComplete != null)
				{
					p_onInitComplete();
				}
			});
		}

		/// <summary>
		/// Only writes to the log; the SDK sends an app activation event to Facebook.
		/// </summary>
		public static void ActivateApp()
		{
			Debug.Log("[Facebook] App activation logged" + (IsLoggedIn ? " for user " + AccessToken.CurrentAccessToken.UserId : ""));
		}

		public static void LogInWithReadPermissions(IEnumerable<string> p_permissions, FacebookDelegate<ILoginResult> p_callback)
		{
			string _error;
			LocalGraph _graph = LocalGraph.Load(out _error);
			Dictionary<string, object> _result = new Dictionary<string, object>();
			if (_graph != null)
			{
				AccessToken _token = new AccessToken(_graph.MeId);
				_result["access_token"] = _token.TokenString;
				_result["user_id"] = _token.UserId;
				// Every permission asked for is granted, with none declined; in the SDK the user
				// can decline some.
				_result["granted_permissions"] = string.Join(",", p_permissions);
				_result["declined_permissions"] = "";
				Debug.Log("[Facebook] Logging in local user " + _graph.MeId + " with permissions " + _result["granted_permissions"]);
				NextFrame.Run(() =>
				{
					m_graph = _graph;
					AccessToken.CurrentAccessToken = _token;
					Answer(p_callback, new LocalResult(_result, null));
				});
			}
			else
			{
				_result["error"] = _error;
				Debug.Log("[Facebook] Login failed: " + _error);
				NextFrame.Run(() => Answer(p_callback, new LocalResult(_result, _error)));
			}
		}

		public static void LogOut()
		{
			Debug.Log("[Facebook] Logged out" + (IsLoggedIn ? " user " + AccessToken.CurrentAccessToken.UserId : ""));
			AccessToken.CurrentAccessToken = null;
			m_graph = null;
		}

		public static void API(string p_query, HttpMethod p_method, FacebookDelegate<IGraphResult> p_callback)
		{
			string _error = null;
			Dictionary<string, object> _result = null;
			// The SDK sends POST and DELETE requests too; here any method but GET is answered with
			// an error.
			if (p_method != HttpMethod.GET)
			{
				_error = "(#100) The local Graph answers GET requests only";
			}
			else if (!IsLoggedIn)
			{
				_error = "An active access token must be used to query information about the current user.";
			}
			else
			{
				_result = m_graph.Answer(AccessToken.CurrentAccessToken.UserId, p_query, out _error);
			}
			if (_error != null)
			{
				_result = new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "message", _error }, { "type", "OAuthException" } } } };
			}
			LocalResult _answer = new LocalResult(_result, _error);
			Debug.Log("[Facebook] " + p_method + " " + p_query + " -> " + (_error ?? _answer.RawResult));
			NextFrame.Run(() => Answer(p_callback, _answer));
		}

		private static void Answer<T>(FacebookDelegate<T> p_callback, T p_result) where T : IResult
		{
			if (p_callback != null)
			{
				p_callback(p_result);
			}
		}
	}
}
