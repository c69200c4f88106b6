/*
 * Fires one event type (pointer click or submit) on a target EventTrigger, as a click or a submit
 * on that object would: only while the object is shown.
 */
namespace Branevia.HorizonChase.UINavigation.UIAction
{
	using UINavigation.Context;
	using UnityEngine;
	using UnityEngine.EventSystems;

	public class UINavTriggerAction : UINavAction
	{
		public enum EventType
		{
			PointerClick,
			Submit
		}

		[SerializeField]
		private EventTrigger m_target;

		[SerializeField]
		private EventType m_eventType;

		public static UINavAction CreateTriggerAction(GameObject p_host, EventTrigger p_target, EventType p_type, bool p_consumeEvent)
		{
			UINavTriggerAction action = p_host.AddComponent<UINavTriggerAction>();
			action.m_target = p_target;
			action.m_eventType = p_type;
			action.m_consumeEvent = p_consumeEvent;
			return action;
		}

		protected override void DoExecute(UINavContext p_currentContext)
		{
			if(!m_target.gameObject.activeInHierarchy)
			{
				return;
			}
			switch(m_eventType)
			{
				case EventType.PointerClick:
					m_target.OnPointerClick(null);
					break;
				case EventType.Submit:
					m_target.OnSubmit(null);
					break;
			}
		}
	}
}
