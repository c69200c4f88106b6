/*
 * Follows the map carousel: the active snap target is the cup page the carousel is on or moving
 * to, and the city buttons of a page the carousel leaves are turned off (the world map view turns
 * those of the page it arrives at back on).
 */
using UnityEngine;

public class CityButtonActivator : MonoBehaviour
{
    [SerializeField]
    private ScrollRectSnap m_snap;

    public ScrollRectSnap.SnapTarget ActiveSnapTarget
    {
        get { return m_snap.SnapTargets[m_snap.GetCurrentSnapTargetIndex()]; }
    }

    private void Awake()
    {
        m_snap.OnSnapTargetChange.AddListener(HandleSnapTargetChange);
    }

    private void OnDestroy()
    {
        m_snap.OnSnapTargetChange.RemoveListener(HandleSnapTargetChange);
    }

    private void HandleSnapTargetChange(ScrollRectSnap.SnapTarget p_previous, ScrollRectSnap.SnapTarget p_current)
    {
        if (p_previous != null && p_previous != p_current)
        {
            p_previous.Content.gameObject.SetActive(false);
        }
    }
}
