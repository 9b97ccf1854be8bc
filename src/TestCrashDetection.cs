using UnityEngine;

/// <summary>
/// Disables a GameObject, to test the crash detection
/// </summary>
public class TestCrashDetection : MonoBehaviour 
{
	/// <summary>
	/// Must be assigned in the Inspector; if it is unassigned, Start throws.
	/// </summary>
	[SerializeField] GameObject go;

	void Start () 
	{
		go.SetActive(false);
	}
}
