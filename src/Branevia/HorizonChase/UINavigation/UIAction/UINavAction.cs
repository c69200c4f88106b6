/*
 * Execute runs the subclass's DoExecute, then returns m_consumeEvent to tell the caller whether
 * the event is consumed. The flag defaults to true, can be set in the inspector, and DoExecute may
 * change it.
 */
using UnityEngine;
using Branevia.HorizonChase.UINavigation.Context;

namespace Branevia.HorizonChase.UINavigation.UIAction
{
    public abstract class UINavAction : MonoBehaviour
    {
        [SerializeField]
        protected bool m_consumeEvent = true;

        public bool ConsumeEvent
        {
            get { return m_consumeEvent; }
        }

        public bool Execute(UINavContext p_currentContext)
        {
            DoExecute(p_currentContext);

            return m_consumeEvent;
        }

        protected abstract void DoExecute(UINavContext p_currentContext);
    }
}
