/*
 * Keeps the options menu's on/off buttons in step with the saved profile and writes each change
 * back to it. From the second enable on, it sends synthetic pointer clicks to triggers that
 * disagree with the profile, reveals the secret bar once either unlockable is unlocked, and shows
 * the Facebook connect or disconnect button while listening for logins until disabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// View for the options menu.
/// </summary>
public class OptionsView : MonoBehaviour
{
	public EventTrigger m_musicOnTrigger     = null;
	public EventTrigger m_musicOffTrigger    = null;
	public EventTrigger m_SFXOnTrigger       = null;
	public EventTrigger m_SFXOffTrigger      = null;
	public EventTrigger m_speechOnTrigger    = null;
	public EventTrigger m_speechOffTrigger   = null;

	public GameObject m_secretBar            = null;
	public GameObject m_classicTuneButton    = null;
	public GameObject m_retroModeButton      = null;
	public GameObject m_facebookConnectButton = null;
	public GameObject m_facebookDisconnectButton = null;

	public EventTrigger m_classicTuneOnTrigger  = null;
	public EventTrigger m_classicTuneOffTrigger = null;
	public EventTrigger m_retroModeOnTrigger    = null;
	public EventTrigger m_retroModeOffTrigger   = null;

	/// <summary>
	/// False until the first enable, which returns before syncing anything; every later enable
	/// syncs.
	/// </summary>
	private bool m_secondTime;

	void OnEnable()
	{
		if (!m_secondTime)
		{
			m_secondTime = true;
			return;
		}

		SetMusicButton();
		SetSFXButton();
		SetSpeechButton();

		if (m_secretBar != null)
		{
			UserProfile profile = UserProfilePersistence.Instance.UserProfile;
			// The bar is only ever turned on here, never hidden again.
			if (profile.ClassicTuneUnlockable.Unlocked || profile.PixelCameraUnlockable.Unlocked)
			{
				m_secretBar.SetActive(true);
				SetClassicTuneButton();
				SetRetroModeButton();
			}
		}

		// Subscribed here and removed in OnDisable; removing a handler that was never added, as
		// after the skipped first enable, is a no-op for C# events.
		bool isLoggedIn = FacebookManager.Instance.IsLoggedIn;
		if (m_facebookConnectButton != null)
		{
			m_facebookConnectButton.SetActive(!isLoggedIn);
		}
		if (m_facebookDisconnectButton != null)
		{
			m_facebookDisconnectButton.SetActive(isLoggedIn);
		}
		FacebookManager.Instance.OnLogin += OnFacebookLogin;

		// The synthetic clicks may call the change handlers below, which write to the profile;
		// this commits whatever they changed.
		UserProfilePersistence.Instance.CommitProfile();
	}

	void OnDisable()
	{
		FacebookManager.Instance.OnLogin -= OnFacebookLogin;
	}

	private void SetSpeechButton()
	{
		if (m_speechOnTrigger == null || m_speechOffTrigger == null)
			return;

		// With speech off, the On trigger receives a click, but only while its object is active;
		// with speech on, the Off trigger does. An inactive object gets no click. Music, SFX,
		// classic tune and retro mode follow the same pattern.
		if (!UserProfilePersistence.Instance.UserProfile.SpeechOn)
		{
			if (m_speechOnTrigger.gameObject.activeSelf)
				m_speechOnTrigger.OnPointerClick(null);
		}
		else
		{
			if (m_speechOffTrigger.gameObject.activeSelf)
				m_speechOffTrigger.OnPointerClick(null);
		}
	}

	private void SetMusicButton()
	{
		if (m_musicOnTrigger == null || m_musicOffTrigger == null)
			return;

		if (!UserProfilePersistence.Instance.UserProfile.MusicOn)
		{
			if (m_musicOnTrigger.gameObject.activeSelf)
				m_musicOnTrigger.OnPointerClick(null);
		}
		else
		{
			if (m_musicOffTrigger.gameObject.activeSelf)
				m_musicOffTrigger.OnPointerClick(null);
		}
	}

	private void SetSFXButton()
	{
		if (m_SFXOnTrigger == null || m_SFXOffTrigger == null)
			return;

		if (!UserProfilePersistence.Instance.UserProfile.SFXOn)
		{
			if (m_SFXOnTrigger.gameObject.activeSelf)
				m_SFXOnTrigger.OnPointerClick(null);
		}
		else
		{
			if (m_SFXOffTrigger.gameObject.activeSelf)
				m_SFXOffTrigger.OnPointerClick(null);
		}
	}

	private void SetClassicTuneButton()
	{
		if (m_classicTuneOnTrigger == null || m_classicTuneOffTrigger == null)
			return;

		// A locked reward hides its button and skips the click.
		if (!UserProfilePersistence.Instance.UserProfile.ClassicTuneUnlockable.Unlocked)
		{
			m_classicTuneButton.SetActive(false);
			return;
		}

		if (!UserProfilePersistence.Instance.UserProfile.ClassicTuneOn)
		{
			if (m_classicTuneOnTrigger.gameObject.activeSelf)
				m_classicTuneOnTrigger.OnPointerClick(null);
		}
		else
		{
			if (m_classicTuneOffTrigger.gameObject.activeSelf)
				m_classicTuneOffTrigger.OnPointerClick(null);
		}
	}

	private void SetRetroModeButton()
	{
		if (m_retroModeOnTrigger == null || m_retroModeOffTrigger == null)
			return;
		
		if (!UserProfilePersistence.Instance.UserProfile.PixelCameraUnlockable.Unlocked)
		{
			m_retroModeButton.SetActive(false);
			return;
		}
		
		if (!UserProfilePersistence.Instance.UserProfile.PixelCameraOn)
		{
			if (m_retroModeOnTrigger.gameObject.activeSelf)
				m_retroModeOnTrigger.OnPointerClick(null);
		}
		else
		{
			if (m_retroModeOffTrigger.gameObject.activeSelf)
				m_retroModeOffTrigger.OnPointerClick(null);
		}
	}

	public void OnMusicChange(bool p_value)
	{
		UserProfilePersistence.Instance.SetMusic(p_value);
		AudioManager.SetMusic(p_value);
	}

	public void OnSFXChange(bool p_value)
	{
		UserProfilePersistence.Instance.SetSFX(p_value);
		AudioManager.SetSFX(p_value);
	}

	public void OnSpeechChange(bool p_value)
	{
		UserProfilePersistence.Instance.SetSpeech(p_value);
	}

	public void OnClassicTuneChange(bool p_value)
	{
		UserProfilePersistence.Instance.SetClassicTuneOn(p_value);
	}

	/// <summary>
	/// Applies the camera change to the map and application singletons when either exists, as well
	/// as to the profile.
	/// </summary>
	public void OnRetroModeChange(bool p_value)
	{
		UserProfilePersistence.Instance.SetPixelCameraEnabled(p_value);
		if (RRMap.Instance != null)
		{
			RRMap.Instance.CameraMode.EnablePixelCamera(p_value);
		}
		if (RRApplication.Instance != null)
		{
			RRApplication.Instance.CameraMode.EnablePixelCamera(p_value);
		}
	}

	public void OnFacebookConnectPressed()
	{
		FacebookManager.Instance.LoginToFacebook();
	}

	/// <summary>
	/// Swaps the buttons directly, while a login swaps them only when OnLogin fires.
	/// </summary>
	public void OnFacebookDisconnectPressed()
	{
		FacebookManager.Instance.LogoutFromFacebook();
		m_facebookConnectButton.SetActive(true);
		m_facebookDisconnectButton.SetActive(false);
	}
	
	public void OnFacebookLogin()
	{
		m_facebookConnectButton.SetActive(false);
		m_facebookDisconnectButton.SetActive(true);
	}
}
