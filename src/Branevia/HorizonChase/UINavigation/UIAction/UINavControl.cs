/*
 * A control of a navigation context (a button, toggle or city button): the actions its inputs
 * run. ActionGroup is the group set with OverrideActionGroup when there is one, else the control's
 * own group. Subclasses fill their own group in Awake and extend what happens when the context
 * makes the control the active one.
 */
namespace Branevia.HorizonChase.UINavigation.UIAction
{
	using UINavigation.Context;
	using UINavigation.Helper;
	using UnityEngine;

	public class UINavControl : MonoBehaviour
	{
		[SerializeField]
		protected UINavActionGroup m_actionGroup = new UINavActionGroup();

		private UINavActionGroup m_overrideActionGroup;

		public UINavActionGroup ActionGroup
		{
			get { return m_overrideActionGroup ?? m_actionGroup; }
		}

		public void OverrideActionGroup(UINavActionGroup p_actionGroup)
		{
			m_overrideActionGroup = p_actionGroup;
		}

		/// <summary>
		/// Called when the context makes this control the active one; true when it took it.
		/// </summary>
		public virtual bool ExecuteOnActivation(UINavContext p_currentContext)
		{
			return true;
		}
	}
}
