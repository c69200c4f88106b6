/*
 * Holds the prefabs and tuning assets assigned in the inspector for the player car, the rival cars
 * and general game elements, and exposes them read-only through one static instance. Awake claims
 * that instance, removes duplicate components, and calls CreatePool on the two collision particle
 * prefabs. OnDestroy releases the instance so that a later mapper can register. Other code, such
 * as CarCollidable, reads its collision data through these properties.
 */
using UnityEngine;

/// <summary>
/// Awake and OnDestroy also run in the editor, so Instance is set and CreatePool is called outside
/// play mode too.
/// </summary>
[ExecuteInEditMode]
public class ResourceMapper : MonoBehaviour
{
    /// <summary>
    /// Serializable, so the three minimap prefabs show up and are assigned as one grouped field in
    /// the inspector.
    /// </summary>
    [System.Serializable]
    public struct MinimapPrefabList
    {
        public GameObject PlayerPrefab;
        public GameObject EnemyPrefab;
        public GameObject FirstPlacePrefab;
    }

    /// <summary>
    /// Serializable grouping for the two collision particle prefabs, which are the ones pooled in
    /// Awake.
    /// </summary>
    [System.Serializable]
    public struct ParticlePrefabs
    {
        public GameObject FrontalCollisionParticle;
        public GameObject LateralCollisionParticle;
    }

    [SerializeField, Header("Player"), CarModel("Assets/Data/Gameplay/Models/CarModelDataList_asset.asset")]
    private GameObject m_playerStartingCar;
    [SerializeField]
    private CarData m_basePlayerData;
    [SerializeField]
    private CarMotorSoundsDataList m_motorSoundsData;
    [SerializeField]
    private DriftFrictionData m_driftFrictionData;
    [SerializeField]
    private SlopeEngineData m_baseSlopeEngineData;
    /// <summary>
    /// Read by CarCollidable.Initialize when the car's view is a player view.
    /// </summary>
    [SerializeField]
    private CollisionData m_playerCollisionData;

    [SerializeField, Header("Enemies")]
    private Transform m_enemyCarPrefab;
    [SerializeField]
    private GameObject m_enemyDebugPrefab;
    /// <summary>
    /// Read by CarCollidable.Initialize when the car's view is a rival view.
    /// </summary>
    [SerializeField]
    private CollisionData m_enemyCollisionData;
    /// <summary>
    /// Rival cars get nitro tuning that is kept apart from the basic nitro data used elsewhere.
    /// </summary>
    [SerializeField]
    private NitroEngineData m_enemyNitroData;

    [SerializeField, Header("General")]
    private CarModelDataList m_carModelList;
    [SerializeField]
    private NitroEngineData m_basicNitroData;
    [SerializeField]
    private GameObject m_imageFlasherPrefab;
    [SerializeField]
    private GameObject m_creditsPrefab;
    [SerializeField]
    private MinimapPrefabList m_minimapPrefabs;
    [SerializeField]
    private ParticlePrefabs m_particlePrefabs;

    /// <summary>
    /// Set by the first mapper to wake; any later mapper destroys its own component and never takes
    /// this slot.
    /// </summary>
    public static ResourceMapper Instance;

    public CarData BasePlayerData
    {
        get
        {
            return m_basePlayerData;
        }
    }

    public CarMotorSoundsDataList MotorSoundsData
    {
        get
        {
            return m_motorSoundsData;
        }
    }


    public GameObject PlayerStartingCar
    {
        get
        {
            return m_playerStartingCar;
        }
    }

    public Transform EnemyCarPrefab
    {
        get
        {
            return m_enemyCarPrefab;
        }
    }
    public CarModelDataList CarModelList
    {
        get
        {
            return m_carModelList;
        }
    }
    public NitroEngineData BaseNitroData
    {
        get
        {
            return m_basicNitroData;
        }
    }
    public NitroEngineData EnemyNitroData
    {
        get
        {
            return m_enemyNitroData;
        }
    }
    public SlopeEngineData BaseSlopeEngineData
    {
        get
        {
            return m_baseSlopeEngineData;
        }
    }

    public DriftFrictionData DriftFrictionData
    {
        get
        {
            return m_driftFrictionData;
        }
    }

    /// <summary>
    /// The struct is returned by value, so callers get a copy and cannot reassign the prefabs
    /// stored here.
    /// </summary>
    public MinimapPrefabList MinimapPrefabs
    {
        get
        {
            return m_minimapPrefabs;
        }
    }

    public GameObject EnemyDebugInfoPrefab
    {
        get
        {
            return m_enemyDebugPrefab;
        }
    }

    public GameObject ImageFlasherPrefab
    {
        get
        {
            return m_imageFlasherPrefab;
        }
    }

    public CollisionData PlayerCollisionData
    {
        get
        {
            return m_playerCollisionData;
        }
    }

    public CollisionData EnemyCollisionData
    {
        get
        {
            return m_enemyCollisionData;
        }
    }

    /// <summary>
    /// Also returned as a copy of the struct, so the pooled prefabs cannot be swapped out through
    /// this property.
    /// </summary>
    public ParticlePrefabs Particles
    {
        get
        {
            return m_particlePrefabs;
        }
    }

    private void Awake()
    {
        // A duplicate removes only its own component and leaves its GameObject in place; the early
        // return stops it from pooling the particles a second time.
        if (Instance != null && Instance != this)
        {
            Destroy(this);
            return;
        }
        Instance = this;

        m_particlePrefabs.FrontalCollisionParticle.CreatePool();
        m_particlePrefabs.LateralCollisionParticle.CreatePool();
    }

    private void OnDestroy()
    {
        // Cleared only when this object is the registered instance, so destroying a rejected
        // duplicate leaves the live mapper in place.
        if(Instance == this)
        {
            Instance = null;
        }
    }
}
