/*
 * Runs a game scene from menu to play by switching between the menu, countdown, game, and
 * game-over panels. It starts the Diver and raises the level whenever the distance reaches a
 * multiple of levelChangeDistance. When the scene loads after a finished game, it shows the
 * game-over panel with scores and may show an interstitial ad. Through EventManager it listens to
 * DistanceChanged and raises StartJumping and LevelChange.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class LevelManager : MonoBehaviour {

    #region Public Properties ##############################################################
    public int Level { get; set; }
    #endregion Public Properties ###########################################################

    #region Inspector Variables ############################################################
    [SerializeField]
    private GameObject menuPanel;

    [SerializeField]
    private GameObject countDownPanel;

    [SerializeField]
    private GameObject gamePanel;

    [SerializeField]
    private GameObject gameOverPanel;

    [SerializeField]
    private Diver diver;

    [SerializeField]
    private Text scoreValueText;

    [SerializeField]
    private Text topScoreValueText;

    /// <summary>
    /// Distance per level; it must be nonzero, because OnDistanceChanged takes the distance modulo
    /// this value.
    /// </summary>
    [SerializeField]
    private int levelChangeDistance = 100;
    #endregion Inspector Variables #########################################################

    #region Private Variables ##############################################################
    private Animator menuPanelAnimator;
    #endregion Private Variables ###########################################################

    #region Unity Callbacks ################################################################
    private void Awake()
    {
        menuPanelAnimator = menuPanel.GetComponent<Animator>();
        // Set in Awake, so the level is 1 before Start registers the DistanceChanged listener that
        // can raise it.
        Level = 1;
    }

    // Use this for initialization
    void Start()
    {
        // initialize state
        GameManager.IsGameRunning = false;
        countDownPanel.SetActive(false);
        gamePanel.SetActive(false);
        gameOverPanel.SetActive(false);
        menuPanel.SetActive(true);

        // load events
        EventManager.AddListener("DistanceChanged", new UnityAction<int>(OnDistanceChanged));

        // prepare ads
        Ads.RequestRewards(Constants.LiveRewardId);

        // show gameover after play
        if (PlayerStats.IsGameOver)
        {
            // Reached only when this scene load follows a finished game; the scores come from
            // Settings, not from this scene.
            scoreValueText.text = Settings.LastScore.ToString();
            topScoreValueText.text = Settings.TopScore.ToString();

            Settings.GamePlayCount++;

            StartCoroutine(ShowAd());

            AnalyticsEvent.ScreenVisit("GameOver");

            gameOverPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Each scene unload reports a game-over analytics event, whether or not a game was played.
    /// </summary>
    void OnDestroy()
    {
        AnalyticsEvent.GameOver();

        // unload events
        EventManager.RemoveListener("DistanceChanged", new UnityAction<int>(OnDistanceChanged));

        // destroy ads
        Ads.DestroyInterstitial();
    }
    #endregion Unity Callbacks #############################################################

    #region Public Methods #################################################################
	public void PlayButtonClick()
    {
        gameOverPanel.SetActive(false);
        menuPanelAnimator.SetTrigger("Hide");

        if (PlayerStats.IsGameOver)
        {
            // After a finished game, the interstitial left from the game-over screen is released
            // before the next run.
            Ads.DestroyInterstitial();
        }
    }

    public void StartCountDown()
    {
        menuPanel.SetActive(false);
        countDownPanel.SetActive(true);
        countDownPanel.GetComponent<Animator>().SetTrigger("StartCounting");
    }

    public void HidePanels()
    {
        countDownPanel.SetActive(false);
    }

    public void StartJumping()
    {
        gamePanel.SetActive(true);
        AnalyticsEvent.GameStart();

        GameManager.IsGameRunning = true;
        diver.StartJumping();

        // The StartJumping event goes out one frame later through the coroutine, after
        // diver.StartJumping has run and IsGameRunning is true.
        StartCoroutine(PostStartJumping());
    }

    IEnumerator PostStartJumping()
    {
        yield return null;

        EventManager.TriggerEvent("StartJumping");
    }

    IEnumerator ShowAd()
    {
        // Shows an ad on every third game: GamePlayCount values 3, 6 and 9 pass, while 4 and 5 do
        // not. A requested reward suppresses it.
        if (Settings.GamePlayCount % 3 == 0 && Settings.IsRewardRequested == false)
        {
            Ads.RequestInterstitial(Constants.GameOverId);
            yield return new WaitForSeconds(1f);
            Ads.ShowInterstitial();
        }
    }

    public void ThanksButtonClick()
    {
        // Ends the run by killing the diver instead of changing panels directly.
        diver.Die();
    }
    #endregion Public Methods ##############################################################

    #region Private Methods ################################################################
    private void OnDistanceChanged(int distance)
    {
        // hacky level change
        if (distance > 0 && distance % levelChangeDistance == 0)
        {
            LevelChange();
        }

    }

    private void LevelChange()
    {
        Level++;
        AnalyticsEvent.LevelUp(Level);
        EventManager.TriggerEvent("LevelChange", Level);
    }
    #endregion Private Methods #############################################################
}
