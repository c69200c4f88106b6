/*
 * Rewards element whose good result needs only a fixed count instead of the full total. With the
 * default threshold of 7, earning 7 of 10 counts.
 */
using UnityEngine;

public class FuelRewardsElement : RewardsElement
{
    #region Inspector properties
    [SerializeField]
    private int m_goodResultThreshold = 7;
    #endregion

    #region RewardsElement inherited methods
    public override bool HasEarnedGoodResult()
    {
        return m_earnedAmount >= m_goodResultThreshold;
    }
    #endregion
}
