/*
 * SetState swaps between the on and off icons and drives the same clip in opposite directions:
 * backward when on, forward when off.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleHighlightHelper : MonoBehaviour
{
    public GameObject IconOnGO;
    public GameObject IconOffGO;

    public string ClipName = "slider_toggle_1";

    private UIAnimationComponent m_animComponent;

    /// <summary>
    /// Fetched from this GameObject on first use and then cached for later calls.
    /// </summary>
    private UIAnimationComponent AnimComponent
    {
        get
        {
            if (m_animComponent == null)
            {
                m_animComponent = GetComponent<UIAnimationComponent>();
            }

            return m_animComponent;
        }
    }

    public void SetState(bool p_isOn)
    {
        IconOnGO.SetActive(p_isOn);
        IconOffGO.SetActive(!p_isOn);

        if (p_isOn)
        {
            AnimComponent.PlayBackward1x(ClipName);
        }
        else
        {
            AnimComponent.PlayForward1x(ClipName);
        }
    }
}
