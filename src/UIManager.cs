/*
 * Root of the in-race UI: its own transform holds the views (found by the names in ViewPath), and
 * it hands out the in-race controllers, taking the ones under it or adding them to itself.
 */
using UnityEngine;

public class UIManager : MonoBehaviour
{
	public static class ViewPath
	{
		public const string HudView = "HudView";
		public const string SpeechView = "SpeechView";
		public const string PauseView = "PauseView";
		public const string ConfirmationModal = "ConfirmationModal";
		public const string ResultsAndRewards = "ResultsAndRewards";
		public const string Minimap = "Minimap";
	}

	private HudController m_hud;
	private SpeechController m_speech;
	private ResultsRewardsController m_resultsRewards;
	private MinimapController m_minimap;

	public Transform IngameUITransform
	{
		get { return transform; }
	}

	public HudController HUD
	{
		get { return m_hud != null ? m_hud : (m_hud = GetController<HudController>()); }
	}

	public SpeechController Speech
	{
		get { return m_speech != null ? m_speech : (m_speech = GetController<SpeechController>()); }
	}

	public ResultsRewardsController ResultsRewards
	{
		get { return m_resultsRewards != null ? m_resultsRewards : (m_resultsRewards = GetController<ResultsRewardsController>()); }
	}

	public MinimapController Minimap
	{
		get { return m_minimap != null ? m_minimap : (m_minimap = GetController<MinimapController>()); }
	}

	private T GetController<T>() where T : MonoBehaviour
	{
		T controller = GetComponentInChildren<T>(true);
		return controller != null ? controller : gameObject.AddComponent<T>();
	}
}
