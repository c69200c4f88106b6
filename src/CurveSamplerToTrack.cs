/*
 * Each frame while the sampler is active, sends the track the sampler's current evaluation, its
 * travelled percent and that percent plus the view distance; Start fills in any unassigned
 * references first.
 */
using UnityEngine;

public class CurveSamplerToTrack : MonoBehaviour
{
	// ============ PROTEGIDOS =========

	[SerializeField]
	protected CurveSampler m_sampler;
	// ============ PRIVADOS ===========

	[SerializeField] 
    private TrackManager m_track;


    void Start()
	{
        if (m_track == null)
        {
            m_track = RRApplication.Instance.Track;
        }

		if (m_sampler == null)
			m_sampler = gameObject.GetComponent<CurveSampler> ();
	}

	void Update()
	{
		if (m_sampler.IsActive) 
		{
			float distanceTraveled = m_sampler.Evaluator.GetCurrentPercent ();
			// The range ends the view distance past the travelled percent, so 0.4 travelled with a
			// view distance of 0.1 gives a range of 0.4 to 0.5.
			m_track.SetTrack (m_sampler.CurrentRelativeEvaluation, distanceTraveled, distanceTraveled + m_sampler.GetViewDistance());
		}
	}
}
