/*
 * Forwards scene changes to LoadingManager, with an optional delay for most targets. GoToRace
 * first resolves the race by name, stores it in StaticData and records its cup as the last played
 * one before loading the game scene.
 */
using UnityEngine;
using com.branevia.retroracers.model.item.game.race;

public class LoadingAssist : MonoBehaviour
{
	/// <summary>
	/// Goes to map.
	/// </summary>
    public void GoToMap(float p_delay = 0.0f)
    {
		LoadingManager.LoadScene(EProjectScene.Map, p_delay);
	}

	public void GoToCredits (float p_delay = 0)
	{
		LoadingManager.LoadScene (EProjectScene.Credits, p_delay);
	}

	/// <summary>
	/// Goes to specified race.
	/// </summary>
    public void GoToRace(string p_name)
	{
		Race _race = GameItemContainer.Instance.GetGameItem<Race> (p_name);
		// An unknown name logs a warning and loads nothing, so StaticData and the last played cup
		// stay unchanged.
		if (_race == null)
		{
			Debug.LogWarning ("[LoadingAssist::GoToScene] Could not load the race provided (" + p_name + ").");
			return;
		}
		
		StaticData.Race = _race;
		UserProfilePersistence.Instance.SetLastPlayedCup (_race.CupId);
		LoadingManager.LoadScene(EProjectScene.Game);
    }

	public void GoToGameOver(float p_delay = 0.0f)
	{
		LoadingManager.LoadScene(EProjectScene.GameOver, p_delay);
	}

    public void LoadBarryEasterEgg(float p_delay)
    {
        LoadingManager.LoadScene(EProjectScene.BarryEasterEgg, p_delay);
    }

}
