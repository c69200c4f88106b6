/*
 * Turns the object to face world back 0.1 seconds after it is reactivated.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AlwaysFacesBack : MonoBehaviour {

	void PropReactivated() {
		Invoke("SetOrientation", 0.1f);
	}

	void SetOrientation() {
		transform.forward = Vector3.back;
	}
}
