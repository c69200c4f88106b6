/*
 * Snaps a horizontal ScrollRect's content to a list of named anchored positions. While dragging,
 * the target index follows the live velocity. On release, the content coasts until its speed drops
 * to the threshold, then a uniformly decelerating tween moves it onto the target and fires change
 * and enter events. Targets are sorted by descending x in Awake, and every index refers to that
 * sorted order; targets added later stay unsorted until SortSnapTargets runs again.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Serialization;

/// <summary>
/// Manager for a ScrollRect that snaps to items position when not dragging.
/// 
/// NOTE : Needs to have a horizontal scrollRect.
/// </summary>
[RequireComponent(typeof(ScrollRect))]
public sealed class ScrollRectSnap :
    MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{

#region Type Declarations

    [System.Serializable]
    public class SnapTarget
    {

        public string          Name;
        /// <summary>
        /// The value the content's anchoredPosition is set to when this target is reached.
        /// </summary>
        public Vector2         Position;
        public Transform       Content;
    }

    /// <summary>
    /// Invoked with the previous target, which may be null, then the new one.
    /// </summary>
    [System.Serializable]
    public class SnapTargetEvent : UnityEvent<SnapTarget, SnapTarget>
    {};

    [System.Serializable]
    public class SnapTargetEnterEvent : UnityEvent<SnapTarget>
    {};

    [System.Serializable]
    public class SnapTargetExitEvent : UnityEvent<SnapTarget>
    {};

#endregion

#region Fields

    [SerializeField]
    private List<SnapTarget>               m_snapTargets;

    [SerializeField]
    [Space(10)]
    private bool                          m_forceFirstSnap = true;

    /// <summary>
    /// When true, the target is the neighbour in the movement direction rather than the nearest
    /// one; see GetNextSnapTargetIndex.
    /// </summary>
    [SerializeField]
    private bool                           m_snapTowardsDirection;
	
    /// <summary>
    /// Coasting ends once the ScrollRect velocity magnitude is at or below this value.
    /// </summary>
    [SerializeField]
    [Space(10)]
    [FormerlySerializedAs("m_snapVelocityThreshold")]
    private float                          m_velocityThreshold = 500f;

    /// <summary>
    /// Minimum starting speed of a snap tween; a faster current scroll speed is used instead.
    /// </summary>
    [SerializeField]
    private float                          m_snapSpeed = 500f;
	
    [SerializeField]
    [Space(10)]
    private SnapTargetEnterEvent           m_onSnapEnter = new SnapTargetEnterEvent();

    [SerializeField]
    private SnapTargetEvent                m_onSnapTargetChange = new SnapTargetEvent();

    [SerializeField]
    private SnapTargetExitEvent            m_onSnapExit = new SnapTargetExitEvent();

    private ScrollRect                     m_scrollRect;
    private RectTransform                  m_contentTransform;

    private int                            m_currentSnapIndex;
    /// <summary>
    /// Starts at -1 so the range checks yield a null previous target until an index has been
    /// recorded.
    /// </summary>
    private int                            m_previousSnapIndex = -1;

    /// <summary>
    /// Update advances whichever phase is set; drag start and the snap methods clear both.
    /// </summary>
    private bool                           m_coasting;
    private bool                           m_snapping;

    private Vector2                        m_snapFrom = Vector2.zero;
    private Vector2                        m_snapTo = Vector2.zero;

    private float                          m_snapVelocity;
    /// <summary>
    /// Includes Mathf.Epsilon so the acceleration formula never divides by zero when the content
    /// already sits on the target.
    /// </summary>
    private float                          m_snapTotalDisplacement;
    private float                          m_snapAcceleration;
    private float                          m_snapDuration;
    private float                          m_snapTime;

    private Vector2                        m_dragDirection = Vector2.zero;

#endregion

#region Properties

    /// <summary>
    /// ReadOnly snapTargets.
    /// </summary>
    public List<SnapTarget> SnapTargets
    {
        get
        {
            return m_snapTargets;
        }
    }

    /// <summary>
    /// Event called when a SnapTarget is reached.
    /// </summary>
    public SnapTargetEnterEvent OnSnapEnter
    {
        get
        {
            return m_onSnapEnter;
        }
    }

    /// <summary>
    /// Event called when the targeted SnapTarget changed.
    /// </summary>
    public SnapTargetEvent OnSnapTargetChange
    {
        get
        {
            return m_onSnapTargetChange;
        }
    }

    /// <summary>
    /// Event called when leaving the snapping area of the current snapTarget.
    /// </summary>
    public SnapTargetExitEvent OnSnapExit
    {
        get
        {
            return m_onSnapExit;
        }
    }

#endregion
    
#region Implementation Of MonoBehaviour

    void Awake()
    {
        m_scrollRect = GetComponent<ScrollRect>();
        m_contentTransform = m_scrollRect.content;

        m_contentTransform.offsetMin = new Vector2(m_contentTransform.offsetMin.x, 0f);
        m_contentTransform.offsetMax = new Vector2(m_contentTransform.offsetMax.x, 0f);

        // Sorting must precede the first snap so index 0 is the target with the largest x.
        SortSnapTargets();

        if(m_forceFirstSnap)
        {
            InstantSnapTo(0);
        }
    }

    void Update()
    {
        if(m_coasting)
        {
            UpdateCoasting();
        }

        if(m_snapping)
        {
            UpdateSnapping();
        }
    }

#endregion

#region Implementation of DragHandler

    public void OnBeginDrag(PointerEventData p_eventData)
    {
        // Don't do anything if the scrolling is disabled (ie scrollView is inside another scrollView).
        if(m_scrollRect.enabled)
        {
            StopCoasting();
            StopSnapping();

            // Exit is raised for the target current at drag start; the index may change as the
            // drag continues.
            m_onSnapExit.Invoke(m_snapTargets[m_currentSnapIndex]);
        }
    }

    public void OnDrag(PointerEventData p_eventData)
    {
        // Don't do anything if the scrolling is disabled (ie scrollView is inside another scrollView).
        if(m_scrollRect.enabled)
        {
            // Only the index is updated while dragging; the ScrollRect still moves the content.
            UpdateNextSnapIndex(m_scrollRect.velocity);
        }
    }

    public void OnEndDrag(PointerEventData p_eventData)
    {
        // Don't do anything if the scrolling is disabled (ie scrollView is inside another scrollView).
        if(m_scrollRect.enabled)
        {
            // The release velocity becomes the direction the index lookup uses on each coasting
            // frame.
            StartCoasting(m_scrollRect.velocity);
        }
    }

#endregion

#region Public API

    public void InstantSnapTo(int p_index)
    {
        // An index that is too high falls back to 0 with a warning, while a negative one is
        // dropped by the check below.
        if(p_index >= m_snapTargets.Count)
        {
            p_index = 0;
            Debug.LogWarning("[ScrollRectSnap] Trying to snap to an unavailable location, snapping to first cup.");
        }

        if (p_index >= 0 && p_index < m_snapTargets.Count)
        {
            m_scrollRect.StopMovement();
            StopCoasting();
            StopSnapping();

            m_previousSnapIndex = m_currentSnapIndex;
            m_currentSnapIndex = p_index;
            m_contentTransform.anchoredPosition = m_snapTargets[p_index].Position;


            // Previous is whatever index was current before the call, so snapping to the current
            // index reports the same target as both previous and new.
            SnapTarget previousSnapTarget = 0 <= m_previousSnapIndex && m_previousSnapIndex < m_snapTargets.Count ? m_snapTargets[m_previousSnapIndex] : null;
            m_onSnapExit.Invoke(previousSnapTarget);

            m_onSnapTargetChange.Invoke(previousSnapTarget, m_snapTargets[m_currentSnapIndex]);
            m_onSnapEnter.Invoke(m_snapTargets[m_currentSnapIndex]);
        }
    }

    /// <summary>
    /// Unknown names resolve to 0 through GetSnapTargetIndex, so they snap to the first target.
    /// </summary>
    public void InstantSnapTo(string p_name)
    {
        InstantSnapTo(GetSnapTargetIndex(p_name));
    }

    public void SnapTo(int p_index)
    {
        // Out-of-range indexes are ignored without a log.
        if (0 <= p_index && p_index < m_snapTargets.Count)
        {
            m_scrollRect.StopMovement();
            StopCoasting();
            StopSnapping();

            m_onSnapExit.Invoke(m_snapTargets[m_currentSnapIndex]);
	
            m_previousSnapIndex = m_currentSnapIndex;
            m_currentSnapIndex = p_index;

            m_dragDirection = m_snapTargets[m_currentSnapIndex].Position-m_contentTransform.anchoredPosition;
		
            // Change and enter events fire later, when UpdateSnapping reaches the end of the
            // tween.
            StartSnapping();
        }
    }

    public void SnapRight()
    {
        if (m_currentSnapIndex + 1 < m_snapTargets.Count)
        {
            SnapTo(m_currentSnapIndex + 1);
        }
    }

    public void SnapLeft()
    {
        if (m_currentSnapIndex - 1 >= 0)
        {
            SnapTo(m_currentSnapIndex - 1);
        }
    }

    /// <summary>
    /// Behaves like SnapRight but returns whether a move started, so callers can react at the end
    /// of the list.
    /// </summary>
    public bool SnapRightCheck()
    {
        if (m_currentSnapIndex + 1 < m_snapTargets.Count)
        {
            SnapTo(m_currentSnapIndex + 1);
            return true;
        }
        return false;
    }

    public bool SnapLeftCheck()
    {
        if (m_currentSnapIndex - 1 >= 0)
        {
            SnapTo(m_currentSnapIndex - 1);
            return true;
        }
        return false;
    }

    public void AddSnapTarget(SnapTarget p_target)
    {
        m_snapTargets.Add(p_target);
    }

    public void SortSnapTargets()
    {
        // Sorts by descending x, so x values -800, 0 and -400 end up at indexes 2, 0 and 1.
        m_snapTargets.Sort((a, b) => -a.Position.x.CompareTo(b.Position.x));
    }

#endregion

#region Coasting Management

    private void StartCoasting(Vector2 p_velocity)
    {
        m_coasting = true;
        m_dragDirection = p_velocity;
    }

    private void UpdateCoasting()
    {
        // The index follows the release direction while the ScrollRect's own inertia moves the
        // content.
        UpdateNextSnapIndex(m_dragDirection);

        // Once speed falls to the threshold, the snap starts from the current position and speed.
        if (Mathf.Abs(m_scrollRect.velocity.magnitude) <= m_velocityThreshold)
        {
            StopCoasting();
            StartSnapping();
        }
    }

    private void StopCoasting()
    {
        m_coasting = false;
    }

#endregion

#region Snapping Management

    /// <summary>
    /// Start Snapping process.
    /// </summary>
    private void StartSnapping()
    {
        m_snapping = true;
        m_snapFrom = m_contentTransform.anchoredPosition;
        m_snapTo = m_snapTargets[m_currentSnapIndex].Position;
        m_snapVelocity = Mathf.Max(m_scrollRect.velocity.magnitude,m_snapSpeed);
        m_snapTotalDisplacement = (m_snapTo - m_snapFrom).magnitude + Mathf.Epsilon;
        // Chosen so the content decelerates uniformly and comes to rest exactly on the target. For
        // example, with v = 500 and d = 250, a = 500·500/500 = 500, the duration v/a is 1 s, and
        // v·t − ½·a·t² at t = 1 gives 250.
        m_snapAcceleration = m_snapVelocity * m_snapVelocity / (2f * m_snapTotalDisplacement);
        // The acceleration is about zero only when both the scroll speed and m_snapSpeed are about
        // zero. The tween then lasts 1 s and the content jumps to the target at its end.
        m_snapDuration = Mathf.Approximately(m_snapAcceleration, 0f) ? 1f : m_snapVelocity / m_snapAcceleration;
        // Starting at one frame's delta makes the first update already move the content, and
        // unscaled time keeps snapping running when Time.timeScale is 0.
        m_snapTime = Time.unscaledDeltaTime;

        // Ensure that the ScrollRect isn't trying to move the content while we are snapping.
        m_scrollRect.StopMovement();
    }

    /// <summary>
    /// Update the snapping spring movement.
    /// </summary>
    private void UpdateSnapping()
    {
        if (m_snapTime < m_snapDuration)
        {
            float displacement = m_snapVelocity * m_snapTime - 0.5f * m_snapAcceleration * m_snapTime * m_snapTime;
            // Displacement divided by total distance rises from 0 to 1, and Lerp maps that
            // fraction onto the segment from start to target.
            m_contentTransform.anchoredPosition = Vector2.Lerp(m_snapFrom, m_snapTo, displacement / m_snapTotalDisplacement);
            m_snapTime += Time.unscaledDeltaTime;
        }
        else
        {
            // The last frame sets the exact target, removing any remainder left by frame-step
            // rounding.
            m_contentTransform.anchoredPosition = m_snapTo;
            StopSnapping();

            SnapTarget previousSnapTarget = 0 <= m_previousSnapIndex && m_previousSnapIndex < m_snapTargets.Count ? m_snapTargets[m_previousSnapIndex] : null;
            m_onSnapTargetChange.Invoke(previousSnapTarget, m_snapTargets[m_currentSnapIndex]);
            m_onSnapEnter.Invoke(m_snapTargets[m_currentSnapIndex]);
        }
    }

    private void StopSnapping()
    {
        m_snapping = false;
    }

#endregion

#region Index Management

    private void UpdateNextSnapIndex(Vector2 p_velocity)
    {
        // m_previousSnapIndex changes only when the index actually moves, so it holds the last
        // different target seen.
        int prev = m_currentSnapIndex;

        m_currentSnapIndex = GetNextSnapTargetIndex(m_contentTransform.anchoredPosition, p_velocity);

        if(prev != m_currentSnapIndex)
        {
            m_previousSnapIndex = prev;
        }
    }

	/// <summary>
	/// With the ScrollRect disabled, the drag handlers also ignore input.
	/// </summary>
	public void Enable(bool p_value)
	{
		m_scrollRect.enabled = p_value;
	}

    /// <summary>
    /// Looks for an exact, case-sensitive match and returns the first one; a missing name logs an
    /// error and returns 0.
    /// </summary>
    public int GetSnapTargetIndex(string p_name)
    {
        for (int i = 0; i < m_snapTargets.Count; ++i)
        {
            if (p_name.Equals(m_snapTargets[i].Name))
            {
                return i;
            }
        }

        Debug.LogError(string.Format("[ScrollRectSnap::GetSnapIndex] Couldn't find index for {0}. Returning zero.", p_name));
        return 0;  
    }

    public int GetCurrentSnapTargetIndex()
    {
        return m_currentSnapIndex;
    }

#endregion

#region Private Methods

    private int GetNextSnapTargetIndex(Vector2 p_position, Vector2 p_velocity)
    {
        if (m_snapTowardsDirection)
        {
            // Positive x velocity moves the content toward larger x, which means lower indexes, so
            // the lower index of the bracketing pair is chosen.
            if (p_velocity.x > 0)
            {
                return GetLeftSnapTargetIndex(p_position);
            }
            else // p_velocity.x <= 0
            {
                return GetRightSnapTargetIndex(p_position);
            }
        }
        else
        {
            return GetClosestSnapTargetIndex(p_position);
        }   
    }

    private int GetClosestSnapTargetIndex(Vector2 p_position)
    {
        int closestIndex = 0;
        float closestDistanceSqr = float.MaxValue;

        // Find the closest item to the current position.
        for (int i = 0; i < m_snapTargets.Count; ++i)
        {
            Vector2 snaptargetPosition = m_snapTargets[i].Position;
            float distanceSqr = (snaptargetPosition-p_position).sqrMagnitude;

            if(distanceSqr < closestDistanceSqr )
            {
                closestIndex = i;
                closestDistanceSqr = distanceSqr;
            }
        }

        return closestIndex;
    }

    private int GetLeftSnapTargetIndex(Vector2 p_currentPosition)
    {
        // Finds the adjacent pair whose x values bracket the position. With targets at 0, -400 and
        // -800 and x = -300, that is pair 0–1, so this lookup gives 0 and the right lookup gives
        // 1.
        for (int i = 0; i < m_snapTargets.Count - 1; ++i)
        {
            if (m_snapTargets[i].Position.x >= p_currentPosition.x && p_currentPosition.x >= m_snapTargets[i + 1].Position.x)
            {
                return i;
            }
        }

        // A position outside every bracket, or fewer than two targets, gives index 0.
        return 0;
    }

    private int GetRightSnapTargetIndex(Vector2 p_currentPosition)
    {
        for (int i = 0; i < m_snapTargets.Count - 1; ++i)
        {
            if (m_snapTargets[i].Position.x >= p_currentPosition.x && p_currentPosition.x >= m_snapTargets[i + 1].Position.x)
            {
                return i + 1;
            }
        }

        // A position outside every bracket gives the last index; with one target that is 0, and
        // with none it is -1.
        return m_snapTargets.Count - 1;
    }

#endregion
}
