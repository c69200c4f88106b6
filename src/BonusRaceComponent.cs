/*
 * Fills a bonus-race card from a Race model. Initialize must run first, because SetupRace stores
 * the race and then calls back into the owner that Initialize saved. SetupRace then pushes
 * localized text, weather, laps and distance, the player's best result, the prize car preview and
 * the minimap into the serialized widgets grouped in m_info, and finally loads the leaderboard.
 * The property overrides hand pieces of m_info to the base RaceComponent.
 */
using UnityEngine;
using UnityEngine.UI;
using com.branevia.retroracers.model.item.game.race;
using com.branevia.retroracers.model.item.player.race;
using com.branevia.retroracers.spawnable;
using Branevia.HorizonChase.UINavigation.UIAction;
using com.branevia.retroracers.model.item.game;
using System;
using com.branevia.platform;

public class BonusRaceComponent : RaceComponent
{
	#region Variables
	[SerializeField]
	Texture m_minimapTexture;
	[SerializeField]
	BonusRaceInformation m_info;

	RaceSelectionComponent m_owner;
	Race m_race;

	[SerializeField]
	RawImage m_carImage;
	#endregion



	#region Properties
	public override Race race {
		get {
			
			return m_race;
		}
	}

	public override UINavControl NavControl {
		get {
			
			return m_info.NavControl;
		}
	}

	protected override FacebookInformation FacebookInfo {
		get {
			
			return m_info.FacebookInfo;
		}
	}

	protected override RectTransform RaceButton {
		get {
			
			return m_info.Parent;
		}
	}

	#endregion

	#region Methods
	/// <summary>
	/// The owner saved here is used by SetupRace, so this call must come first.
	/// </summary>
	public override void Initialize(RaceSelectionComponent p_owner)
	{
		m_owner = p_owner;
	}

	public override void SetupRace(Race p_race)
	{
		// An unbound card returns before m_race is set, so the race property keeps its earlier
		// value, or null if none was ever set.
		if (m_info.Parent == null)
			return;
		m_race = p_race;
		
		PlayerRace pRace = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerRace>(m_race.ItemId);
		
		m_owner.OnSelectRace(p_race);
		// Cached UI data from RRMap wins, and the race's own RaceUIData is used only when the
		// cache returns null.
		var uiData = RRMap.GetCachedUIData(p_race.ItemId);
		
		if (uiData == null)
			uiData = p_race.RaceUIData;
		
		bool newRace = true;
		// Since newRace is always true, the flag is always shown.
		m_info.NewRaceFlag.gameObject.SetActive(newRace);

		m_info.Description.SetDescription(TextLocalization.Localize("contract_race"), TextLocalization.Localize("contract_race_description"));

		m_info.Conditions.SetConditions(RaceConditionsMapping.GetWeather(uiData.EnvironmentAnimation));
		
		m_info.RaceInfo.SetRaceInformation(p_race.NumberOfLaps, p_race.RaceDistance);
		
		// With no player record, the best-result widget keeps whatever it showed before.
		if (pRace != null)
		{
			m_info.BestResultInfo.SetBestInformation(pRace.BestPosition, pRace.BestTime);
		}

		string prizeCarId = GameItemContainer.Instance.GetGameItem<com.branevia.retroracers.model.item.game.city.City>(p_race.CityId).PrizeCar;
		if (m_carImage != null){
			// The path is car_previews/ plus the prize car id; a failed load gives null through
			// the as cast, which clears the image.
			m_carImage.texture = Resources.Load(String.Format("car_previews/{0}", prizeCarId)) as Texture;
		}

		SetupTrackRenderer(m_info.TrackParent, p_race.MinimapPoints, m_minimapTexture, p_race.MinimapRotation, p_race.RaceDistance, p_race.FinishLinePercentage);

		SetupFacebookLeaderboard();
	}
	#endregion


	#region Classes
	[Serializable]
	struct RaceDescription{
		public Text Title;
		public Text Description;
		
		public void SetDescription(string p_title, string p_description){
			Title.text = p_title;
			Description.text = p_description;
		}
	}

	[Serializable]
	protected class BonusBestInformation : BestInformation
	{
		/// <summary>
		/// Bonus races use 3 as the qualification position that the base BestInformation reads.
		/// </summary>
		protected override int QualificationPosition {
			get {
				return 3;
			}
		}
	}

	[Serializable]
	struct BonusRaceInformation{
		public RectTransform Parent;
		public RectTransform NewRaceFlag;
		public RectTransform TrackParent;
		public UINavControl NavControl;
		public RaceDescription Description;
		public ConditionIcons Conditions;
		public RaceInformation RaceInfo;
		public BonusPrizeInformation BonusPrizeInfo;
		public BonusBestInformation BestResultInfo;
		public FacebookInformation FacebookInfo;
	}
	#endregion
}
