/*
 * Sets a Toggle to a fixed value.
 */
namespace Branevia.HorizonChase.UINavigation.UIAction
{
	using UINavigation.Context;
	using UnityEngine;
	using UnityEngine.UI;

	public class UINavSetToggleAction : UINavAction
	{
		[SerializeField]
		private Toggle m_toggle;

		[SerializeField]
		private bool m_value = true;

		/// <summary>
		/// Adds the action as a component on p_host. p_consumeEvent is kept in the base action's
		/// field.
		/// </summary>
		public static UINavAction CreateToggleAction(GameObject p_host, Toggle p_toggle, bool p_value, bool p_consumeEvent)
		{
			UINavSetToggleAction action = p_host.AddComponent<UINavSetToggleAction>();
			action.m_toggle = p_toggle;
			action.m_value = p_value;
			action.m_consumeEvent = p_consumeEvent;
			return action;
		}

		protected override void DoExecute(UINavContext p_currentContext)
		{
			// Setting isOn to the value the Toggle already has changes nothing, and onValueChanged
			// only fires when the value actually flips.
			m_toggle.isOn = m_value;
		}
	}
}
