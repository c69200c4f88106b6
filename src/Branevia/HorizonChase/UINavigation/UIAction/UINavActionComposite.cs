/*
 * Runs several actions in list order as one. With m_stopWhenConsumed set, the first action that
 * consumes the event ends the run.
 */
namespace Branevia.HorizonChase.UINavigation.UIAction
{
	using System.Collections.Generic;
	using UINavigation.Context;
	using UnityEngine;

	public class UINavActionComposite : UINavAction
	{
		[SerializeField]
		private List<UINavAction> m_actions = new List<UINavAction>();

		[SerializeField]
		private bool m_stopWhenConsumed;

		public static UINavAction CreateActionComposite(GameObject p_host, List<UINavAction> p_actions, bool p_consumeEvent, bool p_stopWhenConsumed)
		{
			UINavActionComposite action = p_host.AddComponent<UINavActionComposite>();
			action.m_actions = p_actions;
			action.m_consumeEvent = p_consumeEvent;
			action.m_stopWhenConsumed = p_stopWhenConsumed;
			return action;
		}

		protected override void DoExecute(UINavContext p_currentContext)
		{
			for(int index = 0; index < m_actions.Count; index++)
			{
				if(m_actions[index].Execute(p_currentContext) && m_stopWhenConsumed)
				{
					return;
				}
			}
		}
	}
}
