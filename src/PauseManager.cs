/*
 * Shows and hides a pause panel in response to GameManager's static pause events. It also offers
 * static methods that freeze or unfreeze the game by setting Time.timeScale and muting or unmuting
 * every active AudioSource. Subscribing in Start and unsubscribing in OnDestroy keeps destroyed
 * instances off the static events.
 */
using UnityEngine;

public class PauseManager : MonoBehaviour
{
    [SerializeField]
    private GameObject pausePanel;

    #region Unity Callbacks ################################################################
    // called at the beginning
    void Start()
    {
        pausePanel.SetActive(false);
        GameManager.GamePaused += ShowPausePanel;
        GameManager.GameResumed += HidePausePanel;
    }

    void OnDestroy()
    {
        GameManager.GamePaused -= ShowPausePanel;
        GameManager.GameResumed -= HidePausePanel;
    }
    #endregion Unity Callbacks #############################################################

    #region Private Methods ################################################################
    private void ShowPausePanel()
    {
        pausePanel.SetActive(true);
    }

    private void HidePausePanel()
    {
        pausePanel.SetActive(false);
    }

    public static void PauseGame()
    {
        // freeze the game
        Time.timeScale = 0f;

        // pause any song
        AudioSource[] sources = GameObject.FindObjectsOfType<AudioSource>();

        // FindObjectsOfType returns only active objects, so a source activated after this call is
        // not muted.
        foreach (var item in sources)
        {
            item.mute = true;
        }
    }

    public static void ResumeGame()
    {
        // unfreeze the game
        Time.timeScale = 1f;

        // play any song
        AudioSource[] sources = GameObject.FindObjectsOfType<AudioSource>();

        foreach (var item in sources)
        {
            item.mute = false;
        }
    }
    #endregion Private Methods #############################################################
}
