/*
 * Runs once in Start and resizes this RectTransform to the reference's width while keeping its own
 * height-to-width ratio; for example, 200×100 (ratio 0.5) against an 800-wide reference becomes
 * 800×400. Without a reference nothing changes.
 */
using UnityEngine;

public class CroppedStretchHelper : MonoBehaviour
{
    public RectTransform ReferenceTransform;

    private RectTransform m_rectTransform;
	
    void Start()
    {
        m_rectTransform = GetComponent<RectTransform>();
        UpdateStretch();
    }

    void UpdateStretch()
    {
        if (ReferenceTransform == null)
        {
            return;
        }

        var currentSize = m_rectTransform.sizeDelta;
        float currentRatio = currentSize.y / currentSize.x;

        var deltaSizeNew = ReferenceTransform.sizeDelta;
        deltaSizeNew.x = ReferenceTransform.sizeDelta.x;
        deltaSizeNew.y = deltaSizeNew.x * currentRatio;

        m_rectTransform.sizeDelta = deltaSizeNew;
    }
}
