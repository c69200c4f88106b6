/*
 * Base of the in-race views. A view is the GameObject a BaseController finds under the in-race UI
 * root: showing or hiding it activates or deactivates that object, and its enable and disable
 * are reported to the controller that registered itself with SetController.
 */
using UnityEngine;

public class BaseView : MonoBehaviour
{
    private BaseController _controller;

    public bool IsVisible
    {
        get { return gameObject.activeSelf; }
    }

    protected BaseController m_controller
    {
        get { return _controller; }
    }

    public void SetController(BaseController p_controller)
    {
        _controller = p_controller;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    protected virtual void OnEnable()
    {
        if (_controller != null)
        {
            _controller.OnViewEnabled();
        }
    }

    protected virtual void OnDisable()
    {
        if (_controller != null)
        {
            _controller.OnViewDisabled();
        }
    }
}
