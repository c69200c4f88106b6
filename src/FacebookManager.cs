using System;
using System.Collections;
using System.Collections.Generic;
using Branevia.Utilities;
using Branevia.hcapi;
using Branevia.hcapi.model.request.leaderboard;
using Branevia.hcapi.services;
using Branevia.hcapi.services.util;
using Facebook.Unity;
using LitJson;
using UnityEngine;

public class FacebookManager {
	private const int FRIEND_PIC_PRELOAD_COUNT = 5;

	// ====================================================================================================================
	// Public Properties ------------------------------------------------------------------------------------------------

	public Action OnLogin;

	public Action OnFriendlistFetched;

	public Action OnScoreSet;

	public string[] FriendIds {
		get {
			if (ValidFriendListReceived == false || m_friendIds == null) {
				RequestFriendList();
			}

			return m_friendIds;
		}
	}

	public string PlayerId {
		get { return m_playerId; }
	}

	public bool IsLoggedIn {
		get { return FB.IsLoggedIn; }
	}

	// ====================================================================================================================
	// Public Attributes ------------------------------------------------------------------------------------------------

	public bool ValidFriendListReceived { get; private set; }

	// ====================================================================================================================
	// Private / Protected Attributes -----------------------------------------------------------------------------------

	private static FacebookManager m_instance = null;

	private FacebookPictureCache m_pictureCache;

	private bool m_init;

	private bool m_initComplete;

	private string m_playerId;

	private string m_playerName;

	private string[] m_friendIds;

	private Dictionary <string, string> m_friendNames;

	private bool m_waitingFriendList;

	// ====================================================================================================================
	// Public Methods ---------------------------------------------------------------------------------------------------

	public FacebookManager() {
		m_pictureCache = new FacebookPictureCache();
	}

	public static FacebookManager Instance {
		get {
			if (m_instance == null) {
				m_instance = new FacebookManager();
			}

			return m_instance;
		}
	}

	internal void LoginToFacebook() {
		if (!m_init) {
			Init();
		}
		else if (m_initComplete) {
			Login();
		}
	}

	internal void LogoutFromFacebook() {
		if (IsLoggedIn) {
			FB.LogOut();
			UserProfilePersistence.Instance.SetLoggedToFacebook(false);
		}
	}

	internal void TrackAppActivation() {
		if (FB.IsInitialized) {
			FB.ActivateApp();
		}
	}

	internal void Init() {
		if (m_init) {
			return;
		}

		m_init = true;
		FB.Init(InitCallback);
	}

	// ====================================================================================================================
	// Private Methods --------------------------------------------------------------------------------------------------

	private void InitCallback() {
		TrackAppActivation();
		m_initComplete = true;

		CoroutineTools.Invoke(WaitForLogin);
	}

	private IEnumerator WaitForLogin() {
		while (!FB.IsInitialized) {
			yield return 0;
		}

		float timer = 0f;

		while (!IsLoggedIn && timer < 2f) {
			timer += Time.deltaTime;
			yield return 0;
		}

		if (IsLoggedIn) {
			HandleLogin();
		}
		else if (UserProfilePersistence.Instance.UserProfile.FacebookAutoLogin) {
			Login();
		}
	}

	private void Login() {
		if (!IsLoggedIn) {
			FB.LogInWithReadPermissions(new List <string> {"public_profile", "email", "user_friends"}, LoginCallback);
		}
	}

	private void LoginCallback(ILoginResult result) {
		HandleLogin();
	}

	private void HandleLogin() {
		if (IsLoggedIn) {
			RequestFriendList();
			OnLogin.SafeCall();
			OnLogin = null;

			UserProfilePersistence.Instance.SetLoggedToFacebook(true);
		}
		else {
			UserProfilePersistence.Instance.SetFacebookAutoLogin(false);
		}
	}

	private void RequestFriendList() {
		if (IsLoggedIn && !m_waitingFriendList) {
			m_waitingFriendList = true;
			FB.API("/me?fields=id,first_name,friends.limit(100).fields(first_name,id)", HttpMethod.GET, GetFriendsListCallback);
		}
	}

	private void GetFriendsListCallback(IGraphResult result) {
		m_waitingFriendList = false;

		if (!string.IsNullOrEmpty(result.Error)) {
			return;
		}

		JsonData list = JsonMapper.ToObject(result.RawResult);
		JsonData data = list.ContainsKey("friends") ? list["friends"]["data"] : null;
		m_playerId = list["id"].ToString();
		m_playerName = list["first_name"].ToString();
		m_pictureCache.RetrieveUserPicture(m_playerId);
		ValidFriendListReceived = true;

		if (data != null && data.Count > 0) {
			m_friendIds = new string[data.Count];
			m_friendNames = new Dictionary <string, string>();

			for (int i = 0; i < data.Count; i++) {
				JsonData item = data[i];

				m_friendIds[i] = item["id"].ToString();
				m_friendNames[m_friendIds[i]] = item["first_name"].ToString();

				if (i < FRIEND_PIC_PRELOAD_COUNT) {
					m_pictureCache.RetrieveUserPicture(m_friendIds[i]);
				}
			}
		}

		OnFriendlistFetched.SafeCall();
		OnFriendlistFetched = null;
	}

	public void SetScore(GameObject p_go, double p_seconds) {
		IWebRequestHelper helper = p_go.AddComponent <WebRequestHelper>();
		var settings = GoogleCloudSettingsProvider.Settings;
		var hcService = new HorizonChaseServices(settings, helper);
		var setScoreRequest = new SetScoreRequest();
		setScoreRequest.fbid     = AccessToken.CurrentAccessToken.UserId;
		setScoreRequest.token    = AccessToken.CurrentAccessToken.TokenString;
		setScoreRequest.track    = StaticData.Race.ItemId;
		setScoreRequest.platform = GetPlatform();
		setScoreRequest.car      = StaticData.CarId ?? "default_value";
		setScoreRequest.time     = (long)(p_seconds * 1000);
		hcService.setScore(setScoreRequest, OnSetScoreResponse);
	}

	public string GetPlayerName() {
		return m_playerName;
	}

	public void GetPlayerPicture(FacebookScoreComponent p_component) {
		m_pictureCache.RetrieveUserPicture(m_playerId, p_component);
	}

	public string GetUserName(string p_userId) {
		if (p_userId.Equals(m_playerId)) {
			return m_playerName;
		}

		return m_friendNames != null && m_friendNames.ContainsKey(p_userId) == true ? m_friendNames[p_userId] : "No Name";
	}

	public void GetUserPicture(string p_userId, FacebookScoreComponent p_component) {
		m_pictureCache.RetrieveUserPicture(p_userId, p_component);
	}

	private void OnSetScoreResponse(Branevia.hcapi.model.response.ReturnWS obj) {
		OnScoreSet.SafeCall();
	}

	private string GetPlatform() {
		#if UNITY_ANDROID && !UNITY_EDITOR
        return "Android";
		#elif UNITY_IPHONE && !UNITY_EDITOR
		        return "iPhone";
		#elif UNITY_WSA || UNITY_METRO
		        return "WinRT";
		#elif UNITY_WP8 || UNITY_WP8_1
		        return "WP8";
		#elif UNITY_STANDALONE_WIN || UNITY_EDITOR
		        return "Windows";
		#elif UNITY_WEBGL
		        return "HTML5";
		#else
		        return "Windows";
		#endif
	}
}
