/*
 * Stand-in for Unity's UnityEngine.UI, run headless: nothing is drawn, the components keep their
 * state (Text.text, Image.fillAmount, Toggle.isOn, ScrollRect.content...) and raise their events
 * as Unity does: Button.onClick, Toggle.onValueChanged when isOn changes, and a ToggleGroup
 * switching its other toggles off.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        private Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        // Nothing is drawn headless, so there is no mesh to rebuild; called by name through Invoke.
        protected virtual void UpdateGeometry()
        {
        }
    }

    public class Text : Graphic
    {
        private static Font s_defaultFont;

        [SerializeField]
        private Font m_Font = s_defaultFont ?? (s_defaultFont = new Font("Arial"));

        [SerializeField]
        private string m_Text = "";

        /// <summary>A text starts in Unity's built-in Arial, as one added in the editor; a text set to no font has none.</summary>
        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    public class Image : Graphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        [SerializeField]
        private float m_FillAmount = 1f;

        [SerializeField]
        private Type m_Type;

        public Type type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }

    public class RawImage : Graphic
    {
        [SerializeField]
        private Texture m_Texture;

        [SerializeField]
        private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture
        {
            get { return m_Texture; }
            set { m_Texture = value; }
        }

        public Rect uvRect
        {
            get { return m_UVRect; }
            set { m_UVRect = value; }
        }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField]
        private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField]
        private ToggleGroup m_Group;

        [SerializeField]
        private bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>Setting the group makes this toggle one of its members while it is active.</summary>
        public ToggleGroup group
        {
            get { return m_Group; }
            set { SetToggleGroup(value, true); }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value); }
        }

        private void OnEnable()
        {
            SetToggleGroup(m_Group, false);
        }

        private void OnDisable()
        {
            SetToggleGroup(null, false);
        }

        private void SetToggleGroup(ToggleGroup p_group, bool p_setMemberValue)
        {
            ToggleGroup oldGroup = m_Group;
            if (m_Group != null)
            {
                m_Group.UnregisterToggle(this);
            }
            if (p_setMemberValue)
            {
                m_Group = p_group;
            }
            if (p_group != null && isActiveAndEnabled)
            {
                p_group.RegisterToggle(this);
                if (p_group != oldGroup && m_IsOn)
                {
                    p_group.NotifyToggleOn(this);
                }
            }
        }

        // As Unity: a change notifies the group when both are active (the last toggle on stays on
        // unless the group allows switching off), then fires onValueChanged.
        private void Set(bool p_value)
        {
            if (m_IsOn == p_value)
            {
                return;
            }
            m_IsOn = p_value;
            if (m_Group != null && m_Group.isActiveAndEnabled && isActiveAndEnabled)
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
            }
            onValueChanged.Invoke(m_IsOn);
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField]
        private bool m_AllowSwitchOff;

        private readonly List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        /// <summary>Switches every other member off, each firing its onValueChanged.</summary>
        public void NotifyToggleOn(Toggle p_toggle)
        {
            foreach (Toggle toggle in m_Toggles.ToArray())
            {
                if (toggle != p_toggle)
                {
                    toggle.isOn = false;
                }
            }
        }

        internal void RegisterToggle(Toggle p_toggle)
        {
            if (!m_Toggles.Contains(p_toggle))
            {
                m_Toggles.Add(p_toggle);
            }
        }

        internal void UnregisterToggle(Toggle p_toggle)
        {
            m_Toggles.Remove(p_toggle);
        }

        internal bool AnyTogglesOn()
        {
            return m_Toggles.Exists(t => t.isOn);
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [SerializeField]
        private RectTransform m_Content;

        private Vector2 m_Velocity;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        /// <summary>Changes only through drags (none headless) or the setter; StopMovement zeroes it.</summary>
        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public void StopMovement()
        {
            m_Velocity = Vector2.zero;
        }
    }
}
