/*
 * The rivals of a race. InitSplineCars (play mode, while the managers are created) makes sure the
 * race's level is loaded and creates one rival per entry of the race data's EnemyInfos (none when
 * the configuration turns rivals off): a spline object with its CurvePosition and controller, and
 * a car view on the visible track. Initialize (after the bake) gives each rival its tuning, car
 * model, engine and grid slot (slot 1 is the first rival, in list order), and the race start lets
 * them go. It also answers which rivals are within sight of a spline position.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyCarManager : MonoBehaviour
{
	[SerializeField]
	private EnemyDebugInfo.DebugAttribute m_debugAttributes = (EnemyDebugInfo.DebugAttribute)0xFF;

	private List<EnemyCar> m_enemyCars = new List<EnemyCar>();
	private List<EnemyCarSplineController> m_controllers = new List<EnemyCarSplineController>();
	private List<EnemyCarSplineController> m_carsInSight = new List<EnemyCarSplineController>();

	public List<EnemyCar> EnemyCars
	{
		get { return m_enemyCars; }
	}

	public int EnemyCarCount
	{
		get { return m_enemyCars.Count; }
	}

	public EnemyDebugInfo.DebugAttribute DebugAttributes
	{
		get { return m_debugAttributes; }
	}

	public void InitSplineCars()
	{
		RRApplication application = RRApplication.Instance;
		if (application.RaceDataManager.Data == null)
		{
			// A level already given to the scene's LevelManager goes first; else the race's own.
			if (application.Level.Data != null && application.Level.Data.Spline != null)
			{
				application.Level.LoadCurrent();
			}
			else
			{
				application.Level.Load(StaticData.Race != null ? StaticData.Race.ItemId : Application.loadedLevelName);
			}
		}

		RaceData data = application.RaceDataManager.Data;
		if (data == null || application.Configuration.NoEnemyCars)
		{
			return;
		}

		Transform prefab = application.Resources.EnemyCarPrefab;
		TrackView trackView = FindObjectOfType<TrackView>();
		for (int i = 0; i < data.EnemyInfos.Count; i++)
		{
			GameObject root = prefab != null ? Instantiate(prefab).gameObject : new GameObject();
			root.name = "EnemyCar_" + i;
			root.transform.SetParent(transform, false);

			CurvePosition evaluator = root.GetComponent<CurvePosition>() ?? root.AddComponent<CurvePosition>();
			EnemyCarSplineController controller = root.GetComponent<EnemyCarSplineController>() ?? root.AddComponent<EnemyCarSplineController>();
			EnemyCarTrackView view = root.GetComponentInChildren<EnemyCarTrackView>() ?? new GameObject("EnemyCarView_" + i).AddComponent<EnemyCarTrackView>();
			view.transform.SetParent(trackView != null ? trackView.transform : transform, false);

			EnemyCar car = new EnemyCar(evaluator, data.EnemyInfos[i]);
			car.View = view;
			controller.Setup(car);

			m_enemyCars.Add(car);
			m_controllers.Add(controller);
		}
	}

	public void Initialize()
	{
		RRApplication application = RRApplication.Instance;
		ResourceMapper resources = application.Resources;
		List<SplineEnemyInfo> infos = application.RaceDataManager.Data.EnemyInfos;
		string playerCarId = application.CarModelManager.PlayerCarId;

		for (int i = 0; i < m_enemyCars.Count; i++)
		{
			EnemyCar car = m_enemyCars[i];
			SplineEnemyInfo info = infos[i];

			car.SetBaseData(info.BaseData != null ? info.BaseData : resources.BasePlayerData);
			CarData carData = car.PropertyManager.BaseCarData;
			carData.GroupName = info.GroupName;
			carData.CarId = i;
			carData.GroupColor = info.GroupColor;

			CarModel model = string.IsNullOrEmpty(info.CarModelId) ? PickModel(resources.CarModelList, playerCarId) : resources.CarModelList.GetNamedModel(info.CarModelId);
			car.SetCarModel(model);
			car.SetNitroData(resources.EnemyNitroData);
			car.InitializeEngine();
			car.InitializeModel(model.ModelPrefab);
			car.View.ModelCollidable.SetColliderState(false);

			car.ForceLateralOffset(application.GridPositioner.GetCentralLateralOffset(i + 1));
			car.Evaluator.ReferenceCar = car;
			car.Evaluator.Initialize(application.GridPositioner.GetSplinePercentageForPosition(i + 1, 0f), resources.MinimapPrefabs.EnemyPrefab);

			if (application.Configuration.ShowEnemyDebug && resources.EnemyDebugInfoPrefab != null)
			{
				Instantiate(resources.EnemyDebugInfoPrefab).transform.SetParent(car.View.CarTransform, false);
			}

			m_controllers[i].Begin();
		}

		application.Game.onGameStart += HandleGameStart;
	}

	private void OnDestroy()
	{
		if (RRApplication.Instance != null && RRApplication.Instance.Game != null)
		{
			RRApplication.Instance.Game.onGameStart -= HandleGameStart;
		}
	}

	private void HandleGameStart()
	{
		for (int i = 0; i < m_enemyCars.Count; i++)
		{
			m_enemyCars[i].IsActive = true;
		}
	}

	/// <summary>
	/// A random model, leaving out the ignored ones and the player's own when others remain.
	/// </summary>
	private static CarModel PickModel(CarModelDataList p_list, string p_playerCarId)
	{
		List<CarModel> candidates = new List<CarModel>();
		for (int i = 0; i < p_list.CarModels.Count; i++)
		{
			CarModel model = p_list.CarModels[i];
			if (!p_list.IgnoredCarModelIds.Contains(model.Name) && model.Name != p_playerCarId)
			{
				candidates.Add(model);
			}
		}
		return candidates.Count > 0 ? candidates[Random.Range(0, candidates.Count)] : p_list.GetRandomModel();
	}

	/// <summary>
	/// The rivals whose spline position is between p_positionPercent and p_viewDistance past it.
	/// </summary>
	public List<EnemyCarSplineController> GetCarsInSight(float p_positionPercent, float p_viewDistance)
	{
		m_carsInSight.Clear();
		for (int i = 0; i < m_controllers.Count; i++)
		{
			CurvePosition evaluator = m_controllers[i].Evaluator;
			if (evaluator.IsInitialized && CurvePosition.LoopDistance(p_positionPercent, evaluator.CurrentPercent) <= p_viewDistance)
			{
				m_carsInSight.Add(m_controllers[i]);
			}
		}
		return m_carsInSight;
	}
}
