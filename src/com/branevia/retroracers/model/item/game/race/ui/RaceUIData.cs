/*
 * Asset holding a race's day, night and alpha textures plus its environment animation clip, set up
 * in the editor.
 */
using UnityEngine;
using com.branevia.retroracers.model.item.game.race;

namespace com.branevia.retroracers.model.item.game.race.ui
{
	[System.Serializable]
	public class RaceUIData : ScriptableObject
	{
		public Texture DayTexture;
        public Texture NightTexture;
        public Texture AlphaTexture;
		public AnimationClip EnvironmentAnimation;
	}
}
