/*
 * The navigation of one screen or popup, named by its UINavContextId. It holds a grid of controls
 * (rows of columns; a null entry is an empty cell) set from code with SetControls, or else the
 * inspector's list walked as one line, and the active control. An input runs the active control's
 * action for it, then the context's default action; a direction neither consumes moves to the next
 * control that way in the grid, skipping controls that are hidden.
 */
using System;
using System.Collections.Generic;
using Branevia.HorizonChase.UINavigation.Helper;
using Branevia.HorizonChase.UINavigation.UIAction;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Branevia.HorizonChase.UINavigation.Context
{
    public class UINavContext : MonoBehaviour
    {
        [SerializeField]
        private UINavContextId m_id;

        [SerializeField]
        private bool m_activateOnStart;

        [SerializeField]
        private UINavActionGroup m_defaultActions = new UINavActionGroup();

        [SerializeField]
        private List<UINavControl> m_controls = new List<UINavControl>();

        private List<UINavControl>[] m_rows;
        private UINavControl m_activeControl;

        public UINavContextId Id
        {
            get { return m_id; }
        }

        public UINavActionGroup DefaultActions
        {
            get { return m_defaultActions; }
        }

        public UINavControl ActiveControl
        {
            get { return m_activeControl; }
        }

        public EventSystem ActiveEventSystem
        {
            get { return EventSystem.current; }
        }

        private void Start()
        {
            if (m_activateOnStart)
            {
                UINavContextManager.Instance.ChangeContext(m_id);
            }
        }

        public void SetControls(List<UINavControl>[] p_rows)
        {
            m_rows = p_rows;
        }

        public void SetActiveControl(UINavControl p_control)
        {
            m_activeControl = p_control;

            if (p_control != null)
            {
                p_control.ExecuteOnActivation(this);
            }
        }

        /// <summary>
        /// Runs the input of the given action slot; p_rowStep and p_columnStep give its direction.
        /// </summary>
        internal void HandleInput(Func<UINavActionGroup, UINavAction> p_slot, int p_rowStep, int p_columnStep)
        {
            if (m_activeControl != null && Execute(p_slot(m_activeControl.ActionGroup)))
            {
                return;
            }

            if (Execute(p_slot(m_defaultActions)) || (p_rowStep == 0 && p_columnStep == 0))
            {
                return;
            }

            Move(p_rowStep, p_columnStep);
        }

        private bool Execute(UINavAction p_action)
        {
            return p_action != null && p_action.Execute(this);
        }

        private void Move(int p_rowStep, int p_columnStep)
        {
            List<UINavControl>[] v_rows = m_rows;
            if (v_rows == null)
            {
                v_rows = new[] { m_controls };
                p_columnStep += p_rowStep;
                p_rowStep = 0;
            }

            int v_row = -1;
            int v_column = -1;
            for (int row = 0; row < v_rows.Length && v_row < 0 && m_activeControl != null; row++)
            {
                v_column = v_rows[row].IndexOf(m_activeControl);
                v_row = v_column < 0 ? -1 : row;
            }

            if (v_row < 0)
            {
                SetActiveControl(Nearest(v_rows[0], 0));
                return;
            }

            if (p_rowStep != 0)
            {
                int v_nextRow = v_row + p_rowStep;
                UINavControl v_control = v_nextRow < 0 || v_nextRow >= v_rows.Length ? null : Nearest(v_rows[v_nextRow], v_column);
                if (v_control != null)
                {
                    SetActiveControl(v_control);
                }
                return;
            }

            for (int column = v_column + p_columnStep; column >= 0 && column < v_rows[v_row].Count; column += p_columnStep)
            {
                if (IsLive(v_rows[v_row][column]))
                {
                    SetActiveControl(v_rows[v_row][column]);
                    return;
                }
            }
        }

        private static bool IsLive(UINavControl p_control)
        {
            return p_control != null && p_control.isActiveAndEnabled;
        }

        // The shown control of the row closest to the given column, or null for a row with none.
        private static UINavControl Nearest(List<UINavControl> p_row, int p_column)
        {
            for (int distance = 0; distance < p_row.Count + p_column; distance++)
            {
                foreach (int column in new[] { p_column - distance, p_column + distance })
                {
                    if (column >= 0 && column < p_row.Count && IsLive(p_row[column]))
                    {
                        return p_row[column];
                    }
                }
            }
            return null;
        }
    }
}
