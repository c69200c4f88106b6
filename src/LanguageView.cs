/*
 * Shows the language options with the current language's toggle turned on and focused, applies
 * each newly selected language at once, and tracks whether it differs from the language on entry.
 * When it does, the plain back button is swapped for one that commits the profile and reloads the
 * title scene.
 */
using Branevia.HorizonChase.UINavigation.Context;
using Branevia.HorizonChase.UINavigation.UIAction;
using UnityEngine;
using UnityEngine.UI;

public class LanguageView : MonoBehaviour 
{
	[SerializeField] private Toggle m_english     = null;
	[SerializeField] private Toggle m_portuguese  = null;
	[SerializeField] private Toggle m_french      = null;
	[SerializeField] private Toggle m_spanish     = null;
	[SerializeField] private Toggle m_german		= null;
	[SerializeField] private Toggle m_italian		= null;
	[SerializeField] private Toggle m_japanese	= null;
	[SerializeField] private Toggle m_chineseSimplified = null;
	[SerializeField] private Toggle m_chineseTraditional = null;

	[SerializeField] private UINavContext m_navContext = null;

	[SerializeField] private GameObject m_backButton        = null;
	[SerializeField] private GameObject m_backToTitleButton = null;

	private bool m_languageChanged;
	private string m_startingLanguage;

	void OnEnable()
	{
		UnityEngine.UI.Toggle toggle = null;
		// Codes outside this list log an error and leave every toggle and the focused control
		// unchanged.
		switch(TextLocalization.CurrentLanguage)
		{
			case "en":
				toggle = m_english;
				break;
			case "pt":
				toggle = m_portuguese;
				break;
			case "fr":
				toggle = m_french;
				break;
			case "de":
				toggle = m_german;
				break;
			case "es":
				toggle = m_spanish;
				break;
			case "it":
				toggle = m_italian;
				break;
			case "jp":
				toggle = m_japanese;
				break;
			case "cs":
				toggle = m_chineseSimplified;
				break;
			case "tw":
				toggle = m_chineseTraditional;
				break;
			default:
				Debug.LogError("Couldn't find language: " + TextLocalization.CurrentLanguage);
				break;
		}
		if (toggle != null)
		{
			// If the toggle's change handler is one of the methods below, this can call
			// SetLanguage; the flag and button resets that follow run afterwards and override it.
			toggle.isOn = true;

			UINavControl ctrl = toggle.GetComponent<UINavControl>();
			m_navContext.SetActiveControl(ctrl);
		}

		m_languageChanged = false;
		m_backButton.SetActive(true);
		m_backToTitleButton.SetActive(false);

		// Recorded on each enable, so SetLanguage compares against the language shown when the
		// menu opened.
		m_startingLanguage = TextLocalization.CurrentLanguage;
	}

	public void OnEnglishChange(bool p_value)
	{
		// Handlers also receive false when a toggle turns off; only true sets a language.
		if (!p_value)
			return;

		SetLanguage("en");
	}

	public void OnPortugueseChange(bool p_value)
	{
		if (!p_value)
			return;

		SetLanguage("pt");
	}

	public void OnFrenchChange(bool p_value)
	{
		if (!p_value)
			return;

		SetLanguage("fr");
	}

	public void OnSpanishChange(bool p_value)
	{
		if (!p_value)
			return;

		SetLanguage("es");
	}

	public void OnGermanChange(bool p_value)
	{
		if (!p_value)
			return;
		
		SetLanguage("de");
	}

	public void OnItalianChange(bool p_value)
	{
		if (!p_value)
			return;
	
		SetLanguage("it");
	}

	public void OnJapaneseChange(bool p_value)
	{
		if (!p_value)
			return;
	
		SetLanguage("jp");
	}

	public void OnChineseSimplifiedChange(bool p_value)
	{
		if (!p_value)
			return;

		SetLanguage("cs");
	}

	public void OnChineseTraditionalChange(bool p_value)
	{
		if (!p_value)
			return;

		SetLanguage("tw");
	}

	public void OnButtonBack()
	{
		// Does nothing when the language is unchanged.
		if (m_languageChanged)
		{
			UserProfilePersistence.Instance.CommitProfile();
			LoadingManager.LoadScene(EProjectScene.Title, 0f, false);
		}
	}

	private void SetLanguage(string p_language)
	{
		// Picking the starting language again clears the flag and restores the plain back button;
		// e.g. starting at en, choosing fr then en leaves it false.
		m_languageChanged = !p_language.Equals(m_startingLanguage);
		m_backButton.SetActive(!m_languageChanged);
		m_backToTitleButton.SetActive(m_languageChanged);

		UserProfilePersistence.Instance.SetSelectedLanguage(p_language);
		TextLocalization.SelectLanguage(p_language);
	}
}
