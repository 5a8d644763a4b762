/*
 * Shows the splash scene for 1.5 seconds of scaled time, then loads the scene named Game. Because
 * WaitForSeconds uses scaled time, a time scale of zero would hold the splash indefinitely.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashManager : MonoBehaviour {

    #region Unity Callbacks ################################################################
    // Use this for initialization
    void Start()
    {
        StartCoroutine(WaitAndClose());
    }
    #endregion Unity Callbacks #############################################################

    #region Private Methods ################################################################
    IEnumerator WaitAndClose()
    {
        yield return new WaitForSeconds(1.5f);
        SceneManager.LoadScene("Game");
    }
    #endregion Private Methods #############################################################
}
