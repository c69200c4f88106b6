/*
 * Finds a RaceSelectionView among its children on Awake, unless one is already set, and registers
 * itself as that view's controller.
 */
using com.branevia.retroracers.model.item.game.city;
using UnityEngine;

public class RaceSelectionController : MonoBehaviour
{
    private RaceSelectionView m_view;

    void Awake()
    {
        if (m_view == null)
        {
            m_view = GetComponentInChildren<RaceSelectionView>();
        }
        m_view.Controller = this;
    }

    public void ShowCity(City p_city)
    {
    }
}
