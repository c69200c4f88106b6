/*
 * Shows its GameObject only while the Facebook login state matches m_showWhenLoggedIn, and
 * rechecks after every frame's updates. A hidden object stops receiving LateUpdate.
 * m_activateOnLogin therefore lets an object meant for logged-in users subscribe to the login
 * event, which switches it back on.
 */
using UnityEngine;

public class FacebookDependencyComponent : MonoBehaviour
{
    #region Inspector properties
    [SerializeField]
    private bool m_showWhenLoggedIn;

    [SerializeField]
    private bool m_activateOnLogin;
    #endregion

    #region Attributes
    private bool m_subscribed;
    #endregion

    #region MonoBehaviour methods
    private void LateUpdate()
    {
        bool v_active = FacebookManager.Instance.IsLoggedIn == m_showWhenLoggedIn;
        gameObject.SetActive(v_active);

        if (m_activateOnLogin && !v_active && m_showWhenLoggedIn)
        {
            // Records the subscription so OnDestroy knows it has a handler to remove.
            m_subscribed = true;
            FacebookManager.Instance.OnLogin += OnFacebookLogin;
        }
    }

    private void OnFacebookLogin()
    {
        gameObject.SetActive(true);
    }

    private void OnDestroy()
    {
        if (m_subscribed)
        {
            FacebookManager.Instance.OnLogin -= OnFacebookLogin;
        }
    }
    #endregion
}
