/*
 * Shows a hidden debug menu that a four-finger touch toggles. It offers buttons to wipe
 * PlayerPrefs, clear the asset bundle cache and post a ResetData notification. It then lets other
 * components draw extra controls through the static OnDebugView callback.
 */
using UnityEngine;
using System;

public class DebugViewManager : MonoBehaviour 
{
    public static Action OnDebugView;

    bool _showDebug;
    bool _isExpanded = true;

	void Update () 
    {
        // Toggles in the frame where the first of exactly four touches ends.
        if (Input.touchCount == 4 && Input.touches[0].phase == TouchPhase.Ended)
        {
            _showDebug = !_showDebug;
        }
	}

    void OnGUI()
    {
        if (_showDebug && _isExpanded)
        {
            if (GUILayout.Button("Delete PlayerPrefs (Restart app suggested)", GameConstants.DebugButtonWidth, GameConstants.DebugButtonHeight))
            {
                PlayerPrefs.DeleteAll();
            }

            if (GUILayout.Button("Clean cache (asset bundles)", GameConstants.DebugButtonWidth, GameConstants.DebugButtonHeight))
            {
                Caching.CleanCache();
            }

            if (GUILayout.Button("Reset Data", GameConstants.DebugButtonWidth, GameConstants.DebugButtonHeight))
            {
                GenericNotificationCenter<CoreNotificationType, CoreNotification>.Post(CoreNotificationType.ResetData);
            }

            // Subscribers such as Logger add their GUILayout controls here, inside the same OnGUI
            // pass.
            if (OnDebugView != null)
            {
                OnDebugView();
            }
        }
    }


}
