using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The component will be placed on a text object (eg. 1st, 2nd or 3rd) in order to change its text.
/// </summary>

public class PositionSuffixView : MonoBehaviour
{
	private Text m_text;

	public void FindTextReference()
	{
		this.m_text = gameObject.GetComponent<Text>();
	}

	/// <summary>
	/// Updates the text with the Suffix based on the Race Position (int).
	/// </summary>
	/// <param name="p_position">Player Race Position.</param>
	public void UpdateText(int p_position)
	{
		m_text.text = HudController.GetOrdinal(p_position);
	}

	/// <summary>
	/// Updates the text with the Suffix, directly from its Text Field.
	/// </summary>
	public void UpdateText(string p_ordinal)
	{
		if (m_text != null)
			m_text.text = p_ordinal;
		else
			Debug.Log("No text found on " + this.transform.GetHierarchyNames(3));
	}
}
