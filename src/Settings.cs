using UnityEngine;

/// <summary>
/// Player settings and scores kept in PlayerPrefs, so they outlive the game; IsRewardRequested is
/// for the current game only.
/// </summary>
public static class Settings
{
    #region Public Properties ##############################################################
    /// <summary>
    /// Sounds are on until the player turns them off.
    /// </summary>
    public static bool Sounds
    {
        get { return PlayerPrefs.GetInt("Sounds", 1) == 1; }
        set { PlayerPrefs.SetInt("Sounds", value ? 1 : 0); }
    }

    /// <summary>
    /// Setting a last score higher than TopScore raises TopScore too.
    /// </summary>
    public static int LastScore
    {
        get { return PlayerPrefs.GetInt("LastScore"); }
        set
        {
            PlayerPrefs.SetInt("LastScore", value);

            if (value > TopScore)
            {
                PlayerPrefs.SetInt("TopScore", value);
            }
        }
    }

    public static int TopScore
    {
        get { return PlayerPrefs.GetInt("TopScore"); }
    }

    public static int GamePlayCount
    {
        get { return PlayerPrefs.GetInt("GamePlayCount"); }
        set { PlayerPrefs.SetInt("GamePlayCount", value); }
    }

    public static bool IsRewardRequested { get; set; }
    #endregion Public Properties ###########################################################
}
