/*
 * Keeps one persistent manager across scene loads and prepares ads and game services once. It
 * routes UI clicks to scene loading, analytics screen visits, the leaderboard, and pausing.
 * Pausing and resuming go through PauseManager's static methods and then raise the static
 * GamePaused and GameResumed events, which PauseManager instances use to toggle their panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class GameManager : MonoBehaviour
{
    private static GameManager instance;

    public delegate void onGamePaused();
    public delegate void onGameResumed();

    public static event onGamePaused GamePaused;
    public static event onGameResumed GameResumed;

    #region Unity Callbacks ###############################################################
    #endregion Unity Callbacks #############################################################

    #region Public Methods #################################################################
    /// <summary>
    /// Only the first instance claims the static field and survives scene changes; later copies
    /// leave it untouched, so Initialize runs once.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);

            Initialize();
        }
    }

    public GameManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GetComponent<GameManager>();
            }

            return instance;
        }
    }

    public static bool IsGameRunning { get; set; }

    public void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
        // Time scale is reset after the load call, so a scene entered from the paused state does
        // not start frozen.
        PauseManager.ResumeGame();
    }

    public void ShowLeaderBoardClick()
    {
        AnalyticsEvent.ScreenVisit("LeaderBoards");

        GameServices.ShowLeaderBoard();
    }

    public void PauseGameClick()
    {
        AnalyticsEvent.ScreenVisit("PauseGame");

        PauseManager.PauseGame();
        // Invoked without a null check, so at least one subscriber, such as an active
        // PauseManager, must exist.
        GamePaused();
    }

    public void ResumeGameClick()
    {
        PauseManager.ResumeGame();
        GameResumed();
    }
    #endregion Public Methods ##############################################################

    #region Private Methods ################################################################
    private void Initialize()
    {
        Ads.RequestInterstitial(Constants.GameOverId);
        Ads.RequestRewards(Constants.LiveRewardId);

        GameServices.Initialize();

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
    #endregion Private Methods #############################################################
}
