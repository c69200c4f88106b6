/*
 * Stand-in for Unity's UnityEngine.EventSystems, without pointers or raycasts: the EventSystem
 * keeps the current selection, an EventTrigger runs its entries of the event type it is handed
 * (OnPointerClick, OnSubmit), and the drag handler interfaces exist for the game to implement.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped here; Unity's BaseEventData keeps it and also
        /// exposes selectedObject and currentInputModule.
        /// </summary>
        public BaseEventData(EventSystem p_eventSystem)
        {
        }
    }

    /// <summary>
    /// Carries no pointer data, unlike Unity's PointerEventData, which has position, delta, button
    /// and raycast fields.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem p_eventSystem) : base(p_eventSystem)
        {
        }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_systems = new List<EventSystem>();
        private GameObject m_currentSelected;

        /// <summary>The first enabled EventSystem, as in Unity.</summary>
        public static EventSystem current
        {
            get { return s_systems.Count > 0 ? s_systems[0] : null; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_currentSelected; }
        }

        /// <summary>
        /// Only stores the object; Unity's version also sends deselect to the old object and select
        /// to the new one.
        /// </summary>
        public void SetSelectedGameObject(GameObject p_selected)
        {
            m_currentSelected = p_selected;
        }

        public void SetSelectedGameObject(GameObject p_selected, BaseEventData p_eventData)
        {
            m_currentSelected = p_selected;
        }

        private void OnEnable()
        {
            s_systems.Add(this);
        }

        private void OnDisable()
        {
            s_systems.Remove(this);
        }
    }

    public enum EventTriggerType
    {
        PointerEnter = 0,
        PointerExit = 1,
        PointerDown = 2,
        PointerUp = 3,
        PointerClick = 4,
        Drag = 5,
        Drop = 6,
        Scroll = 7,
        UpdateSelected = 8,
        Select = 9,
        Deselect = 10,
        Move = 11,
        InitializePotentialDrag = 12,
        BeginDrag = 13,
        EndDrag = 14,
        Submit = 15,
        Cancel = 16
    }

    public class EventTrigger : MonoBehaviour
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField]
        private List<Entry> m_Delegates = new List<Entry>();

        public List<Entry> triggers
        {
            get { return m_Delegates; }
            set { m_Delegates = value; }
        }

        // As Unity's EventTrigger: the entry count is taken once, and entries are read by index.
        private void Execute(EventTriggerType p_id, BaseEventData p_eventData)
        {
            for (int i = 0, count = m_Delegates.Count; i < count; ++i)
            {
                Entry entry = m_Delegates[i];
                if (entry.eventID == p_id && entry.callback != null)
                {
                    entry.callback.Invoke(p_eventData);
                }
            }
        }

        public virtual void OnPointerClick(PointerEventData p_eventData)
        {
            Execute(EventTriggerType.PointerClick, p_eventData);
        }

        public virtual void OnSubmit(BaseEventData p_eventData)
        {
            Execute(EventTriggerType.Submit, p_eventData);
        }
    }
}
