/*
 * Reports a Menu screen visit to Unity Analytics once, when the object starts.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class MenuManager : MonoBehaviour {

    #region Unity Callbacks ################################################################
    // Use this for initialization
    void Start()
    {
        AnalyticsEvent.ScreenVisit("Menu");
    }
    #endregion Unity Callbacks #############################################################
}
