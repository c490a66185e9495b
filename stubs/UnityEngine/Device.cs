// Stand-in for Unity's device and player services: Input (keys and touches), PlayerPrefs kept in
// memory, Application, SceneManager, AudioSource, AudioClip and ParticleSystem (nothing is heard or
// drawn). Written from src/'s calls and shared/standin.md.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        Escape
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        private static Touch[] s_Touches = new Touch[0];

        // HOST: input for the coming frame only.
        public static void PressKey(KeyCode key)
        {
            s_Keys.Add(key);
        }

        public static void SetTouches(params Touch[] touches)
        {
            s_Touches = touches;
        }

        internal static void EndFrame()
        {
            s_Keys.Clear();
            s_Touches = new Touch[0];
        }

        public static bool GetKeyDown(KeyCode key) => s_Keys.Contains(key);

        public static int touchCount => s_Touches.Length;

        public static Touch GetTouch(int index) => s_Touches[index];
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Only ints are held, and only in memory for this process. Unity's PlayerPrefs also stores
        /// floats and strings and keeps them between runs.
        /// </summary>
        private static readonly Dictionary<string, int> s_Values = new Dictionary<string, int>();

        public static int GetInt(string key) => GetInt(key, 0);

        public static int GetInt(string key, int defaultValue) => s_Values.TryGetValue(key, out int v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            s_Values[key] = value;
        }

        // HOST
        public static void DeleteAll()
        {
            s_Values.Clear();
        }
    }

    public static class Application
    {
        // HOST: what a phone would have done, kept for a run to read.
        public static bool quitRequested;
        public static string openedURL;

        /// <summary>
        /// Quit and OpenURL only record the request here; in Unity they close the player and open
        /// the link.
        /// </summary>
        public static void Quit()
        {
            quitRequested = true;
        }

        public static void OpenURL(string url)
        {
            openedURL = url;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop. In Unity it turns false once the clip ends.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            public float duration;
        }

        public MainModule main = new MainModule { duration = 1f };
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        private static int s_Active;
        private static int? s_Pending;

        public static Scene GetActiveScene() => new Scene { buildIndex = s_Active };

        /// <summary>
        /// Outside Engine.Step the scene switches at once, and during a frame it switches at the
        /// frame's end. Unity loads the scene in the next frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            s_Pending = sceneBuildIndex;
            if (!Engine.s_InFrame)
            {
                LoadPending();
            }
        }

        internal static void LoadPending()
        {
            if (s_Pending.HasValue)
            {
                Engine.Clear();
                s_Active = s_Pending.Value;
                s_Pending = null;
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    // Only for PlayerPower's using directive.
    public interface ISocialPlatform
    {
    }
}
