/*
 * Maps scene enum values to scene names and back. GetSceneName indexes a dictionary filled once in
 * the static constructor, so every enum value needs an entry there. GetCurrentScene searches that
 * dictionary in reverse for the loaded level's name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public enum EProjectScene
{
    InvalidScene = 0,
    Title,
    Map,
    Loading,
    Game,
    Credits,
    Congratulations,
	BarryEasterEgg,
	GameOver
};

public static class ProjectSceneExtensionMethods
{
	static Dictionary<EProjectScene, string> m_stringMap;

	static ProjectSceneExtensionMethods ()
	{
		m_stringMap = new Dictionary<EProjectScene, string>();
		
		// InvalidScene shares the title name, so asking for it yields the title scene, while the
		// reverse lookup skips it so that name resolves to Title.
		m_stringMap.Add (EProjectScene.InvalidScene, "title");
		m_stringMap.Add (EProjectScene.Title, "title");
		m_stringMap.Add (EProjectScene.Map, "map");
		m_stringMap.Add (EProjectScene.Loading, "loading");
		m_stringMap.Add (EProjectScene.Game, "game");
		m_stringMap.Add (EProjectScene.Credits, "credits");
		m_stringMap.Add (EProjectScene.Congratulations, "congratulations");
		m_stringMap.Add (EProjectScene.BarryEasterEgg, "easter_egg");
		m_stringMap.Add (EProjectScene.GameOver, "game_over");
	}

	public static string GetSceneName (this EProjectScene p_scene)
	{
		return m_stringMap [p_scene];
	}

	public static EProjectScene GetCurrentScene ()
	{
		string _sceneName = Application.loadedLevelName;

		if (m_stringMap.ContainsValue (_sceneName))
		{
			foreach (KeyValuePair<EProjectScene, string> _pair in m_stringMap)
			{
				// The match ignores case, but ContainsValue above compares exactly, so this loop
				// only runs for names stored verbatim.
				if (_pair.Key != EProjectScene.InvalidScene && _pair.Value.Equals (_sceneName, StringComparison.OrdinalIgnoreCase))
				{
					return _pair.Key;
				}
			}
		}

		// Defaults to Game.
		return EProjectScene.Game;
	}
}
