using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows how many lives the diver has left.
/// </summary>
public class LivesIndicator : MonoBehaviour
{
    #region Inspector Variables ############################################################
    [SerializeField]
    private Text livesText;
    #endregion Inspector Variables #########################################################

    #region Private Variables ##############################################################
    private int lives;
    #endregion Private Variables ###########################################################

    #region Public Methods #################################################################
    public int Lives
    {
        get
        {
            return lives;
        }

        set
        {
            lives = value;
            livesText.text = lives.ToString();
        }
    }
    #endregion Public Methods ##############################################################
}
