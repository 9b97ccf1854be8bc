// Stand-in for the native side of the plug-ins (Prime31's, the ad SDKs') calling back into Unity: each answer is
// delivered on a later frame, as the plug-ins' messages were.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    internal class PluginCallbacks : MonoBehaviour
    {
        private static PluginCallbacks _instance;
        private static readonly List<Action> _pending = new List<Action>();

        // Runs the action on the next frame; actions queued while running wait for the frame after. A new scene (the
        // relay destroyed) drops what was pending for the old one.
        public static void Later(Action action)
        {
            if (_instance == null)
            {
                _pending.Clear();
                var go = new GameObject("PluginCallbacks");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<PluginCallbacks>();
            }
            _pending.Add(action);
        }

        private void Update()
        {
            Action[] due = _pending.ToArray();
            _pending.Clear();
            foreach (var action in due)
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    Debug.Log(ex);
                }
            }
        }
    }
}
