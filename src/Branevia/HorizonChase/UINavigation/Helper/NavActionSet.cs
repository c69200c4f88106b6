/*
 * Turns gamepad actions and keyboard keys into eleven UI navigation callbacks. The constructor
 * registers the actions with InControl and binds their default controls. A component adds itself
 * with AddListener, which chains its INavListener methods onto one delegate per action, and then
 * calls CheckActions every frame. Each poll fires the delegate of any action pressed on the
 * gamepad or through its keyboard fallback, but only once m_inputDelay seconds have passed since
 * the last callback fired. RemoveListener must be called with the same listener to unhook it.
 */
using System;
using InControl;
using UnityEngine;

namespace Branevia.HorizonChase.UINavigation.Helper
{
    public class NavActionSet : PlayerActionSet
    {
        #region Attributes
        /// <summary>
        /// Each action is created by name in the constructor, and it must exist before
        /// SetDefaultBindings adds controls to it.
        /// </summary>
        private PlayerAction m_up;
        private PlayerAction m_down;
        private PlayerAction m_left;
        private PlayerAction m_right;
        private PlayerAction m_confirm;
        private PlayerAction m_cancel;
        private PlayerAction m_option;
        private PlayerAction m_extra;
        private PlayerAction m_start;
        private PlayerAction m_leftBumper;
        private PlayerAction m_rightBumper;

        /// <summary>
        /// Multicast delegates, one per action. Each stays null until a listener is added, and
        /// ProcessAction treats null as "ignore this action".
        /// </summary>
        private Action m_onNavUp;
        private Action m_onNavDown;
        private Action m_onNavLeft;
        private Action m_onNavRight;
        private Action m_onNavConfirm;
        private Action m_onNavCancel;
        private Action m_onNavOption;
        private Action m_onNavExtra;
        private Action m_onNavStart;
        private Action m_onNavLeftBumper;
        private Action m_onNavRightBumper;

        /// <summary>
        /// Time.timeSinceLevelLoad of the last fired callback. Because it starts at 0, no input is
        /// accepted during the first 0.1 seconds of a level.
        /// </summary>
        private float m_lastInputTime;
        /// <summary>
        /// Throttle window in seconds between fired callbacks, which limits how fast successive
        /// presses can act.
        /// </summary>
        private float m_inputDelay = 0.1f;
        #endregion

        public NavActionSet()
        {
            m_up = CreatePlayerAction("NavUp");
            m_down = CreatePlayerAction("NavDown");
            m_left = CreatePlayerAction("NavLeft");
            m_right = CreatePlayerAction("NavRight");
            m_confirm = CreatePlayerAction("NavConfirm");
            m_cancel = CreatePlayerAction("NavCancel");
            m_option = CreatePlayerAction("NavOption");
            m_extra = CreatePlayerAction("NavExtra");
            m_start = CreatePlayerAction("NavStart");
            m_leftBumper = CreatePlayerAction("NavLeftBumper");
            m_rightBumper = CreatePlayerAction("NavRightBumper");

            // Bindings can only be added once every action exists, so this call comes last.
            SetDefaultBindings();
        }

        public void SetDefaultBindings()
        {
            // Each direction accepts both the D-pad and the left stick, and start accepts both
            // Start and Options.
            m_up.AddDefaultBinding(InputControlType.DPadUp);
            m_up.AddDefaultBinding(InputControlType.LeftStickUp);
            m_down.AddDefaultBinding(InputControlType.DPadDown);
            m_down.AddDefaultBinding(InputControlType.LeftStickDown);
            m_left.AddDefaultBinding(InputControlType.DPadLeft);
            m_left.AddDefaultBinding(InputControlType.LeftStickLeft);
            m_right.AddDefaultBinding(InputControlType.DPadRight);
            m_right.AddDefaultBinding(InputControlType.LeftStickRight);
            m_confirm.AddDefaultBinding(InputControlType.Action1);
            m_cancel.AddDefaultBinding(InputControlType.Action2);
            m_option.AddDefaultBinding(InputControlType.Action4);
            m_extra.AddDefaultBinding(InputControlType.Action3);
            m_start.AddDefaultBinding(InputControlType.Start);
            m_start.AddDefaultBinding(InputControlType.Options);
            m_leftBumper.AddDefaultBinding(InputControlType.LeftBumper);
            m_rightBumper.AddDefaultBinding(InputControlType.RightBumper);
        }

