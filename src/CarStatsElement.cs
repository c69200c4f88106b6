/*
 * One stat of the car selection screen. The car's values and the installed upgrades' values come
 * as lists indexed by UpgradeType; the element takes the entries of its own stat and shows their
 * sum.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CarStatsElement : MonoBehaviour
{
    [SerializeField]
    private UpgradeType m_stat = UpgradeType.MaxSpeed;

    [SerializeField]
    protected Text m_txtInfo;

    protected float m_carValue;
    protected float m_combinedUpgradeValue;

    public virtual void SetElement(List<float> p_carValues, List<float> p_upgradeValues)
    {
        m_carValue = p_carValues[(int)m_stat];
        m_combinedUpgradeValue = p_upgradeValues[(int)m_stat];
        m_txtInfo.text = (m_carValue + m_combinedUpgradeValue).ToString("0.0");
    }
}
