/*
 * Fetches the friends' leaderboard of a race from the leaderboard server for the logged-in
 * Facebook player: the player's and his friends' best times on the track. The listener gets the
 * Leaderboard, or null when the request could not be made or failed. RemoveGetScoreListener
 * drops the listener so a reply arriving later is ignored.
 */
using System;
using System.Collections.Generic;
using Branevia.hcapi;
using Branevia.hcapi.model.request.leaderboard;
using Branevia.hcapi.model.response;
using Branevia.hcapi.model.response.leaderboard;
using Branevia.hcapi.services;
using Branevia.hcapi.services.util;
using Facebook.Unity;
using UnityEngine;

public class FacebookGetScoreHelper
{
	private Action<Leaderboard> m_onResult;

	public void GetScore(GameObject p_host, string p_raceId, Action<Leaderboard> p_onResult)
	{
		m_onResult = p_onResult;

		// Logged out there is no token: the request then lacks its ids and is refused as invalid.
		AccessToken token = AccessToken.CurrentAccessToken;
		string userId = token == null ? null : token.UserId;
		var ids = new List<string>();
		ids.Add(userId);
		string[] friendIds = FacebookManager.Instance.FriendIds;
		if (friendIds != null)
		{
			ids.AddRange(friendIds);
		}

		var request = new GetScoreRequest();
		request.fbid  = userId;
		request.token = token == null ? null : token.TokenString;
		request.track = p_raceId;
		request.ids   = string.Join(",", ids.ToArray());

		IWebRequestHelper helper = p_host.AddComponent<WebRequestHelper>();
		var hcService = new HorizonChaseServices(GoogleCloudSettingsProvider.Settings, helper);
		if (!hcService.getScore(request, OnGetScoreResponse))
		{
			OnGetScoreResponse(null);
		}
	}

	public void RemoveGetScoreListener(Action<Leaderboard> p_listener)
	{
		m_onResult -= p_listener;
	}

	private void OnGetScoreResponse(ReturnWS p_response)
	{
		Leaderboard leaderboard = p_response != null && p_response.success ? p_response.data as Leaderboard : null;
		m_onResult.SafeCall(leaderboard);
	}
}
