/*
 * Scene changes. LoadScene waits p_delay seconds of game time, shows the loading scene for a frame,
 * then loads the requested scene by its name (ProjectSceneExtensionMethods.GetSceneName); a race
 * loads as the scene named by its race id (StaticData.Race), the name the race code reads. Passing
 * true for p_skipLoadingScene goes straight to the requested scene. A request made while another
 * is on its way is ignored. The waiting runs on a small runner object kept across scene loads,
 * created on first use.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class LoadingManager
{
	private static LoadingRunner m_runner;

	public static void LoadScene(EProjectScene p_scene, float p_delay = 0f, bool p_skipLoadingScene = false)
	{
		if (m_runner == null)
		{
			var runnerObject = new GameObject("LoadingManager");
			Object.DontDestroyOnLoad(runnerObject);
			m_runner = runnerObject.AddComponent<LoadingRunner>();
		}

		if (m_runner.IsLoading)
		{
			Debug.LogWarning("[LoadingManager] Already loading a scene; ignoring the request for " + p_scene);
			return;
		}

		m_runner.IsLoading = true;
		m_runner.StartCoroutine(LoadSceneCR(p_scene, p_delay, p_skipLoadingScene));
	}

	private static IEnumerator LoadSceneCR(EProjectScene p_scene, float p_delay, bool p_skipLoadingScene)
	{
		if (p_delay > 0f)
		{
			yield return new WaitForSeconds(p_delay);
		}

		if (!p_skipLoadingScene)
		{
			SceneManager.LoadScene(EProjectScene.Loading.GetSceneName());

			// The scene changes at the end of this frame; the loading scene then runs for one frame.
			yield return null;
		}

		m_runner.IsLoading = false;
		SceneManager.LoadScene(p_scene == EProjectScene.Game && StaticData.Race != null ? StaticData.Race.ItemId : p_scene.GetSceneName());
	}

	private class LoadingRunner : MonoBehaviour
	{
		public bool IsLoading;
	}
}
