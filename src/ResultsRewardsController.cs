using System;
using System.Collections;
using UnityEngine;
using com.branevia.retroracers.model.item.player.upgrade;
using com.branevia.retroracers.model.item.game.upgrade;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

public class ResultsRewardsController : BaseController
{
	private bool m_baloonVisibility;
    private bool m_isSharing;

    protected override string m_path
    {
        get { return "ResultsAndRewards"; }
    }

    protected ResultsRewardsView m_view
    {
        get { return base.m_view as ResultsRewardsView; }
    }

    protected override void Start()
    {
        base.Start();

        UserProfilePersistence.Instance.OnNumberOfTokensChange += HandleTokensChange;
        m_view.RewardsComponent.OnUpdatePlayerScore += HandleUpdatePlayerScore;

        HandleTokensChange(UserProfilePersistence.Instance.UserProfile.NumberOfTokens);

        UnityEngine.Random.seed = Time.frameCount;
        m_baloonVisibility = UnityEngine.Random.value <= 0.3f;
    }

    private void HandleUpdatePlayerScore()
    {
        UserProfilePersistence.Instance.NotifyNumberOfTokensRefresh();
    }

    private void HandleTokensChange(int p_numberOfTokens)
    {
        m_view.SetNumberOfTokens(p_numberOfTokens);
    }

    internal void OnFacebookClick()
    {
        FacebookManager.Instance.LoginToFacebook();
    }

    protected void OnDestroy()
    {
        UserProfilePersistence.Instance.OnNumberOfTokensChange -= HandleTokensChange;
    }

    internal void OnInstallClick(Upgrade p_upgrade)
    {
        PlayerUpgrade _playerItem = new PlayerUpgrade(p_upgrade);
        UserProfilePersistence.Instance.AddPlayerUpgradeToUserProfile(_playerItem);

		TelemetryManager.DispatchUpgradeUnlocked(_playerItem.ItemId);
    }

    internal void StoreFacebookScore(double p_seconds)
    {
        if (FacebookManager.Instance.IsLoggedIn)
        {
            FacebookManager.Instance.SetScore(this.gameObject, p_seconds);
        }
        else
        {
            m_view.StoreFacebookScore(p_seconds);
        }
    }
    public void OnShareClick(Animation p_animation)
    {
        m_view.SetShareBaloonVisibility(RRApplication.Instance.Game.EndPlayerPosition == 1 ? m_baloonVisibility : false);

        StopAllCoroutines();
        StartCoroutine(ShareAfterAnimation(p_animation, "share_in"));
    }

    private IEnumerator ShareAfterAnimation(Animation p_animation, string p_animationName)
    {
        do
        {
            yield return null;
        } while(p_animation.IsPlaying(p_animationName));

        // make one frame pass to "recover" from the animation
        yield return null;

        ShareNow();
    }

    public void ShareNow()
    {
        string _shareMessage       = TextLocalization.Localize ("share_message");
        string _localizedRaceName  = TextLocalization.Localize ( StaticData.Race.ItemName );

        float _racingTime = RRApplication.Instance.Game.PlayerCar.LapTimes.TotalTime;

        System.TimeSpan _timespan = TimeSpan.FromSeconds( (double) _racingTime );

        string _mmssff = string.Format(@"{0:00}'", (int) _timespan.TotalMinutes);
        _mmssff += string.Format(@"{0:00}""", _timespan.Seconds);
        _mmssff += string.Format(@"{0:00}", _timespan.Milliseconds / 10);

        string _shareTxt = string.Format( _shareMessage, _localizedRaceName, _mmssff);

        m_isSharing = true;
        NPBinding.Sharing.ShareScreenShot(_shareTxt, new eShareOptions[1], OnShareComplete );
    }

    private void OnApplicationPause( bool p_paused ) 
    {
        if ( ! p_paused && m_isSharing )
        {
            this.ResumeUnity();
            OnShareComplete( eShareResult.CLOSED );
        }
    }


    private void OnShareComplete( eShareResult p_result )
    {
         #if UNITY_EDITOR
            Debug.Log( "p_result : " + p_result );
         #endif

        m_isSharing = false;

        CallManager _callManager = new CallManager ( RRApplication.Instance.UI.IngameUITransform.gameObject );
        _callManager.Call ( "_call_results_after_share" );
    }

}
