using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the example's scenes into the engine stand-in and acts as the player or the physics would.
/// </summary>
static class Play
{
    static Play()
    {
        Scenes.Register();
        Host.AddScene("Empty", () => { });
    }

    public static Diver Diver => Scenes.diver;
    public static ScoreManager ScoreManager => Object.FindObjectOfType<ScoreManager>();

    /// <summary>
    /// Unloads the last scene, whose diver reports its scores as it goes, then starts as a fresh
    /// install: empty PlayerPrefs, no game played, nothing achieved, full speed, no input.
    /// </summary>
    public static void Fresh()
    {
        Load("Empty");
        PlayerPrefs.DeleteAll();
        PlayerStats.IsGameOver = false;
        GameServices.scoreAchievements.Clear();
        GameServices.achievements.Clear();
        UnityEngine.Analytics.AnalyticsEvent.sent.Clear();
        Random.InitState(7);
        Time.timeScale = 1f;
        Host.horizontal = 0f;
        Host.acceleration = new Vector3(0, 0);
    }

    /// <summary>Loads a scene and runs its first frame, where Start is called.</summary>
    public static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Host.Run(0.04f);
    }

    /// <summary>Opens the Game scene afresh, taps Play and runs through the menu and the countdown.</summary>
    public static void Start()
    {
        Fresh();
        Load("Game");
        Program.Tap("play");
        Host.Run(3.6f);
    }

    public static GameObject Spawn(string prefab, float x, float y)
        => Object.Instantiate(Scenes.prefabs[prefab], new Vector3(x, y), Quaternion.identity);

    /// <summary>The trigger message that the physics sends when the diver enters the object.</summary>
    public static void Touch(GameObject target) => target.SendMessage("OnTriggerEnter2D", Diver.GetComponent<BoxCollider2D>());

    /// <summary>Moves the diver beside the platforms, where there is nothing to land on, at rest.</summary>
    public static void Drop(float y = 0f)
    {
        Diver.transform.position = new Vector3(5, y);
        Diver.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
    }

    public static string Text(string name) => Object.FindObjectsOfType<UnityEngine.UI.Text>().First(t => t.gameObject.name == name).text;

    public static T Field<T>(object target, string name)
        => (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
}
