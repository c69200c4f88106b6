/*
 * Bakes a track spline transform into a BakedCurve, using a MaxCurveBaker found or added on the
 * same GameObject. The result goes to onCurveFinishedBaking subscribers 0.1 s later through a
 * coroutine. Baking happens only in Start and only if a track is already assigned; SetSpline and
 * SetSceneSpline replace the track and trim a duplicated end point without baking.
 * ExecuteInEditMode makes Awake and Start run in the editor too.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class SplineManager : MonoBehaviour
{

	[SerializeField] private Transform m_trackToBake;
	[SerializeField] private bool m_generateAgain;
	[SerializeField] private Transform m_splineParent;

	private BakedCurve m_lastBakedCurve;

	private ICurveBaker m_baker;

	public System.Action<BakedCurve> onCurveFinishedBaking;
	bool m_started;

	#region Properties
	public BakedCurve LastBakedCurve{
		get{ return m_lastBakedCurve; }
	}

	public Transform SplineObject{
		get{return m_trackToBake;}
	}
	#endregion Properties

	#region Mono Override Methods
	private void Awake()
	{
		m_baker = gameObject.GetComponent<MaxCurveBaker>();
		if (m_baker == null){ m_baker = gameObject.AddComponent<MaxCurveBaker>(); }
	}

	private void Start()
	{
		if(m_trackToBake != null)
		{
			GenerateBake();
		}
	}

	#endregion Mono Override Methods

	IEnumerator YieldToBroadcastCurve()
	{
		// The delay lets components that subscribe in their own Start, which may run after this
		// one, still receive the curve.
		yield return new WaitForSeconds(0.1f);
		if (onCurveFinishedBaking != null)
			onCurveFinishedBaking( m_lastBakedCurve );
	}

	private void GenerateBake()
	{
		m_lastBakedCurve = m_baker.Bake(m_trackToBake);

		StartCoroutine( YieldToBroadcastCurve() );
		
	}

	internal void Clear()
	{
		if(m_trackToBake != null)
		{
			Destroy(m_trackToBake.gameObject);
			m_trackToBake = null;
		}
	}

	internal void SetSpline(GameObject p_spline)
	{		
		// The spline prefab is instantiated under the spline parent with its local position and
		// rotation reset.
		m_trackToBake = Instantiate( p_spline ).transform;
		m_trackToBake.transform.parent = m_splineParent;
		m_trackToBake.localPosition = Vector3.zero;
		m_trackToBake.localRotation = Quaternion.identity;
		CheckSplineChildrenDistance();
	}

	private void CheckSplineChildrenDistance()
	{
		// Child points are sorted by name as plain strings, so "P10" comes before "P2". If the
		// first and last are within 0.01 units, the last is removed as a duplicate closing point.
		// At least one child is required, since allList[0] is read.
		Transform[] all = m_trackToBake.GetComponentsInChildren<Transform>();
		List<Transform> allList = new List<Transform>(all);
		allList.Remove(m_trackToBake.transform);
		allList.Sort((Transform a, Transform b) =>
		{
			return a.name.CompareTo(b.name);
		});
		var dist = Vector3.Distance(allList[0].transform.position, allList[allList.Count - 1].transform.position);
		if (dist < 0.01f)
		{
			allList[allList.Count - 1].gameObject.SetActive(false);
			DestroyImmediate(allList[allList.Count - 1].gameObject);
			allList.Remove(allList[allList.Count-1]);
		}
	}

	internal void SetSceneSpline(Transform p_spline)
	{
		m_trackToBake = p_spline;
		CheckSplineChildrenDistance();
	}

	internal Transform GetSpline()
	{
		return m_trackToBake;
	}
}
