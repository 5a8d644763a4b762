using System.Collections.Generic;

/// <summary>
/// Ad unit, leaderboard and achievement ids.
/// </summary>
public static class Constants
{
    #region Ads ############################################################################
    public const string GameOverId = "game-over-interstitial";
    public const string LiveRewardId = "live-reward";
    #endregion Ads #########################################################################

    #region Leaderboards ###################################################################
    public const string TopScoreLeaderBoardId = "top-score";
    public const string TopCoinsCollectorsId = "top-coins-collectors";
    public const string TopPearlsCollectorsId = "top-pearls-collectors";
    public const string TopDistanceReachedId = "top-distance-reached";
    #endregion Leaderboards ################################################################

    #region Achievements ###################################################################
    /// <summary>
    /// An enemy's achievementId to the achievement that its last stomp unlocks.
    /// </summary>
    public static readonly Dictionary<string, string> EnemyAchievements = new Dictionary<string, string>
    {
        { "fish", "fish-stomper" },
        { "piranha", "piranha-tamer" }
    };
    #endregion Achievements ################################################################
}
