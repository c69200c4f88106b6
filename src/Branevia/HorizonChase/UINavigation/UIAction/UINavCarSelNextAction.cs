/*
 * Triggers the right arrow on the assigned CarSelectionView; the event is consumed unless
 * m_consumeEvent is unticked in the inspector.
 */
using Branevia.HorizonChase.UINavigation.Context;
using UnityEngine;

namespace Branevia.HorizonChase.UINavigation.UIAction
{
    public class UINavCarSelNextAction : UINavAction
    {
        [SerializeField]
        private CarSelectionView m_carSelView;

        protected override void DoExecute(UINavContext p_currentContext)
        {
            m_carSelView.TriggerArrowRight();
        }
    }
}
