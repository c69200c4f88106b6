/*
 * Mirrors the sibling Toggle's isOn onto Target while FacebookManager reports a login; when not
 * logged in, Target is hidden whatever the toggle says.
 */
using UnityEngine;
using UnityEngine.UI;

public class RaceToggleHelper : MonoBehaviour
{
    public GameObject Target;

    private Toggle m_toggle;
	
    void Awake ()
    {
        m_toggle = gameObject.GetComponent<Toggle>();
    }

    public void OnToggle()
    {
        // if the Facebook tab is displayed only if the player is logged in
        if (FacebookManager.Instance.IsLoggedIn)
        {
            Target.SetActive(m_toggle.isOn);
        }
        else
        {
            Target.SetActive(false);
        }
    }
}