        public void AddListener(INavListener p_listener)
        {
            // Each method group becomes a delegate bound to p_listener, so one listener receives
            // all eleven callbacks. Adding the same listener twice makes it receive each callback
            // twice.
            m_onNavUp += p_listener.OnNavUp;
            m_onNavDown += p_listener.OnNavDown;
            m_onNavLeft += p_listener.OnNavLeft;
            m_onNavRight += p_listener.OnNavRight;
            m_onNavConfirm += p_listener.OnNavConfirm;
            m_onNavCancel += p_listener.OnNavCancel;
            m_onNavOption += p_listener.OnNavOption;
            m_onNavExtra += p_listener.OnNavExtra;
            m_onNavStart += p_listener.OnNavStart;
            m_onNavLeftBumper += p_listener.OnNavLeftBumper;
            m_onNavRightBumper += p_listener.OnNavRightBumper;
        }

        public void RemoveListener(INavListener p_listener)
        {
            // Each method group builds a delegate equal by target and method to the one added, so
            // -= finds and removes it. Removing a listener that was never added leaves the
            // delegates unchanged.
            m_onNavUp -= p_listener.OnNavUp;
            m_onNavDown -= p_listener.OnNavDown;
            m_onNavLeft -= p_listener.OnNavLeft;
            m_onNavRight -= p_listener.OnNavRight;
            m_onNavConfirm -= p_listener.OnNavConfirm;
            m_onNavCancel -= p_listener.OnNavCancel;
            m_onNavOption -= p_listener.OnNavOption;
            m_onNavExtra -= p_listener.OnNavExtra;
            m_onNavStart -= p_listener.OnNavStart;
            m_onNavLeftBumper -= p_listener.OnNavLeftBumper;
            m_onNavRightBumper -= p_listener.OnNavRightBumper;
        }

        public void CheckActions()
        {
            // The delay is checked once per poll, so several different actions pressed in the same
            // frame can all fire. Example: after a fire at 2.00, a poll at 2.05 is ignored and a
            // poll at 2.11 is processed.
            if (Time.timeSinceLevelLoad > m_lastInputTime + m_inputDelay)
            {
                ProcessAction(m_up, KeyCode.UpArrow, m_onNavUp);
                ProcessAction(m_down, KeyCode.DownArrow, m_onNavDown);
                ProcessAction(m_left, KeyCode.LeftArrow, m_onNavLeft);
                ProcessAction(m_right, KeyCode.RightArrow, m_onNavRight);

                ProcessAction(m_confirm, KeyCode.Return, m_onNavConfirm);
                ProcessAction(m_cancel, KeyCode.Escape, m_onNavCancel);
                ProcessAction(m_option, KeyCode.O, m_onNavOption);
                ProcessAction(m_extra, KeyCode.K, m_onNavExtra);
                ProcessAction(m_start, KeyCode.Pause, m_onNavStart);
                ProcessAction(m_leftBumper, KeyCode.I, m_onNavLeftBumper);
                ProcessAction(m_rightBumper, KeyCode.P, m_onNavRightBumper);
            }
        }

        private void ProcessAction(PlayerAction p_playerAction, KeyCode p_keyCode, Action p_callback)
        {
            // Actions with no listener are skipped entirely, so they never reset the delay timer
            // either.
            if (p_callback != null)
            {
                if (p_playerAction.WasPressed || Input.GetKeyDown(p_keyCode))
                {
                    p_callback();
                    // The throttle window restarts only when a callback has actually run.
                    m_lastInputTime = Time.timeSinceLevelLoad;
                }
            }
        }
    }
}
