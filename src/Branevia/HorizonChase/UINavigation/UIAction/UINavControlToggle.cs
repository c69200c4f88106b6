/*
 * Wraps a Unity Toggle for controller navigation. Awake installs a confirm action built from the
 * toggle and m_value. On activation the control selects itself in the active EventSystem, can
 * switch the toggle on, and then runs the base activation.
 */
namespace Branevia.HorizonChase.UINavigation.UIAction
{
	using UINavigation.Context;
	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;

	public class UINavControlToggle : UINavControl
	{
		[SerializeField]
		[Space(10.0f)]
		private Toggle m_toggle;

		[SerializeField]
		private bool m_value = true;

		[SerializeField]
		private bool m_selectToggleOnActivation = true;

		[SerializeField]
		private bool m_consumeConfirmEvent = true;

		private void Awake()
		{ 
			m_actionGroup.ConfirmAction = UINavSetToggleAction.CreateToggleAction(gameObject, m_toggle, m_value, m_consumeConfirmEvent);
		}

		public override bool ExecuteOnActivation(UINavContext p_currentContext)
		{
			EventSystem eventSystem = p_currentContext.ActiveEventSystem;

			if(eventSystem != null)
			{
				// Selection happens only when the context supplies an EventSystem.
				eventSystem.SetSelectedGameObject(gameObject, new BaseEventData(eventSystem));
			}

			if(m_selectToggleOnActivation)
			{
				// This always sets the toggle on, whatever m_value holds.
				m_toggle.isOn = true;
			}

			return base.ExecuteOnActivation(p_currentContext);
		}
	}
}
