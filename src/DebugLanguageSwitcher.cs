/*
 * Adds English and Icelandic buttons to the debug view that set Localization's current language,
 * subscribing in Start and unsubscribing when destroyed.
 */
using UnityEngine;

public class DebugLanguageSwitcher : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		DebugViewManager.OnDebugView += OnDebugView;
	}

	void OnDestroy()
	{
		DebugViewManager.OnDebugView -= OnDebugView;
	}

	void OnDebugView()
	{
		GUILayout.BeginHorizontal();

		if (GUILayout.Button("English"))
		{
			Localization.instance.currentLanguage = "English";
		}

		if (GUILayout.Button("Icelandic"))
		{
			Localization.instance.currentLanguage = "Icelandic";
		}

		GUILayout.EndHorizontal();
	}
}
