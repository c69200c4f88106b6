/*
 * Leaves the credits for the Map scene when the player presses confirm, cancel, option, extra or
 * start. Awake builds the action set and Update polls it every frame. The listener is only added
 * by Start after a 0.75 second wait, and until then every delegate is null, so polling fires
 * nothing.
 */
using Branevia.HorizonChase.UINavigation.Helper;
using System.Collections;
using UnityEngine;

public class CreditsControllerSkip : MonoBehaviour, INavListener
{
    #region Attributes
    private NavActionSet m_actionSet;
    #endregion

    #region MonoBehaviour methods
    // Use this for initialization
    void Awake()
    {
        m_actionSet = new NavActionSet();
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.75F);
        m_actionSet.AddListener(this);
    }

    // Update is called once per frame
    void Update()
    {
        m_actionSet.CheckActions();
    }
    #endregion

    #region INavListener methods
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
        LoadingManager.LoadScene(EProjectScene.Map, 0.2f, false);
    }

    public void OnNavCancel()
    {
        LoadingManager.LoadScene(EProjectScene.Map, 0.2f, false);
    }

    public void OnNavOption()
    {
        LoadingManager.LoadScene(EProjectScene.Map, 0.2f, false);
    }

    public void OnNavExtra()
    {
        LoadingManager.LoadScene(EProjectScene.Map, 0.2f, false);
    }

    public void OnNavStart()
    {
        LoadingManager.LoadScene(EProjectScene.Map, 0.2f, false);
    }

    public void OnNavLeftBumper()
    {

    }

    public void OnNavRightBumper()
    {

    }
    #endregion

    #region MonoBehaviour methods
    private void OnDestroy()
    {
        // If the object is destroyed before the wait ends, this removes delegates that were never
        // added, which leaves the action set unchanged.
        m_actionSet.RemoveListener(this);
    }
    #endregion
}
