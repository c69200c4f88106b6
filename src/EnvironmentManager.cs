/*
 * The race's surroundings: the environment animation (time of day and weather come from it through
 * RaceConditionsMapping) and the day, night and alpha background textures. Rain and snow make the
 * curves push harder and the steering input slower, by the configured amounts.
 */
using UnityEngine;

public class EnvironmentManager : MonoBehaviour
{
	private Animation m_animation;
	private AnimationClip m_clip;
	private RaceConditions m_conditions;

	public Texture DayTexture { get; private set; }

	public Texture NightTexture { get; private set; }

	public Texture AlphaTexture { get; private set; }

	public float WeatherCurveFactor
	{
		get
		{
			GlobalConfiguration configuration = RRApplication.Instance.Configuration;
			switch (Weather)
			{
				case EWeather.Rain:
					return 1f + configuration.RainAdditionalCurveFactor;
				case EWeather.Snow:
					return 1f + configuration.SnowAdditionalCurveFactor;
				default:
					return 1f;
			}
		}
	}

	public float WeatherInputFilter
	{
		get
		{
			GlobalConfiguration configuration = RRApplication.Instance.Configuration;
			switch (Weather)
			{
				case EWeather.Rain:
					return configuration.InputFilterRainAdditionalDuration;
				case EWeather.Snow:
					return configuration.InputFilterSnowAdditionalDuration;
				default:
					return 0f;
			}
		}
	}

	private EWeather Weather
	{
		get { return m_conditions != null ? m_conditions.Weather : EWeather.None; }
	}

	private void Awake()
	{
		m_animation = GetComponent<Animation>() ?? gameObject.AddComponent<Animation>();
	}

	public void SetAnimation(AnimationClip p_clip)
	{
		if (m_clip != null)
		{
			m_animation.Stop(m_clip.name);
		}

		m_clip = p_clip;
		m_conditions = RaceConditionsMapping.GetWeather(p_clip);
		if (p_clip != null)
		{
			m_animation.Play(p_clip.name);
		}
	}

	public void SetBackground(Texture p_day, Texture p_night, Texture p_alpha)
	{
		DayTexture = p_day;
		NightTexture = p_night;
		AlphaTexture = p_alpha;
	}

	public void Clear()
	{
		if (m_clip != null)
		{
			m_animation.Stop(m_clip.name);
		}
		m_clip = null;
		m_conditions = null;
		SetBackground(null, null, null);
	}
}
