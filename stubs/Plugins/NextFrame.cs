/*
 * Shared by the SDK stand-ins in this folder: runs an action on the next frame, the way the real
 * SDKs deliver their answers asynchronously on Unity's main thread. A hidden object that survives
 * scene loads runs one coroutine per action.
 */
using System;
using System.Collections;
using UnityEngine;

namespace PluginSupport
{
	internal class NextFrame : MonoBehaviour
	{
		private static NextFrame m_runner;

		public static void Run(Action p_action)
		{
			if (m_runner == null)
			{
				GameObject _object = new GameObject("[Plug-in callbacks]");
				DontDestroyOnLoad(_object);
				m_runner = _object.AddComponent<NextFrame>();
			}
			m_runner.StartCoroutine(RunCR(p_action));
		}

		private static IEnumerator RunCR(Action p_action)
		{
			yield return null;
			p_action();
		}
	}
}
