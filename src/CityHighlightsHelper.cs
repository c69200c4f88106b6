/*
 * Shows at most one of four highlight objects, chosen from CurrentType. Every highlight is hidden
 * on Awake and OnDisable, and OnEnable reapplies the type, so a type set while inactive takes
 * effect on enable. While the object is active, callers must call UpdateHighlight after changing
 * CurrentType.
 */
using UnityEngine;

public class CityHighlightsHelper : MonoBehaviour
{
    public enum HighlightType
    {
        /// <summary>
        /// None maps to no object in UpdateHighlight, so all four highlights stay hidden.
        /// </summary>
        None = 0,
        Neutral = 1,
        Bonus = 2,
        Passed = 3,
        Gold = 4
    }

    public HighlightType CurrentType { get; set; }
    public GameObject NeutralGO;
    public GameObject BonusGO, PassedGO, GoldGO;

    private void Awake()
    {
        DisableHighlights();
    }

    private void OnEnable()
    {
        UpdateHighlight();
    }

    private void OnDisable()
    {
        DisableHighlights();
    }

    public void UpdateHighlight()
    {
        GameObject itemToActivate = null;
        switch (CurrentType)
        {
            case HighlightType.Neutral:
                itemToActivate = NeutralGO;
                break;
            case HighlightType.Bonus:
                itemToActivate = BonusGO;
                break;
            case HighlightType.Passed:
                itemToActivate = PassedGO;
                break;
            case HighlightType.Gold:
                itemToActivate = GoldGO;
                break;
        }

        // Everything is cleared first so only the chosen highlight stays visible, even after
        // several type changes.
        DisableHighlights();
        if (itemToActivate != null)
            itemToActivate.SetActive(true);
    }

    private void DisableHighlights()
    {
        // All four references must be assigned; a missing one throws here, and that also breaks
        // Awake and OnDisable.
        NeutralGO.SetActive(false);
        BonusGO.SetActive(false);
        PassedGO.SetActive(false);
        GoldGO.SetActive(false);
    }
}
