/*
 * Shakes the object each frame with a random pitch and roll tilt that grows with Speed, and levels
 * it when Speed is zero or less.
 */
using UnityEngine;

public class CarFeedback : MonoBehaviour {

	public float Intensity = 10;

	[HideInInspector]
	public float Speed;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Speed is capped at 60, so with Intensity 10 the tilt range tops out at 60 * 0.01 = 0.6
		// degrees either way.
		float rot = Mathf.Min(Speed, 60) * (Intensity / 1000f);
		if(rot > 0)
			transform.localRotation = Quaternion.Euler(new Vector3(Random.Range(-rot, rot), 0, Random.Range(-rot, rot)));
		else
			transform.localRotation = Quaternion.identity;
	}
}
