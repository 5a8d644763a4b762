using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: opens the first scene (Splash by default), then turns typed commands into screen
/// taps, key holds and waits, and prints one line of the screen after each and once a second.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        SceneManager.LoadScene(args.Length > 0 ? args[0] : "Splash");
        Host.Run(0.04f);
        Console.WriteLine(ScreenLine());

        for (string line; (line = Console.ReadLine()) != null;)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length < 2)
            {
                continue;
            }
            try
            {
                Command(words[0], words[1]);
            }
            catch (Exception e) when (e is FormatException || e is NullReferenceException)
            {
                Console.WriteLine("cannot " + line + " here");
            }
        }
    }

    static void Command(string verb, string what)
    {
        switch (verb)
        {
            case "tap":
                Tap(what);
                break;
            case "hold":
                Host.horizontal = what == "left" ? -1 : what == "right" ? 1 : 0;
                break;
            case "tilt":
                Host.acceleration = new Vector3(float.Parse(what, CultureInfo.InvariantCulture), 0);
                break;
            case "wait":
                for (float left = float.Parse(what, CultureInfo.InvariantCulture); left > 0.001f; left -= 1)
                {
                    Host.Run(Math.Min(1, left));
                    Console.WriteLine(ScreenLine());
                }
                return;
            default:
                Console.WriteLine("commands: tap play|pause|resume|sounds|leaderboard|watch|nothanks|menu, hold left|right|none, tilt X, wait S");
                return;
        }
        Console.WriteLine(ScreenLine());
    }

    /// <summary>The button's own handler.</summary>
    public static void Tap(string button)
    {
        switch (button)
        {
            case "play": Scenes.levelManager.PlayButtonClick(); break;
            case "pause": Scenes.gameManager.PauseGameClick(); break;
            case "resume": Scenes.gameManager.ResumeGameClick(); break;
            case "sounds": Scenes.sounds.ButtonPressed(); break;
            case "leaderboard": Scenes.gameManager.ShowLeaderBoardClick(); break;
            case "watch": Scenes.rewardsManager.ShowRewards(); break;
            case "nothanks": Scenes.levelManager.ThanksButtonClick(); break;
            case "menu": Scenes.gameOverManager.MenuButtonClick(); break;
        }
    }

    /// <summary>One line: the scene, the panels that show, the Texts on them, and the diver.</summary>
    public static string ScreenLine()
    {
        string scene = SceneManager.GetActiveScene().name;
        string texts = string.Join(" ", UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled).Select(t => t.gameObject.name + "=" + t.text));
        if (scene != "Game")
        {
            return $"[{scene}] {texts}";
        }
        var panels = new[] { Scenes.menuPanel, Scenes.countDownPanel, Scenes.gamePanel, Scenes.gameOverPanel, Scenes.pausePanel, Scenes.rewardsPanel };
        string shown = string.Join(",", panels.Where(p => p.activeInHierarchy).Select(p => p.name));
        return $"[Game] panels: {shown} | {texts} | diver {Scenes.diver.transform.position} lives {Scenes.livesText.text} oxygen {Scenes.oxygenText.text} level {Scenes.levelManager.Level}";
    }
}
