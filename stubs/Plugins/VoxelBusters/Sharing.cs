/*
 * Stand-in for the VoxelBusters native plug-in's sharing (VoxelBusters.NativePlugins) and its
 * MonoBehaviour extension (VoxelBusters.Utility). There is no share sheet and no share target on
 * this machine: ShareScreenShot logs what would be shared and answers CLOSED on the next frame, as
 * a sheet closed without sharing does. ResumeUnity resumes a player that a native dialog paused;
 * nothing pauses the engine here, so there is nothing to resume.
 */
using PluginSupport;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
	public enum eShareOptions
	{
		MESSAGE,
		MAIL,
		FB,
		TWITTER,
		WHATSAPP
	}

	public enum eShareResult
	{
		CLOSED
	}

	public class Sharing
	{
		public delegate void SharingCompletion(eShareResult p_result);

		public void ShareScreenShot(string p_message, eShareOptions[] p_excludedOptions, SharingCompletion p_onCompletion)
		{
			string _excluded = p_excludedOptions == null ? "" : string.Join(", ", p_excludedOptions);
			Debug.Log("[Sharing] Screenshot share \"" + p_message + "\" (excluded: " + _excluded + "): no share target, closed");
			if (p_onCompletion != null)
			{
				NextFrame.Run(() => p_onCompletion(eShareResult.CLOSED));
			}
		}
	}
}

namespace VoxelBusters.Utility
{
	public static class MonoBehaviourExtensions
	{
		public static void ResumeUnity(this MonoBehaviour p_monoBehaviour)
		{
		}
	}
}
