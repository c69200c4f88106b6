/*
 * Singleton component that, on Awake, gathers helper components through ComponentFactory and
 * indexes a serialized list of race UI data by race id. Other code reaches it through Instance or
 * the static GetCachedUIData lookup. Start then authenticates with the social service when the
 * profile asks for it, initialises Facebook and requests weather through RaceConditionsMapping.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.branevia.retroracers.model.item.race;
using com.branevia.retroracers.model.item.game.race.ui;

public class RRMap : MonoBehaviour 
{	
	//--------------------------------------------------
	// ATTRIBUTES
	//--------------------------------------------------	
	static RRMap                    m_instance;
	
	public List<RaceUIData>         RaceUIDataCache;
	Dictionary<string, RaceUIData>  m_raceUiDataMap;
	
	//--------------------------------------------------
	// METHODS
	//--------------------------------------------------
	#region "INITIALIZE"
	public static RRMap Instance
	{
		get { return m_instance; }
	}
	
	void Awake ()
	{
		// Make sure we have an instance to work with. Destroy any extra. 
		if (Instance != null)
		{
			// A duplicate destroys only this component, not its GameObject, and skips Initialize,
			// so the first instance keeps its cache.
			GameObject.Destroy(this);
			return;
		}

		m_instance = this;
		Initialize ();
	}

	void OnDestroy ()
	{
		// Only the registered instance clears the static field, so destroying a rejected duplicate
		// leaves it intact.
		if (Instance == this)
		{
			m_instance = null;
		}
	}

	void Initialize () 
	{ 
		// This one is requested with a null parent, while the others are parented to this
		// transform.
		WorldMap = ComponentFactory<WorldMapView>.Get (null); 
		Resources = ComponentFactory<ResourceMapper>.Get (transform);
		Configuration = ComponentFactory<GlobalConfiguration>.Get (transform);
		CameraMode = ComponentFactory<CameraModeController>.Get (transform);
        UIInitHelper = ComponentFactory<UIInitializationHelper>.Get(transform);
        F2PManager = ComponentFactory<F2PManager>.Get(transform);
        
        m_raceUiDataMap = new Dictionary<string, RaceUIData>();
        
        for (int _i = 0; _i < RaceUIDataCache.Count; _i++)
        {
            RaceUIData _data = RaceUIDataCache[ _i ];
            // The race id is the asset name up to "_ui"; for example "r1_ui_data" gives "r1". A
            // name without "_ui" makes IndexOf return -1 and Substring throw, and a repeated id
            // throws in Add.
            string _raceId = _data.name.Substring( 0, _data.name.IndexOf("_ui") );
            
            m_raceUiDataMap.Add( _raceId, _data ); 
        }
    }
	#endregion   
    #region "HELPER METHODS"
    public static RaceUIData GetCachedUIData( string p_raceId)
    {
        // Returns null for unknown ids, and also before Awake runs or after the instance is
        // destroyed.
        if (m_instance == null || !m_instance.m_raceUiDataMap.ContainsKey( p_raceId ) )
        {
            return null;
        }
        
        return m_instance.m_raceUiDataMap[ p_raceId ];
    }
    #endregion
    //--------------------------------------------------
    // PROPERTIES
    //--------------------------------------------------
    #region "PROPERTIES"
    public WorldMapView WorldMap 
	{ 
		get; 
		private set; 
	}
	public ResourceMapper Resources
	{ 
		get; 
		private set; 
	}

	public GlobalConfiguration Configuration
	{
		get;
		private set;
	}

	public CameraModeController CameraMode
	{
		get;
		private set;
	}

    public UIInitializationHelper UIInitHelper
    {
        get;
        private set;
    }

    internal F2PManager F2PManager
    {
        get;
        private set;
    }
    #endregion    
	//--------------------------------------------------
	// LOGIC
	//--------------------------------------------------

	void Start ()
	{
		if (UserProfilePersistence.Instance.UserProfile.ShouldDoSocialLogin)
		{
			SocialManager.Instance.Authenticate (null);
		}
        FacebookManager.Instance.Init();
        RaceConditionsMapping.GetWeather ( null );
	}
}
