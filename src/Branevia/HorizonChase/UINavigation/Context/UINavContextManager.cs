/*
 * Keeps the scene's active navigation context and feeds it the navigation input read through a
 * NavActionSet. ChangeContext stops feeding the context it leaves, keeps it as the resume context
 * (RevertContext goes back to it) and activates the context with the given id, after p_delay
 * seconds when positive (no context gets input meanwhile). The newly active context makes its active control run its activation, unless the
 * context was already the active one: then its caller sets the control itself.
 */
using System.Collections;
using Branevia.HorizonChase.UINavigation.Helper;
using UnityEngine;

namespace Branevia.HorizonChase.UINavigation.Context
{
    public class UINavContextManager : MonoBehaviour, INavListener
    {
        /// <summary>
        /// Created in Awake and polled every Update; the input it reads comes back through the
        /// INavListener methods below.
        /// </summary>
        private NavActionSet m_actionSet;
        private UINavContext m_activeContext;
        /// <summary>
        /// The context that was active when the latest switch began, which RevertContext returns
        /// to. A switch begun while a delayed activation is pending stores null here, because the
        /// active context is null then. Two reverts in a row swap back and forth.
        /// </summary>
        private UINavContext m_resumeContext;

        /// <summary>
        /// Set by the latest Awake; OnDestroy clears it only if this manager still holds it.
        /// </summary>
        public static UINavContextManager Instance { get; private set; }

        public UINavContext ActiveContext
        {
            get { return m_activeContext; }
        }

        public UINavContextId ActiveContextId
        {
            // Returns None both when no context was ever set and while a delayed activation is
            // waiting.
            get { return m_activeContext == null ? UINavContextId.None : m_activeContext.Id; }
        }

        private void Awake()
        {
            Instance = this;
            m_actionSet = new NavActionSet();
            m_actionSet.AddListener(this);
        }

        private void OnDestroy()
        {
            m_actionSet.RemoveListener(this);
            if (Instance == this)
            {
                Instance = null;
            }
        }

        private void Update()
        {
            m_actionSet.CheckActions();
        }

        public void ChangeContext(UINavContextId p_id, float p_delay = -1f)
        {
            UINavContext v_target = null;
            // FindObjectsOfTypeAll also returns inactive contexts. The first match is kept and
            // then replaced by any later match that is active in the hierarchy, so an active
            // context wins over inactive ones. Among several active ones, the last found wins.
            foreach (UINavContext context in Resources.FindObjectsOfTypeAll<UINavContext>())
            {
                if (context.Id == p_id && (v_target == null || context.gameObject.activeInHierarchy))
                {
                    v_target = context;
                }
            }

            // Nothing changes here: the current context keeps receiving input.
            if (v_target == null)
            {
                Debug.LogWarning("[UINavContextManager] No navigation context with id " + p_id);
                return;
            }

            SwitchTo(v_target, p_delay);
        }

        public void RevertContext()
        {
            if (m_resumeContext != null)
            {
                SwitchTo(m_resumeContext, -1f);
            }
        }

        private void SwitchTo(UINavContext p_target, float p_delay)
        {
            // Cancels a delayed activation that is still pending, so only the most recent switch
            // takes effect.
            StopAllCoroutines();

            UINavContext v_previous = m_activeContext;
            m_resumeContext = v_previous;
            // Cleared before activation so that Route ignores all input until Activate runs.
            m_activeContext = null;

            // The default of -1, and also 0, activate at once in the same call.
            if (p_delay > 0f)
            {
                StartCoroutine(ActivateCR(p_target, v_previous, p_delay));
            }
            else
            {
                Activate(p_target, v_previous);
            }
        }

        private IEnumerator ActivateCR(UINavContext p_target, UINavContext p_previous, float p_delay)
        {
            yield return new WaitForSeconds(p_delay);
            Activate(p_target, p_previous);
        }

        private void Activate(UINavContext p_target, UINavContext p_previous)
        {
            m_activeContext = p_target;

            // For example, ChangeContext with the current id skips this step. The control the
            // context already holds reruns its ExecuteOnActivation here; when that control is
            // null, nothing runs.
            if (p_previous == null || p_previous.Id != p_target.Id)
            {
                p_target.SetActiveControl(p_target.ActiveControl);
            }
        }

        /// <summary>
        /// p_slot picks which action of a group answers the input. The two steps give the grid
        /// direction that HandleInput falls back to when no action consumes it.
        /// </summary>
        private void Route(System.Func<UINavActionGroup, UIAction.UINavAction> p_slot, int p_rowStep, int p_columnStep)
        {
            if (m_activeContext != null)
            {
                m_activeContext.HandleInput(p_slot, p_rowStep, p_columnStep);
            }
        }

        #region INavListener implementation
        /// <summary>
        /// The row index goes down by one for Up and up by one for Down. Left and Right step the
        /// column in the same way.
        /// </summary>
        public void OnNavUp()
        {
            Route(p_group => p_group.UpAction, -1, 0);
        }

        public void OnNavDown()
        {
            Route(p_group => p_group.DownAction, 1, 0);
        }

        public void OnNavLeft()
        {
            Route(p_group => p_group.LeftAction, 0, -1);
        }

        public void OnNavRight()
        {
            Route(p_group => p_group.RightAction, 0, 1);
        }

        /// <summary>
        /// Buttons pass zero steps, so an unconsumed press never moves the selection.
        /// </summary>
        public void OnNavConfirm()
        {
            Route(p_group => p_group.ConfirmAction, 0, 0);
        }

        public void OnNavCancel()
        {
            Route(p_group => p_group.CancelAction, 0, 0);
        }

        public void OnNavOption()
        {
            Route(p_group => p_group.OptionAction, 0, 0);
        }

        public void OnNavExtra()
        {
            Route(p_group => p_group.ExtraAction, 0, 0);
        }

        public void OnNavStart()
        {
            Route(p_group => p_group.StartAction, 0, 0);
        }

        public void OnNavLeftBumper()
        {
            Route(p_group => p_group.LeftBumperAction, 0, 0);
        }

        public void OnNavRightBumper()
        {
            Route(p_group => p_group.RightBumperAction, 0, 0);
        }
        #endregion
    }
}
