/*
 * Fills the game-over screen with the last and top scores and counts the play. One second later it
 * shows a loaded interstitial, unless a rewarded ad was requested. When the screen is destroyed,
 * it releases the interstitial and requests fresh interstitial and reward ads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class GameOverManager : MonoBehaviour {

    #region Public Properties ##############################################################
    #endregion Public Properties ###########################################################

    #region Inspector Variables ############################################################
    [SerializeField]
    private Text scoreValueText;

    [SerializeField]
    private Text topScoreValueText;

    [SerializeField]
    private GameObject canvas;
    #endregion Inspector Variables #########################################################

    #region Private Variables ##############################################################
    #endregion Private Variables ###########################################################

    #region Unity Callbacks ################################################################
    // Use this for initialization
    void Start()
    {
        scoreValueText.text = Settings.LastScore.ToString();
        topScoreValueText.text = Settings.TopScore.ToString();

        // LevelManager reads the same counter to decide which game-overs show an ad.
        Settings.GamePlayCount++;

        StartCoroutine(ShowAd());

        AnalyticsEvent.ScreenVisit("GameOver");
    }

    /// <summary>
    /// Destroying first and then requesting again leaves a newly loading interstitial in place of
    /// the one already used.
    /// </summary>
    void OnDestroy()
    {
        Ads.DestroyInterstitial();

        Ads.RequestInterstitial(Constants.GameOverId);
        Ads.RequestRewards(Constants.LiveRewardId);
    }
    #endregion Unity Callbacks #############################################################

    #region Public Methods #################################################################
    public void MenuButtonClick()
    {
        // Only triggers the Hide animation on the canvas Animator; nothing else happens here.
        canvas.GetComponent<Animator>().SetTrigger("Hide");
    }
    #endregion Public Methods ##############################################################

    #region Private Methods ################################################################
    IEnumerator ShowAd()
    {
        // Skipped when a rewarded ad was requested or no interstitial has loaded; the load check
        // runs before the one-second wait.
        if (Settings.IsRewardRequested == false && Ads.IsInterstitialLoaded())
        {
            yield return new WaitForSeconds(1f);
            Ads.ShowInterstitial();
        }
    }
    #endregion Private Methods #############################################################
}
