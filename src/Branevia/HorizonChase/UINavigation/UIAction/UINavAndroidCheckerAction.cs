/*
 * Does nothing except clear m_consumeEvent, so Execute returns false and the navigation event is
 * not consumed.
 */
using Branevia.HorizonChase.UINavigation.Context;

namespace Branevia.HorizonChase.UINavigation.UIAction
{
    public class UINavAndroidCheckerAction : UINavAction
    {
        protected override void DoExecute(UINavContext p_currentContext)
        {
            m_consumeEvent = false;
        }
    }
}
