/*
 * On confirm, fires one or more EventTrigger event types on a target trigger, with Awake building
 * the confirm action once from the serialized list.
 */
namespace Branevia.HorizonChase.UINavigation.UIAction
{
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;

	public class UINavControlTrigger : UINavControl
	{
		[Space(10.0f)]
		[SerializeField]
		private EventTrigger m_targetEventTrigger;

		[SerializeField]
		private List<UINavTriggerAction.EventType> m_eventsToTriggerOnCofirm;

		private void Awake()
		{
			// An empty list assigns nothing and leaves ConfirmAction untouched. One entry gives a
			// single action. Two or more are wrapped in a composite built from them in list order.
			if(m_eventsToTriggerOnCofirm.Count == 1)
			{
				m_actionGroup.ConfirmAction = CreateTriggerAction(m_eventsToTriggerOnCofirm[0]);
			}
			else if(m_eventsToTriggerOnCofirm.Count > 1)
			{
				List<UINavAction> actionList = new List<UINavAction>();

				for(int index = 0; index < m_eventsToTriggerOnCofirm.Count; index++)
				{
					actionList.Add(CreateTriggerAction(m_eventsToTriggerOnCofirm[index]));
				}

				m_actionGroup.ConfirmAction = UINavActionComposite.CreateActionComposite(gameObject, actionList, true, false);
			}
		}

		private UINavAction CreateTriggerAction(UINavTriggerAction.EventType p_eventType)
		{
			return UINavTriggerAction.CreateTriggerAction(gameObject, m_targetEventTrigger, p_eventType, true);
		}
	}
}
