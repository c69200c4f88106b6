/*
 * On the first run, plays a splash movie, then waits in turn for social sign-in and for the user
 * profile to load. Only then does it swap scene objects: DisableList is switched off, EnableList
 * on, and player items are validated. The static m_played flag lets later instances skip straight
 * to the swap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SplashScreenManager : MonoBehaviour
{
    public string SplashFilename;

    public List<GameObject> EnableList;
    public List<GameObject> DisableList;

    public Color SplashBackgroundColor = Color.black;
    public FullScreenMovieControlMode SplashControls = FullScreenMovieControlMode.Hidden;
    public FullScreenMovieScalingMode SplashScaling = FullScreenMovieScalingMode.AspectFit;

    private bool m_waitingSocialAuth = true;
    private bool m_waitingUserProfile = true;

    /// <summary>
    /// Static, so it outlives scene reloads within the process; it is set only once the whole
    /// startup sequence has run.
    /// </summary>
    private static bool m_played = false;

    private IEnumerator Start()
    {
        if (m_played)
        {
            DisableAll();
            EnableAll();
            yield break;
        }

        Handheld.PlayFullScreenMovie(SplashFilename, SplashBackgroundColor, SplashControls, SplashScaling);

        yield return new WaitForSeconds(0.25f);

        Debug.Log("[SplashScreenManager] Waiting for social auth...");
        m_waitingSocialAuth = true;
        // The callback's success flag is ignored; the loop below resumes on either outcome,
        // checking every 0.1 s.
        SocialManager.Instance.Authenticate((p_success) =>
        {
            m_waitingSocialAuth = false;
        });
        while (m_waitingSocialAuth)
        {
            yield return new WaitForSeconds(0.1f);
        }
        Debug.Log("[SplashScreenManager] Social auth done. Waiting for user profile...");

        m_waitingUserProfile = true;
        UserProfilePersistence.Instance.Load((UserProfile p_profile) =>
        {
            // A null profile is only logged; startup continues as if it had loaded.
            if (p_profile == null)
            {
                Debug.Log("[SplashScreenManager] Profile not loaded properly!");
            }

            m_waitingUserProfile = false;
        });
        while (m_waitingUserProfile)
        {
            yield return new WaitForSeconds(0.1f);
        }
        Debug.Log("[SplashScreenManager] User profile loaded.");

        // Disabling first means an object listed in both lists ends up enabled.
        DisableAll();
        EnableAll();

        PlayerItemValidator.Validate(true);

        m_played = true;
    }

    private void Update()
    {
        if (m_played)
        {
            // Fix: Android Back button closes the application after showing the foreground. We need to catch it here.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Application.Quit();
            }
        }
    }

    private void EnableAll()
    {
        for (int i = 0; i < EnableList.Count; i++)
        {
            EnableList[i].SetActive(true);
        }
    }

    private void DisableAll()
    {
        for (int i = 0; i < DisableList.Count; i++)
        {
            DisableList[i].SetActive(false);
        }
    }
}
