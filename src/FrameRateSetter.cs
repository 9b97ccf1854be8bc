using UnityEngine;

//Sets target framerate for a mobile device
public class FrameRateSetter : MonoBehaviour 
{
	/// <summary>
	/// Set once at Start, this caps rendering at 60 frames per second.
	/// </summary>
	private void Start () 
    {
		Application.targetFrameRate = 60;
	}
}
