/*
 * Engine sounds per motor type: the clips (low to high revs) and the mixer group they play in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class CarMotorSoundsDataList : ScriptableObject
{
	[Serializable]
	public class CarMotorSounds
	{
		public MotorType MotorType;

		public List<AudioClip> MotorSounds;

		public AudioMixerGroup EngineMixerGroup;
	}

	public List<CarMotorSounds> MotorSoundsList;

	/// <summary>
	/// Returns null when no entry is listed for the motor type.
	/// </summary>
	public CarMotorSounds GetMotorSoundsForMotorType(MotorType p_type)
	{
		for (int i = 0; i < MotorSoundsList.Count; i++)
		{
			if (MotorSoundsList[i].MotorType == p_type)
			{
				return MotorSoundsList[i];
			}
		}
		return null;
	}
}
