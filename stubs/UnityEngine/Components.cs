// A plain stand-in of Unity's engine, so that the game's scripts build and run here: the camera,
// animator, audio, renderers, text, events and analytics, which keep the values they are given.
// Nothing is drawn or heard. See README.md.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        /// <summary>
        /// A fixed 9:16 portrait ratio here; Unity works out the aspect from the screen or render
        /// target unless a script sets it.
        /// </summary>
        public float aspect = 0.5625f;

        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
    }

    /// <summary>Keeps its parameters; a trigger stays set until it is reset.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out bool value) && value;
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void PlayOneShot(AudioClip clip) => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Material : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class SpriteRenderer : Renderer { }

    public class ParticleSystem : Component { }

    public class TextMesh : Component
    {
        public string text = "";
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke() => listeners.ToList().ForEach(l => l());
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void Invoke(T0 arg0) => listeners.ToList().ForEach(l => l(arg0));
    }
}

namespace UnityEngine.Analytics
{
    /// <summary>Keeps the events it is sent, by name and in order.</summary>
    public static class AnalyticsEvent
    {
        public static readonly List<string> sent = new List<string>();

        public static void ScreenVisit(string screenName) => sent.Add("ScreenVisit:" + screenName);
        public static void GameStart() => sent.Add("GameStart");
        public static void GameOver() => sent.Add("GameOver");
        public static void LevelUp(int levelIndex) => sent.Add("LevelUp:" + levelIndex);
        /// <summary>
        /// The rewarded flag is dropped here, as in the two lines below, so rewarded and plain ads
        /// are logged alike; Unity's Analytics sends it as a parameter.
        /// </summary>
        public static void AdOffer(bool rewarded) => sent.Add("AdOffer");
        public static void AdStart(bool rewarded) => sent.Add("AdStart");
        public static void AdComplete(bool rewarded) => sent.Add("AdComplete");
    }
}
