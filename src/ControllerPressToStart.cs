/*
 * Lets a controller or the keyboard press the Button on the same GameObject. Awake creates a
 * private NavActionSet and registers this object as its listener, Update polls it every frame, and
 * OnDestroy unhooks it. Confirm, option, extra and start all invoke the button's onClick, while
 * the other navigation callbacks do nothing.
 */
using Branevia.HorizonChase.UINavigation.Helper;
using UnityEngine;
using UnityEngine.UI;

public class ControllerPressToStart : MonoBehaviour, INavListener
{
    #region Attributes
    private NavActionSet m_actionSet;
    private Button m_button;
    #endregion

    #region MonoBehaviour methods
    private void Awake()
    {
        m_actionSet = new NavActionSet();
        m_actionSet.AddListener(this);

        m_button = GetComponent<Button>();
    }

    private void Update()
    {
        m_actionSet.CheckActions();
    }

    private void OnDestroy()
    {
        m_actionSet.RemoveListener(this);
    }
    #endregion

    #region Private methods
    private void OnPressButton()
    {
        // Without a Button on this GameObject, presses are ignored.
        if (m_button != null)
        {
            m_button.onClick.Invoke();
        }
    }
    #endregion

    #region INavListener implementation
    public void OnNavUp()
    {
    }

    public void OnNavDown()
    {
    }

    public void OnNavLeft()
    {
    }

    public void OnNavRight()
    {
    }

    public void OnNavConfirm()
    {
        OnPressButton();
    }

    public void OnNavCancel()
    {
    }

    public void OnNavOption()
    {
        OnPressButton();
    }

    public void OnNavExtra()
    {
        OnPressButton();
    }

    public void OnNavStart()
    {
        OnPressButton();
    }

    public void OnNavLeftBumper()
    {
    }

    public void OnNavRightBumper()
    {
    }
    #endregion
}
