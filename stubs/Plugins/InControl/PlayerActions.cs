/*
 * Stand-in for InControl's player actions (PlayerActionSet, PlayerAction). An action is bound to
 * controls (InputControlType); a connected gamepad has no controls here (see InputManager), so a
 * control is read from the engine's keyboard through the key below, and WasPressed is true in the
 * frame that key goes down.
 *   DPadUp, LeftStickUp       -> UpArrow        DPadDown, LeftStickDown   -> DownArrow
 *   DPadLeft, LeftStickLeft   -> LeftArrow      DPadRight, LeftStickRight -> RightArrow
 *   Action1 (confirm)         -> Return         Action2 (cancel)          -> Escape
 *   Action3                   -> K              Action4                   -> O
 *   LeftBumper                -> I              RightBumper               -> P
 *   Start                     -> S              Options                   -> M
 * (K, O, I and P are the keys NavActionSet itself reads for the same actions.) Other controls have no key.
 */
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
	public abstract class PlayerActionSet
	{
		protected PlayerAction CreatePlayerAction(string p_name)
		{
			return new PlayerAction(p_name);
		}
	}

	public class PlayerAction
	{
		private readonly string m_name;
		private readonly List<InputControlType> m_bindings = new List<InputControlType>();

		internal PlayerAction(string p_name)
		{
			m_name = p_name;
		}

		public void AddDefaultBinding(InputControlType p_control)
		{
			if (!m_bindings.Contains(p_control))
			{
				m_bindings.Add(p_control);
			}
		}

		public bool WasPressed
		{
			get
			{
				for (int _i = 0; _i < m_bindings.Count; _i++)
				{
					KeyCode? _key = KeyFor(m_bindings[_i]);
					if (_key.HasValue && Input.GetKeyDown(_key.Value))
					{
						return true;
					}
				}
				return false;
			}
		}

		public override string ToString()
		{
			return m_name;
		}

		private static KeyCode? KeyFor(InputControlType p_control)
		{
			switch (p_control)
			{
				case InputControlType.DPadUp:
				case InputControlType.LeftStickUp:
					return KeyCode.UpArrow;
				case InputControlType.DPadDown:
				case InputControlType.LeftStickDown:
					return KeyCode.DownArrow;
				case InputControlType.DPadLeft:
				case InputControlType.LeftStickLeft:
					return KeyCode.LeftArrow;
				case InputControlType.DPadRight:
				case InputControlType.LeftStickRight:
					return KeyCode.RightArrow;
				case InputControlType.Action1:
					return KeyCode.Return;
				case InputControlType.Action2:
					return KeyCode.Escape;
				case InputControlType.Action3:
					return KeyCode.K;
				case InputControlType.Action4:
					return KeyCode.O;
				case InputControlType.LeftBumper:
					return KeyCode.I;
				case InputControlType.RightBumper:
					return KeyCode.P;
				case InputControlType.Start:
					return KeyCode.S;
				case InputControlType.Options:
					return KeyCode.M;
				default:
					return null;
			}
		}
	}
}
