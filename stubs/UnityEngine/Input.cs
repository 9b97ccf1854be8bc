// Stand-in for the Unity engine's Input (UnityEngine): the mouse position, touches and keys are set by the host.
using System.Collections.Generic;

namespace UnityEngine
{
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
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum KeyCode
    {
        None,
        P = 112,
        R = 114
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
        private static Touch[] _touches = new Touch[0];
        private static Touch[] _nextTouches;

        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches { get { return _touches; } }
        public static int touchCount { get { return _touches.Length; } }
        public static bool GetKeyDown(KeyCode key) { return _keysDown.Contains(key); }

        /// <summary>The host presses a key for one frame.</summary>
        public static void PressKey(KeyCode key) { _keysDown.Add(key); }

        /// <summary>The host puts that many fingers on the screen for a frame; they lift (Ended) on the next.</summary>
        public static void Touch(int fingers)
        {
            _touches = new Touch[fingers];
            _nextTouches = new Touch[fingers];
            for (int i = 0; i < fingers; i++)
            {
                Vector2 p = new Vector2(mousePosition.x + i * 40, mousePosition.y);
                _touches[i] = new Touch { position = p, phase = TouchPhase.Began };
                _nextTouches[i] = new Touch { position = p, phase = TouchPhase.Ended };
            }
        }

        internal static void EndFrame()
        {
            _keysDown.Clear();
            _touches = _nextTouches ?? new Touch[0];
            _nextTouches = null;
        }
    }
}
