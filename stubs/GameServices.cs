// A plain stand-in of the game-services platform (sign-in, leaderboards, achievements), under the
// names the scripts call, so that they run here: the machine's user signs in, and boards and
// achievements are kept in memory for the run. See README.md.
using System;
using System.Collections.Generic;
using System.Linq;

public static class GameServices
{
    static string user;
    static readonly Dictionary<string, Dictionary<string, int>> boards = new Dictionary<string, Dictionary<string, int>>();

    /// <summary>The achievements unlocked, and the best value reported for each score achievement.</summary>
    public static readonly HashSet<string> achievements = new HashSet<string>();
    public static readonly Dictionary<string, int> scoreAchievements = new Dictionary<string, int>();

    /// <summary>Signs in the machine's user.</summary>
    public static void Initialize() => user = Environment.UserName;

    /// <summary>Keeps each board's best score per signed-in user.</summary>
    public static void ReportScore(string boardId, int score)
    {
        if (user == null) return;
        if (!boards.TryGetValue(boardId, out var board)) boards[boardId] = board = new Dictionary<string, int>();
        if (!board.TryGetValue(user, out int best) || score > best) board[user] = score;
    }

    public static void LoadScores(string boardId) => EventManager.TriggerEvent("ScoresLoaded", boardId);

    /// <summary>The board's scores in ascending order; distances come back in world units.</summary>
    public static UserScore[] GetScores(string boardId)
    {
        float scale = boardId == Constants.TopDistanceReachedId ? 100f : 1f;
        return (boards.TryGetValue(boardId, out var board) ? board : new Dictionary<string, int>())
            .OrderBy(s => s.Value).Select(s => new UserScore(s.Value / scale, s.Key)).ToArray();
    }

    public static void ShowLeaderBoard()
    {
        foreach (var board in boards)
        {
            Console.WriteLine("[leaderboard] " + board.Key + ": " + string.Join(", ", GetScores(board.Key).Reverse().Select(s => s.userName + " " + s.value)));
        }
    }

    public static void UnlockAchievement(string achievementId)
    {
        if (achievements.Add(achievementId)) Console.WriteLine("[achievement] " + achievementId);
    }

    public static void UnlockScoreAchievement(string name, int value)
    {
        if (!scoreAchievements.TryGetValue(name, out int best) || value > best) scoreAchievements[name] = value;
    }
}
