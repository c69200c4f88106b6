using UnityEngine;

public class NitroAnimationController
{
	private const string m_nitroSmokeName = "nitro_smoke";

	private Animation m_animation;

	private string 	m_nitroInName = "nitro_in";
	private string 	m_nitroOutName = "nitro_out";

	private float m_nitroSmokeDelay = 0.5f;

	private float m_lastNitroStop;

	public void InitNitroAnimation(Transform p_model, bool p_isEnemy)
	{
		Transform nitroTransform = p_model.Find("root/sub_root/nitro");
		m_animation = nitroTransform.GetComponent<Animation>();

		if(p_isEnemy)
		{
			m_nitroInName = m_nitroInName + "_enemies";
			m_nitroOutName = m_nitroOutName + "_enemies";
		}
	}

	public void SetNitroOn(bool p_on)
	{
		if(p_on)
		{
			m_animation.Play(m_nitroInName);
		}
		else
		{
			m_animation.Play(m_nitroOutName);
		}
	}

	public void SetNitroSmoke()
	{
		// in case the smoke is played many times in quick succession, it
		// causes everything to freeze and for the smoke to last for the
		// whole nitro duration

		// so we limit smoke replays and instead stop it & start it over again

		if (Time.timeSinceLevelLoad - m_lastNitroStop >= m_nitroSmokeDelay) {
			m_animation.Stop ();
			m_lastNitroStop = Time.timeSinceLevelLoad;
		}

		m_animation.Play(m_nitroSmokeName);
	}
}
