// Stand-in for the Standard Assets' cross-platform input (the on-screen sticks and buttons).
// HOST: SetAxis, SetButtonDown and SetButtonUp, as the on-screen controls would. Written from
// src/'s calls and shared/standin.md.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        private static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        private static readonly HashSet<string> s_Held = new HashSet<string>();
        private static readonly HashSet<string> s_Down = new HashSet<string>();
        private static readonly HashSet<string> s_Up = new HashSet<string>();

        // Kept until changed.
        public static void SetAxis(string name, float value)
        {
            s_Axes[name] = value;
        }

        // Down in the coming frame, held until SetButtonUp.
        public static void SetButtonDown(string name)
        {
            s_Held.Add(name);
            s_Down.Add(name);
        }

        // Up in the coming frame.
        public static void SetButtonUp(string name)
        {
            s_Held.Remove(name);
            s_Up.Add(name);
        }

        internal static void EndFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
        }

        public static float GetAxis(string name) => s_Axes.TryGetValue(name, out float v) ? v : 0f;

        public static bool GetButtonDown(string name) => s_Down.Contains(name);

        public static bool GetButton(string name) => s_Held.Contains(name);

        public static bool GetButtonUp(string name) => s_Up.Contains(name);
    }
}
