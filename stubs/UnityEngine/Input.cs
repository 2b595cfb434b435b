// Stand-in for UnityEngine's Input (engine; the state the host sets: keys held, axes, the pointer and touches).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        A = 97,
        D = 100,
        E = 101,
        Q = 113,
        S = 115,
        W = 119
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
        public Vector2 deltaPosition { get; set; }

        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static Vector3 s_MousePosition;
        static Touch[] s_Touches = new Touch[0];

        public static bool GetKey(KeyCode key)
        {
            return s_Keys.Contains(key);
        }

        public static float GetAxis(string axisName)
        {
            // Unity throws an ArgumentException for an axis name that is not set up in its input
            // settings; here any name never given to SetAxis reads as 0.
            return s_Axes.TryGetValue(axisName, out float value) ? value : 0f;
        }

        public static Vector3 mousePosition
        {
            get { return s_MousePosition; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])s_Touches.Clone(); }
        }

        // Host-facing setters.
        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                s_Keys.Add(key);
            }
            else
            {
                s_Keys.Remove(key);
            }
        }

        public static void SetAxis(string axisName, float value)
        {
            s_Axes[axisName] = value;
        }

        public static void SetMousePosition(Vector3 position)
        {
            s_MousePosition = position;
        }

        public static void SetTouches(Touch[] touches)
        {
            s_Touches = touches ?? new Touch[0];
        }

        internal static void Reset()
        {
            s_Keys.Clear();
            s_Axes.Clear();
            s_MousePosition = Vector3.zero;
            s_Touches = new Touch[0];
        }
    }
}
