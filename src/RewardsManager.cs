/*
 * Offers a rewarded ad through a panel and turns the ad library's callbacks into two static
 * events. Rewarded fires when the ad completes; RewardClosed fires when it closes without a reward
 * or when no rewarded ad has loaded. Both events are invoked without null checks, so each needs a
 * subscriber before the panel is used.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class RewardsManager : MonoBehaviour {

    #region Inspector Variables ############################################################
    [SerializeField]
    private GameObject rewardsPanel;
    #endregion Inspector Variables #########################################################

    #region Events and Delegates ###########################################################
    public delegate void onRewarded();
    public static event onRewarded Rewarded;

    public delegate void onRewardAdClosed();
    public static event onRewardAdClosed RewardClosed;
    #endregion Events and Delegates ########################################################

    #region Unity Callbacks ################################################################
    // Use this for initialization
    void Start () {
        rewardsPanel.SetActive(false);
        Ads.AdRewarded += AdRewarded;
        Ads.AdNotRewarded += RewardAdClosed;
    }

    void OnDestroy()
    {
        Ads.AdRewarded -= AdRewarded;
        Ads.AdNotRewarded -= RewardAdClosed;
    }
    #endregion Unity Callbacks #############################################################

    #region Public Methods #################################################################
    /// <summary>
    /// With no loaded ad, the panel is never shown and listeners receive RewardClosed at once, as
    /// if the offer were declined.
    /// </summary>
    public void ShowPanel()
    {
        if (Ads.IsRewardsLoaded())
        {
            AnalyticsEvent.AdOffer(rewarded:true);
            rewardsPanel.SetActive(true);
        }
        else
            RewardAdClosed();
    }

    public void HidePanel()
    {
        rewardsPanel.SetActive(false);
    }

    public void ShowRewards()
    {
        // The flag is set before the load check, so it stays set even when no ad can be shown; the
        // game-over ad logic reads it to skip the interstitial.
        Settings.IsRewardRequested = true;

        if (Ads.IsRewardsLoaded())
        {
            AnalyticsEvent.AdStart(rewarded:true);
            Ads.ShowRewards();
        }
        else
            RewardAdClosed();
    }

    public void AdRewarded()
    {
        AnalyticsEvent.AdComplete(rewarded: true);
        rewardsPanel.SetActive(false);
        Rewarded();
    }

    public void RewardAdClosed()
    {
        rewardsPanel.SetActive(false);
        RewardClosed();
    }
    #endregion Public Methods ##############################################################
}
