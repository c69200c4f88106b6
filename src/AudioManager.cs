/*
 * The game's music and mixer state, kept across scenes. In a race it plays the race's music, or
 * the classic tune when the profile has it on (the race snapshot); at the race end it switches to
 * the results snapshot, which ducks the music. Music and sound effects follow the profile and the
 * options.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	public enum ESnapshot
	{
		Race,
		Results
	}

	private const float RESULTS_MUSIC_VOLUME = 0.4f;

	private static bool s_musicOn = true;

	[SerializeField]
	private AudioClip m_classicTune;

	private AudioSource m_music;

	public static AudioManager Instance { get; private set; }

	public ESnapshot Snapshot { get; private set; }

	private void Awake()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		m_music = gameObject.AddComponent<AudioSource>();
		m_music.loop = true;
		m_music.mute = !s_musicOn;
	}

	private void Start()
	{
		transform.SetParent(null);
		DontDestroyOnLoad(gameObject);

		UserProfile profile = UserProfilePersistence.Instance.UserProfile;
		SetMusic(profile.MusicOn);
		SetSFX(profile.SFXOn);
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	private void Update()
	{
		RRApplication application = RRApplication.Instance;
		if (application == null || !application.Initialized || application.RaceDataManager.Data == null)
		{
			return;
		}

		AudioClip music = UserProfilePersistence.Instance.UserProfile.ClassicTuneOn && m_classicTune != null ? m_classicTune : application.RaceDataManager.Data.Music;
		if (music != null && m_music.clip != music)
		{
			Debug.Log("[AudioManager] Music: " + music.name);
			Snapshot = ESnapshot.Race;
			m_music.volume = 1f;
			m_music.clip = music;
			m_music.Play();
		}
	}

	public void SetResultsSnapshot()
	{
		Snapshot = ESnapshot.Results;
		m_music.volume = RESULTS_MUSIC_VOLUME;
	}

	public static void SetMusic(bool p_on)
	{
		s_musicOn = p_on;
		if (Instance != null)
		{
			Instance.m_music.mute = !p_on;
		}
	}

	/// <summary>
	/// Mutes or unmutes every sound source but the music.
	/// </summary>
	public static void SetSFX(bool p_on)
	{
		AudioSource[] sources = FindObjectsOfType<AudioSource>();
		for (int i = 0; i < sources.Length; i++)
		{
			if (Instance == null || sources[i] != Instance.m_music)
			{
				sources[i].mute = !p_on;
			}
		}
	}
}
