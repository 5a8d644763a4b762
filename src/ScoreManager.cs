/*
 * Holds the running score, copies every assignment into a UI text, and keeps a combo multiplier
 * updated from the SetComboMultiplier event through EventManager. PointsAfterCombo scales raw
 * points by that multiplier and does not change Score itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ScoreManager : MonoBehaviour {

    #region Inspector Variables ############################################################
    [SerializeField]
    private Text ScoreText;
    #endregion Inspector Variables #########################################################

    #region Private Variables ##############################################################
    private int score;
    #endregion Private Variables ###########################################################

    #region Unity Callbacks ################################################################
    void Start()
    {
        EventManager.AddListener("SetComboMultiplier", new UnityAction<int>(OnSetComboMultiplier));
    }

    void OnDestroy()
    {
        EventManager.RemoveListener("SetComboMultiplier", new UnityAction<int>(OnSetComboMultiplier));
    }
    #endregion Unity Callbacks #############################################################

    #region Public Properties ###############################################################
    public int Score
    {
        get
        {
            return score;
        }

        // Each set rewrites the text, so ScoreText must be assigned before the first assignment.
        set
        {
            score = value;
            ScoreText.text = score.ToString();
        }
    }

    public int ComboMultiplier { get; set; }
    #endregion Public Properties ############################################################

    #region Public Methods ##################################################################
    public int PointsAfterCombo(int points)
    {
        // A multiplier of zero or below counts as 1: 5 points give 5 when it is 0 or -2, and 15
        // when it is 3.
        return points * (ComboMultiplier > 0 ? ComboMultiplier : 1);
    }
    #endregion Public Methods ###############################################################

    #region Private Methods #################################################################
    /// <summary>
    /// Stores the event value unchanged; zero or negative values are only neutralized later in
    /// PointsAfterCombo.
    /// </summary>
    private void OnSetComboMultiplier(int multiplier)
    {
        ComboMultiplier = multiplier;
    }
    #endregion Private Methods ##############################################################
}
