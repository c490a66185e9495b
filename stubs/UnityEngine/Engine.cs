// Stand-in for the Unity player's frame loop. HOST: Engine.Step() runs one frame of 0.02 s,
// Engine.Run(seconds) runs frames for that long. Written from shared/standin.md.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame lasts exactly 0.02 s and runs FixedUpdate exactly once. In Unity frame time
        /// varies, and FixedUpdate can run zero or several times in one frame.
        /// </summary>
        internal const float DeltaTime = 0.02f;
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour, string, float)> s_Invokes = new List<(MonoBehaviour, string, float)>();
        private static readonly List<(Object, float)> s_Destroys = new List<(Object, float)>();
        private static readonly HashSet<(Collider, Collider)> s_Contacts = new HashSet<(Collider, Collider)>();
        internal static bool s_InFrame;

        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / DeltaTime); i++)
            {
                Step();
            }
        }

        public static void Step()
        {
            try
            {
                Frame();
            }
            finally
            {
                s_InFrame = false;
            }
            SceneManagement.SceneManager.LoadPending();
            Input.EndFrame();
            UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.EndFrame();
        }

        private static void Frame()
        {
            s_InFrame = true;
            frameCount++;
            time = frameCount * DeltaTime;
            foreach (MonoBehaviour b in Running(false))
            {
                if (!b.m_Started && b.IsAlive() && b.enabled && b.gameObject.activeInHierarchy)
                {
                    b.m_Started = true;
                    b.Send("Start");
                }
            }
            SendRunning("FixedUpdate");
            Physics.Step(s_Contacts);
            SendRunning("Update");
            foreach (Coroutine c in s_Coroutines.Where(c => c.Due()).ToList())
            {
                s_Coroutines.Remove(c);
                if (c.OwnerRunning())
                {
                    c.MoveNext();
                }
            }
            foreach (var call in s_Invokes.Where(i => i.Item3 <= time + 1e-4f).ToList())
            {
                s_Invokes.Remove(call);
                if (call.Item1.IsAlive())
                {
                    call.Item1.Send(call.Item2);
                }
            }
            foreach (var d in s_Destroys.Where(d => d.Item2 <= time + 1e-4f).ToList())
            {
                s_Destroys.Remove(d);
                DestroyNow(d.Item1);
            }
        }

        private static List<MonoBehaviour> Running(bool started)
        {
            return GameObject.Active()
                .SelectMany(g => g.m_Components.OfType<MonoBehaviour>())
                .Where(b => b.enabled && (!started || b.m_Started)).ToList();
        }

        private static void SendRunning(string message)
        {
            foreach (MonoBehaviour b in Running(true))
            {
                if (b.IsAlive() && b.enabled && b.gameObject.activeInHierarchy)
                {
                    b.Send(message);
                }
            }
        }

        internal static void SendAll(GameObject target, string message, object arg)
        {
            foreach (MonoBehaviour b in target.m_Components.OfType<MonoBehaviour>().ToList())
            {
                if (b.IsAlive() && b.m_Awake && target.activeInHierarchy)
                {
                    b.Send(message, arg);
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_Destroys.Add((obj, time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || !obj.IsAlive())
            {
                return;
            }
            if (obj is Component component)
            {
                (component as MonoBehaviour)?.Disable();
                (component as MonoBehaviour)?.Send("OnDestroy");
                component.m_Destroyed = true;
                component.gameObject.m_Components.Remove(component);
                return;
            }
            var root = (GameObject)obj;
            List<GameObject> tree = root.Tree().ToList();
            foreach (GameObject g in tree)
            {
                foreach (MonoBehaviour b in g.m_Components.OfType<MonoBehaviour>().ToList())
                {
                    b.Disable();
                    if (b.m_Awake)
                    {
                        b.Send("OnDestroy");
                    }
                }
            }
            root.transform.SetParentLocal(null);
            foreach (GameObject g in tree)
            {
                g.m_Destroyed = true;
                s_Objects.Remove(g);
            }
        }

        // Unloads the scene: every object is destroyed at once, with its messages.
        internal static void Clear()
        {
            foreach (GameObject g in s_Objects.Where(g => g.transform.parent == null).ToList())
            {
                DestroyNow(g);
            }
            s_Destroys.Clear();
            s_Invokes.Clear();
            s_Coroutines.Clear();
            s_Contacts.Clear();
        }
    }
}
