// Stand-in for the Unity engine: input, sound, camera, light and the other devices, kept plain.
// The host presses buttons and keys; nothing is heard or drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { Escape, E }
    public enum CursorLockMode { None, Locked }

    public static class Input
    {
        static readonly HashSet<object> down = new HashSet<object>();
        static float scroll;

        // What the host presses is down until the end of the next frame.
        public static void PressMouseButton(int button) => down.Add(button);
        public static void PressKey(KeyCode key) => down.Add(key);
        public static void ScrollWheel(float delta) => scroll = delta;
        internal static void EndFrame() { down.Clear(); scroll = 0f; }

        public static bool GetMouseButtonDown(int button) => down.Contains(button);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static Vector2 mouseScrollDelta => new Vector2(0f, scroll);
    }

    public class AudioClip : Object { public AudioClip(string name) { this.name = name; } }
    public class Sprite : Object { public Sprite(string name) { this.name = name; } }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => isPlaying = true;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        /// <summary>The stand-in's record of the state that Play last started; -1 before.</summary>
        public int playingState { get; private set; } = -1;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void Play(int stateNameHash) => playingState = stateNameHash;
    }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main =>
            Engine.Live().Where(g => g.CompareTag("MainCamera")).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
    }

    public static class RenderSettings { public static bool fog; }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Text : MonoBehaviour { public string text; }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        public AudioMixer(string name) { this.name = name; }
        /// <summary>
        /// In this stub SetFloat accepts any name and always returns true, and GetFloat fails only
        /// for a name never set; Unity returns false from both for a parameter the mixer does not
        /// expose.
        /// </summary>
        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length { get; }
        public VideoClip(string name, double length) { this.name = name; this.length = length; }
    }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler loopPointReached;
        public VideoClip clip;
        public bool isLooping;
        public double time { get; private set; }
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() { isPlaying = false; time = 0; }

        /// <summary>The loop's step: at the clip's end, loopPointReached.</summary>
        internal void Advance(float deltaTime)
        {
            if (!isPlaying || clip == null) return;
            time += deltaTime;
            if (time < clip.length) return;
            if (isLooping) time -= clip.length;
            else isPlaying = false;
            loopPointReached?.Invoke(this);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public int buildIndex { get; internal set; } }

    public static class SceneManager
    {
        static readonly List<System.Action> builders = new List<System.Action>();
        static int active = -1;

        /// <summary>Registers a scene's builder under the next build index, and returns that index.</summary>
        public static int AddScene(System.Action build)
        {
            builders.Add(build);
            return builders.Count - 1;
        }

        /// <summary>Destroys the scene objects and builds the scene anew.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            // Here the old root objects are destroyed and the new scene is built at once, inside
            // this call, while Unity finishes loading the scene in the next frame.
            foreach (var go in Engine.objects.Where(g => g.inScene && g.transform.parent is null).ToArray()) Engine.DestroyNow(go);
            active = sceneBuildIndex;
            builders[sceneBuildIndex]();
        }

        public static Scene GetActiveScene() => new Scene { buildIndex = active };
    }
}
