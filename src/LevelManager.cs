/*
 * Loads a LevelData asset from Resources and hands its spline, gameplay data, environment
 * animation and background textures to the application's subsystems. Load and LoadCurrent both
 * apply the data through SetInfo, and LoadCurrent clears those subsystems first; SetLevelData only
 * stores an asset and copies its minimap values without applying anything.
 */
using UnityEngine;


[ExecuteInEditMode]
public class LevelManager : MonoBehaviour 
{
	[SerializeField]
	private LevelData m_data; 
    public float MinimapScale;
    public float MinimapRotation;
    
	public LevelData Data
	{
		get { return m_data; }
	}

	private string m_path;

	public void Load(string p_level)
	{
		// For example, "a" becomes "LevelData/a_level".
		m_path = string.Format("LevelData/{0}_level", p_level);
		
		// The as cast gives null both for a missing asset and for one of another type, so either
		// case leaves m_data unchanged and logs an error.
		LevelData _data = Resources.Load(m_path) as LevelData;
		if (_data != null)
		{
			m_data = _data;
			SetInfo();
		}
		else
		{
			Debug.LogError(string.Format("Couldn't find LevelData from Resources path={0}", m_path));
		}
	}

	private void SetInfo()
	{
		RRApplication.Instance.Spline.SetSpline(m_data.Spline);
		RRApplication.Instance.RaceDataManager.Data = m_data.GameplayData;
		RRApplication.Instance.Environment.SetAnimation(m_data.EnvironmentAnimationClip);
        RRApplication.Instance.Environment.SetBackground(m_data.DayTexture, m_data.NightTexture, m_data.AlphaTexture);
	}

    public void SetLevelData(LevelData p_data) {
        m_data = p_data;
        MinimapRotation = p_data.MinimapRotation;
        MinimapScale = p_data.MinimapScale;
    }

    public void Clear()
    {
        RRApplication.Instance.Spline.Clear();
        RRApplication.Instance.RaceDataManager.Clear();
        RRApplication.Instance.Environment.Clear();
    }

    public void LoadCurrent()
    {
        if ( m_data != null ) {
            Clear();
            SetInfo();
        }
    }

    internal void SetGameplayData(RaceData gameData) {

    }
}
