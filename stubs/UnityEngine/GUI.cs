// Stand-in for the Unity engine's immediate-mode GUI (UnityEngine: GUI, GUILayout, GUIStyle, GUIText): each OnGUI
// pass records its buttons and labels, so that the host can list them and click one on the next pass.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIStyle
    {
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public static class GUI
    {
        private static List<string> _recording = new List<string>();
        private static string _click;

        public static bool enabled { get; set; } = true;

        /// <summary>What the last OnGUI pass showed: "[button] text" and "label" lines.</summary>
        public static List<string> shown { get; private set; } = new List<string>();

        /// <summary>The host clicks the button of that text on the next OnGUI pass.</summary>
        public static void Click(string text) { _click = text; }

        internal static void BeginPass()
        {
            _recording = new List<string>();
            enabled = true;
        }

        internal static void EndPass()
        {
            shown = _recording;
            _click = null;
        }

        internal static bool Button(string text)
        {
            _recording.Add("[button] " + text);
            if (enabled && _click == text)
            {
                _click = null;
                return true;
            }
            return false;
        }

        internal static void Label(string text) { _recording.Add(text); }

        public static bool Button(Rect position, string text) { return Button(text); }
        public static void Label(Rect position, string text) { Label(text); }
        public static void DrawTexture(Rect position, Texture image) { Label("[texture] " + (image == null ? "none" : image.name)); }
    }

    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Button(text); }
        public static void Label(string text, params GUILayoutOption[] options) { GUI.Label(text); }
        /// <summary>
        /// Returns value unchanged in this stub, so the slider never moves; Unity returns the
        /// dragged value.
        /// </summary>
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
        {
            GUI.Label("[slider] " + value);
            return value;
        }
        public static void Space(float pixels) { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(string style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
    }

    public enum TextAlignment
    {
        Left,
        Center,
        Right
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    /// <summary>A legacy on-screen text; the host's show lists it.</summary>
    public class GUIText : Behaviour
    {
        public string text = "";
        public TextAlignment alignment;
        public TextAnchor anchor;
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static Matrix4x4 matrix { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    /// <summary>
    /// Has no members in this stub, unlike Unity's matrix of sixteen floats.
    /// </summary>
    public struct Matrix4x4
    {
    }
}
