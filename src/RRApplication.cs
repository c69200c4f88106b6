/*
 * Scene-wide singleton that creates and exposes the game's managers and drives start-up. Awake
 * claims the static Instance, builds every manager as a component through ComponentFactory, and
 * subscribes to the spline manager's bake event. The rest of start-up waits for that event, then
 * runs grid, player, enemy, game and speech setup in order and raises onInitializationComplete
 * once. ExecuteInEditMode makes Awake run in the editor as well, so play-only work is guarded by
 * Application.isPlaying. OnConfirmationClick resets time and loads the game or map scene.
 */
using Holoville.HOTween;
using RetroRacer.Utils;
using System;
using UnityEngine;
[ExecuteInEditMode]
public class RRApplication : MonoBehaviour
{
    public Action onInitializationComplete;
    public static RRApplication Instance;
    /// <summary>
    /// Passed to Application.targetFrameRate in Awake; -1 is Unity's platform default.
    /// </summary>
    public int TargetFrameRate = -1;
    public GridPositioningCalulator GridPositioner
    {
        get;
        private set;
    }
    public RubberBandingManager RubberBanding
    {
        get;
        private set;
    }
    public GlobalConfiguration Configuration
    {
        get;
        private set;
    }
    public CarModelManager CarModelManager
    {
        get;
        private set;
    }
    public RaceDataManager RaceDataManager
    {
        get;
        private set;
    }
    public EnvironmentManager Environment
    {
        get;
        private set;
    }
    public EnemyCarManager EnemyCars
    {
        get;
        private set;
    }
    public ResourceMapper Resources
    {
        get;
        private set;
    }
    public UpgradeManager Upgrades
    {
        get;
        private set;
    }
    public SplineManager Spline
    {
        get;
        private set;
    }
    public ObjectPool PropPool
    {
        get;
        private set;
    }
    public AudioManager Audio
    {
        get;
        private set;
    }
    public InputHandler Input
    {
        get;
        private set;
    }
    public LevelManager Level
    {
        get;
        private set;
    }
    public TrackManager Track
    {
        get;
        private set;
    }
    public GameManager Game
    {
        get;
        private set;
    }
    public UIManager UI
    {
        get;
        private set;
    }
    public UIInitializationHelper UIInitHelper
    {
        get;
        private set;
    }
    public CameraModeController CameraMode
    {
        get;
        private set;
    }
    public bool Initialized
    {
        get;
        private set;
    }
    private void Awake()
    {
        if (RRApplication.Instance != null)
        {
            // Destroy(this) removes only this duplicate component, leaving its GameObject and the
            // existing Instance untouched.
            UnityEngine.Object.Destroy(this);
            return;
        }
        RRApplication.Instance = this;
        this.CreateManagers();
        Application.targetFrameRate = this.TargetFrameRate;
        // The heart activation is hooked only when the current UTC time is past a fixed cutoff.
        if (DateTime.UtcNow > new DateTime(2015, 10, 28))
        {
            this.onInitializationComplete += this.ActivateEasterEgg;
        }
    }
    private void ActivateEasterEgg()
    {
        // Unsubscribes itself, though InitializeAfterBake also clears the delegate after invoking
        // it.
        this.onInitializationComplete -= this.ActivateEasterEgg;
        Transform heart = this.UI.IngameUITransform.FindChild("EasterEggHeart");
        // The heart is shown only in one named scene, compared case-insensitively, and only if
        // that child exists under the in-game UI.
        if (Application.loadedLevelName.Equals("san_francisco_01", StringComparison.InvariantCultureIgnoreCase) && heart != null)
        {
            heart.gameObject.SetActive(true);
        }
    }
    private void OnDestroy()
    {
        // Cleared only by the registered instance, so a destroyed duplicate cannot null out the
        // live singleton.
        if (RRApplication.Instance == this)
        {
            RRApplication.Instance = null;
        }
    }
    private void CreateManagers()
    {
        // An existing AudioManager.Instance is reused before a new one is created.
        this.Audio = (AudioManager.Instance ?? ComponentFactory<AudioManager>.Get(base.transform));
        this.Game = ComponentFactory<GameManager>.Get(base.transform);
        this.PropPool = ComponentFactory<ObjectPool>.Get(base.transform);
        this.Track = ComponentFactory<TrackManager>.Get(base.transform);
        this.UI = ComponentFactory<UIManager>.Get(base.transform);
        this.EnemyCars = ComponentFactory<EnemyCarManager>.Get(base.transform);
        this.Spline = ComponentFactory<SplineManager>.Get(base.transform);
        this.Input = ComponentFactory<InputHandler>.Get(base.transform);
        this.Configuration = ComponentFactory<GlobalConfiguration>.Get(base.transform);
        this.RaceDataManager = ComponentFactory<RaceDataManager>.Get(base.transform);
        this.CarModelManager = ComponentFactory<CarModelManager>.Get(base.transform);
        this.RubberBanding = ComponentFactory<RubberBandingManager>.Get(base.transform);
        this.Level = ComponentFactory<LevelManager>.Get(base.transform);
        this.Environment = ComponentFactory<EnvironmentManager>.Get(base.transform);
        this.Upgrades = ComponentFactory<UpgradeManager>.Get(base.transform);
        this.Resources = ComponentFactory<ResourceMapper>.Get(base.transform);
        this.CameraMode = ComponentFactory<CameraModeController>.Get(base.transform);
        this.UIInitHelper = ComponentFactory<UIInitializationHelper>.Get(base.transform);
        // A plain object rather than a component, initialized later in InitializeAfterBake.
        this.GridPositioner = new GridPositioningCalulator();
        if (Application.isPlaying)
        {
            // Guarded because ExecuteInEditMode also runs Awake outside play mode.
            this.EnemyCars.InitSplineCars();
        }
        // All remaining start-up is deferred to this event, so Initialized stays false until a
        // curve has been baked.
        this.Spline.onCurveFinishedBaking += this.InitializeAfterBake;
    }
    internal void InitializeAfterBake(BakedCurve p_curve)
    {
        // Grid positioning is initialized before the player car and enemies, and the game starts
        // only after both are initialized.
        this.GridPositioner.Initialize();
        this.Game.InitializePlayerCar();
        this.EnemyCars.Initialize();
        this.Game.StartGame();
        this.UI.Speech.Initialize();
        this.onInitializationComplete.SafeCall();
        // Cleared after invoking so each handler added before this point runs once; Initialized is
        // set last, after all handlers.
        this.onInitializationComplete = null;
        this.Initialized = true;
    }
    internal void OnConfirmationClick(ConfirmationType p_type)
    {
        // Time is reset for every confirmation type; only Retry and Quit also end the current game
        // and load a scene, Retry the game scene and Quit the map.
        TimeManager.Reset();
        switch (p_type)
        {
            case ConfirmationType.Retry:
                this.Game.RetryOrQuitGame();
                LoadingManager.LoadScene(EProjectScene.Game, 0f, false);
                break;
            case ConfirmationType.Quit:
                this.Game.RetryOrQuitGame();
                LoadingManager.LoadScene(EProjectScene.Map, 0f, false);
                break;
        }
    }
}
