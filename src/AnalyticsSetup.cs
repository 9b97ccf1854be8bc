using UnityEngine;

public class AnalyticsSetup : MonoBehaviour {

	// Use this for initialization
	void Start () {
		#if UNITY_ANDROID || UNITY_ANDROID_HARDWARE
		FlurryAndroid.onStartSession("YOUR_FLURRY_API_KEY", false, false, false);
		#endif
	}
}
