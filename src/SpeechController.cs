/*
 * Shows in-race speech lines for the player's car in a speech view. Overtakes, reaching first
 * place, nitro use, failed nitro, collisions and a timed loop all trigger them. Initialize
 * subscribes to game and car events, fills one pool of keys per speech type and starts the random
 * loop. Every trigger goes through DisplayMessage, which checks the settings, the view, the delay,
 * the pool and a chance roll before DoDisplayMessage draws a key and removes it from the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpeechController : BaseController
{	
	/// <summary>
	/// Each value keys a pool in m_availableSpeechKeys, and its name becomes part of the speech
	/// key.
	/// </summary>
	public enum SpeechType
	{
		random 			= 0,
		nitro 			= 1,
		out_of_nitros 	= 2,
		crash 			= 3,
		overtake 		= 4,
		first_place 	= 5
	}
	
	public enum SpeechSide : int
	{
		Left 	= 0,
		Right 	= 1	
	}
	
	/// <summary>
	/// Number of numbered variants built per type; out_of_nitros and first_place get a single
	/// unnumbered key.
	/// </summary>
	public const int NITRO_SPEECH_COUNT 	= 2;
	public const int CRASH_SPEECH_COUNT 	= 3;
	public const int OVERTAKE_SPEECH_COUNT 	= 3;
	public const int RANDOM_SPEECH_COUNT 	= 5;
	
	/// <summary>
	/// Keys in this list are shown on the right side and all other keys on the left.
	/// </summary>
	[SerializeField]
	private List<string> m_rightSpeechKeys;
	
	[Header("Intervals")]
	[SerializeField]
	private float m_minDelayBetweenSpeeches = 4f;
	[SerializeField]
	private float m_secondsBetweenRandomSpeeches = 10f;
	
	[Header("Speech Chances")]
	[Range(0,1)][SerializeField]
	private float m_nitroChance = 0.3f;
	[Range(0,1)][SerializeField]
	private float m_outOfNitroChance = 1.0f;
	[Range(0,1)][SerializeField]
	private float m_crashChance = 0.1f;
	[Range(0,1)][SerializeField]
	private float m_overtakeChance = 0.1f;
	[Range(0,1)][SerializeField]
	private float m_firstPlaceChance = 0.3f;
	[Range(0,1)][SerializeField]
	private float m_randomChance = 0.08f;
    
    HashSet<string> m_rightSpeechHash;
    HashSet<string> m_saidSpeeches;
	
	/// <summary>
	/// One pool per type. Keys are removed once shown, so each line plays at most once after
	/// Initialize.
	/// </summary>
	Dictionary<SpeechType, List<string>> m_availableSpeechKeys;
	
	/// <summary>
	/// Starts at 0, so no speech can show until TimeManager.time reaches the minimum delay.
	/// </summary>
	float m_lastSpeechTime;
	
	protected override string m_path
	{
		get 
		{
			return UIManager.ViewPath.SpeechView;
		}
	}
	
	protected SpeechView m_view
	{
		get 
		{
			return base.m_view as SpeechView;
		}
	}
	
	/// <summary>
	/// Needs RRApplication's Game and PlayerCar to exist, because it subscribes to their events and
	/// reads the car model id for the keys.
	/// </summary>
	public void Initialize()
	{
		m_rightSpeechHash = new HashSet<string>(m_rightSpeechKeys);
		
		m_availableSpeechKeys = new Dictionary<SpeechType, List<string>>();
		
		// An empty list is made for every enum value, so later dictionary lookups never miss a
		// key.
		System.Array types = System.Enum.GetValues( typeof(SpeechType));
		
		foreach( SpeechType type in types)
		{
			m_availableSpeechKeys[type] = new List<string>();
		}
		
		RRApplication.Instance.Game.OnOvertake					+= HandleOnOvertake;
		RRApplication.Instance.Game.onPlayerChangePosition		+= HandlePlayerPositionChange;		
		
		RRApplication.Instance.Game.PlayerCar.OnNitro 			+= HandleOnNitro;
		RRApplication.Instance.Game.PlayerCar.OnNitroFail 		+= HandleOnOutOfNitro;
	
		RRApplication.Instance.Game.PlayerCar.OnCarCollision	+= HandleCrash;
	
		InitializeKeyList( m_availableSpeechKeys[SpeechType.nitro], 			SpeechType.nitro, 			NITRO_SPEECH_COUNT );
		InitializeKeyList( m_availableSpeechKeys[SpeechType.crash], 			SpeechType.crash, 			CRASH_SPEECH_COUNT );
		InitializeKeyList( m_availableSpeechKeys[SpeechType.overtake], 			SpeechType.overtake, 		OVERTAKE_SPEECH_COUNT );
		InitializeKeyList( m_availableSpeechKeys[SpeechType.random], 			SpeechType.random, 			RANDOM_SPEECH_COUNT );
		InitializeKeyList( m_availableSpeechKeys[SpeechType.out_of_nitros], 	SpeechType.out_of_nitros, 	1 );
		InitializeKeyList( m_availableSpeechKeys[SpeechType.first_place], 	SpeechType.first_place, 	1 );
		
		StartCoroutine( StartRandomSpeech( ));
	}
	
	public SpeechSide GetSpeechSide( string p_key )
	{
		return (m_rightSpeechHash.Contains( p_key )) ? SpeechSide.Right : SpeechSide.Left;
	}
	
	void HandlePlayerPositionChange(int p_position)
	{
		if( p_position == 1 )
		{
			DisplayMessage(SpeechType.first_place);
		}
	}
		
	void HandleCrash()
	{
		DisplayMessage( SpeechType.crash );
	}
	
	IEnumerator StartRandomSpeech()
	{
		while(true)
		{
			yield return new WaitForSeconds(m_secondsBetweenRandomSpeeches);
			// Random lines play only while the player's car is accelerating; the loop runs until
			// the component stops its coroutines or is destroyed.
			if (RRApplication.Instance != null && RRApplication.Instance.Game.PlayerCar.IsAccelerating)
			{
				DisplayMessage(SpeechType.random);	
			}
		}
	}

    void HandleOnOvertake()
	{
		DisplayMessage(SpeechType.overtake);
	}
	
	void HandleOnNitro( int p_numbersLeft )
	{
		DisplayMessage(SpeechType.nitro);
	}
	
	void HandleOnOutOfNitro()
	{
		DisplayMessage(SpeechType.out_of_nitros);		
	}	
			
	/// <summary>
	/// Any failed check drops the trigger; nothing is queued for later.
	/// </summary>
	void DisplayMessage( SpeechType p_speechType )
	{
		if( !UserProfilePersistence.Instance.UserProfile.SpeechOn || RRApplication.Instance.Game.HasResultShown)
		{
			return;
		}
		
		if( m_view.IsShowingMessage )
		{
			return;
		}
		
		// For example, with the default 4 seconds and a speech shown at 12 seconds, every trigger
		// before 16 seconds is ignored.
		if( (TimeManager.time - m_lastSpeechTime) < m_minDelayBetweenSpeeches )
		{
			return;
		}
		
		// The pool is checked before the roll, so an empty pool never picks from an empty list.
		if( HasSpeechesLeft( p_speechType ) && Random.value <= GetSpeechChance(p_speechType))
		{
			DoDisplayMessage( p_speechType );
		}
	}
	
	void DoDisplayMessage( SpeechType p_speechType )
	{
		string speech = GetSpeechKey( p_speechType );
		
		// The time is recorded only when a speech is actually shown, so failed rolls do not reset
		// the delay.
		m_lastSpeechTime = TimeManager.time;
		
		m_view.DisplayMessage( speech ); 
	}
	
	float GetSpeechChance( SpeechType p_speechType )
	{
		switch( p_speechType )
		{
			case SpeechType.random:
				return m_randomChance;
			
			case SpeechType.nitro:
				return m_nitroChance;
				
			case SpeechType.out_of_nitros:
				return m_outOfNitroChance;
				
			case SpeechType.crash:
				return m_crashChance;
				
			case SpeechType.overtake:
				return m_overtakeChance;
			
			case SpeechType.first_place:
				return m_firstPlaceChance;
		}
		
		// Any type without a chance logs a message and returns 0, so its speech almost never
		// shows.
		Debug.Log( "[SpeechController] Speech chance not set for " + p_speechType );
		
		return 0;
	}
	
	/// <summary>
	/// Random.Range with int arguments excludes the upper bound, so any index in the list can be
	/// drawn. The list must not be empty, which DisplayMessage ensures.
	/// </summary>
	string GetSpeechKey( SpeechType p_speechType )
	{	
		List<string> options = m_availableSpeechKeys[p_speechType];
		
		int index = Random.Range( 0, options.Count );
		
		string key = options[index];
		
		options.RemoveAt( index );
		
		return key;
	}
	
	bool HasSpeechesLeft( SpeechType p_speechType )
	{
		return m_availableSpeechKeys[p_speechType].Count > 0;
	}

	void InitializeKeyList( List<string> p_keyList, SpeechType p_speechType, int p_valueCount )
	{		
		string carModelId = RRApplication.Instance.Game.PlayerCar.PlayerView.CarModelId;
		
		// Variant numbers start at 1, so a count of 3 builds keys numbered 1 to 3.
		for( int index = 1; index <= p_valueCount; index++ )
		{		
			p_keyList.Add( BuildSpeechString( p_speechType, carModelId, index ) );
		}
	}

	/// <summary>
	/// For crash, car fury and index 2 this builds speech_fury_crash2; for out_of_nitros it builds
	/// speech_fury_out_of_nitros with no number.
	/// </summary>
	string BuildSpeechString(SpeechType p_speechType, string p_carId, int p_speechIndex)
	{
		string speechId = null;

		switch (p_speechType)
		{
		case SpeechType.out_of_nitros:
		case SpeechType.first_place:
			speechId = p_speechType.ToString();
			break;
		default:
			speechId = string.Format("{0}{1}", p_speechType.ToString(), p_speechIndex);
			break;
		}

		return string.Format("speech_{0}_{1}", p_carId, speechId);
	}
		
	/// <summary>
	/// Unsubscribes step by step so a missing application, game or car stops the cleanup at that
	/// point; game events are removed even when the car is already gone.
	/// </summary>
	void OnDestroy()
	{
		if( RRApplication.Instance == null )
		{
			return;
		}
		
		if( RRApplication.Instance.Game == null )
		{
			return;
		}
		
		RRApplication.Instance.Game.OnOvertake 					-= HandleOnOvertake;
		RRApplication.Instance.Game.onPlayerChangePosition		-= HandlePlayerPositionChange;		
			
		if( RRApplication.Instance.Game.PlayerCar == null )
		{
			return;
		}
		
		RRApplication.Instance.Game.PlayerCar.OnNitro 			-= HandleOnNitro;
		RRApplication.Instance.Game.PlayerCar.OnNitroFail 		-= HandleOnOutOfNitro;
		RRApplication.Instance.Game.PlayerCar.OnCarCollision	-= HandleCrash;
	}

    /// <summary>
    /// The first call for a key records it and returns false, and later calls return true. This set
    /// is separate from the speech pools.
    /// </summary>
    public bool HasSaidSpeech(string p_key)
    {
        if (m_saidSpeeches == null)
        {
            m_saidSpeeches = new HashSet<string>();
        }

        if (!m_saidSpeeches.Contains(p_key))
        {
            m_saidSpeeches.Add(p_key);
            return false;
        }
        else
            return true;
    }
	

}
