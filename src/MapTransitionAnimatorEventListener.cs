/*
 * Forwards a FinishedTransition call to the single delegate in OnFinishedTransition. Assigning
 * that field replaces any earlier handler.
 */
using UnityEngine;
using UnityEngine.Events;

public class MapTransitionAnimatorEventListener : MonoBehaviour
{
    #region Events
    public UnityAction OnFinishedTransition;
    #endregion

    #region Public methods
    public void FinishedTransition()
    {
        OnFinishedTransition.SafeCall();
    }
    #endregion
}
