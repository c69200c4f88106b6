/*
 * Identifies each navigation context, one per screen, popup or gameplay mode.
 */
namespace Branevia.HorizonChase.UINavigation.Context
{
	public enum UINavContextId
	{
		/// <summary>
		/// Value 0, so an unset field holds None.
		/// </summary>
		None,
		WorldMap,
		RaceSelection3,
		RaceSelection2,
		RaceSelectionBonus,
		RaceSelectionTutorial,
		CarSelection,
		Options,
		UnitSelection,
		ControlSelection,
		LanguageSelection,
		ConfirmationModal,
		Gameplay,
		PauseMenu,
		ResultsScreen,
		CarUnlockedScreen,
		UpgradeUnlockedScreen,
		UpgradeInstalledScreen,
		RewardsScreen,
		PopupGeneric,
		UnlockPopup
	}
}
