/*
 * Finds the two tire bounds notifiers under this object and sorts them into left and right by the
 * sign of their parent's local x. Each notifier's curb and dirt changes are relayed through
 * onTireChanged. The last state of each side is cached in the four flags so subclasses can replay
 * it with TriggerEvents, and subclasses override HandleTireChange to react per side using the
 * notifier's parent transform. Initialize must be called first, since the properties stay null
 * until then.
 */
using UnityEngine;
using System;

public class TireBoundsListener : MonoBehaviour {


    /// <summary>
    /// Carries the curb and dirt flags but not which side changed.
    /// </summary>
    public System.Action<bool, bool> onTireChanged;

    public TireBoundsNotifier LeftTireNotifier { get; private set; }
    public TireBoundsNotifier RightTireNotifier { get; private set; }

    public Transform LeftParent { get; private set; }
    public Transform RightParent { get; private set; }

    protected bool m_leftCurbEnter;
    protected bool m_leftDirtEnter;
    protected bool m_rightCurbEnter;
    protected bool m_rightDirtEnter;

    public virtual void Initialize() {

        // Notifiers must be found before their parents are read and before subscribing; Init runs
        // last, after the handlers are attached.
        FindBoundsNotifiers();
        FindParticleParents();
        ListenToNotifiers();
        InitializeNotifiers();
    }

    private void InitializeNotifiers() {
        LeftTireNotifier.Init();
        RightTireNotifier.Init();
    }

    protected void ListenToNotifiers() {
        LeftTireNotifier.onTireChanged += HandleLeftTireChange;
        RightTireNotifier.onTireChanged += HandleRightTireChange;
    }

    protected virtual void OnDestroy() {
        LeftTireNotifier.onTireChanged -= HandleLeftTireChange;
        RightTireNotifier.onTireChanged -= HandleRightTireChange;
    }

    public void SetCenterOfTrack(float p_x) {
        LeftTireNotifier.CenterOfTheTrack = p_x;
        RightTireNotifier.CenterOfTheTrack = p_x;
    }

    protected void TriggerEvents() {
        TriggerEvents(m_leftCurbEnter, m_leftDirtEnter, m_rightCurbEnter, m_rightDirtEnter);
    }

    protected void TriggerEvents(bool p_leftCurb, bool p_leftDirt, bool p_rightCurb, bool p_rightDirt) {
        HandleLeftTireChange(p_leftCurb, p_leftDirt);
        HandleRightTireChange(p_rightCurb, p_rightDirt);
    }

    private void HandleLeftTireChange(bool p_curbEnter, bool p_dirtEnter) {
        m_leftCurbEnter = p_curbEnter;
        m_leftDirtEnter = p_dirtEnter;

        HandleTireChange(LeftParent, p_curbEnter, p_dirtEnter);
    }

    private void HandleRightTireChange(bool p_curbEnter, bool p_dirtEnter) {
        m_rightCurbEnter = p_curbEnter;
        m_rightDirtEnter = p_dirtEnter;

        HandleTireChange(RightParent, p_curbEnter, p_dirtEnter);
    }
    
    protected virtual void HandleTireChange(Transform p_parent, bool p_curbEnter, bool p_dirtEnter) {
        onTireChanged.SafeCall(p_curbEnter, p_dirtEnter);
    }

    protected void FindParticleParents() {
        LeftParent = LeftTireNotifier.transform.parent;
        RightParent = RightTireNotifier.transform.parent;
    }

    protected void FindBoundsNotifiers() {
        TireBoundsNotifier[] tireNotifiers = gameObject.GetComponentsInChildren<TireBoundsNotifier>();
        foreach(TireBoundsNotifier tireNotifier in tireNotifiers) {
            // A parent at x = 0 is assigned to neither side, and if several notifiers are on one
            // side, the last one found wins.
            if (tireNotifier.transform.parent.localPosition.x < 0) {
                LeftTireNotifier = tireNotifier;
            }
            if (tireNotifier.transform.parent.localPosition.x > 0) {
                RightTireNotifier = tireNotifier;
            }
        }
        
    }



	
}
