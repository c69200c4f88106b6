/*
 * Holds an array of Unity key codes on a component, never assigned here.
 */
using UnityEngine;

public class InputMapping : MonoBehaviour {

	private KeyCode[] m_inputMapping;
}
