/*
 * Debug panel that edits the dispenser's tuning fields live through sliders. Its Tweak button
 * toggles the sliders, and it subscribes to the debug view in Start and unsubscribes on destroy.
 */
using UnityEngine;

[RequireComponent( typeof( CondomDispenser ) )]
public class TweakCondomDispenserValues : MonoBehaviour
{
	private CondomDispenser condomDispenser;
	private bool isTweaking = false;

	private void Start()
	{
		condomDispenser = GetComponent<CondomDispenser>();
		DebugViewManager.OnDebugView += OnDebugView;
	}
	 
	private void OnDestroy()
	{
		DebugViewManager.OnDebugView -= OnDebugView;
	}

	private static void ShowFloatSlider( string label, ref float output, float min, float max )
	{
		GUILayout.Label( label + " " + output );
		// Passing by ref writes the slider value straight into the dispenser field.
		output = GUILayout.HorizontalSlider( output, min, max );
	}

	private static void ShowIntSlider( string label, ref int output, int min, int max )
	{
		GUILayout.Label( label + " " + output );
		// Slider values are truncated, so 2.9 becomes 2.
		output = (int)GUILayout.HorizontalSlider( output, min, max );
	}

	private void OnDebugView()
	{
		if ( GUILayout.Button( "Tweak" ) )
		{
			isTweaking = !isTweaking;
		}

		if ( isTweaking )
		{
			ShowFloatSlider( "Move Speed", ref condomDispenser.moveSpeed, 500f, 10000f );
			ShowFloatSlider( "Recoil Offset", ref condomDispenser.recoilOffset, 0f, 20f );
			ShowFloatSlider( "Recoil Time Out", ref condomDispenser.recoilTimeOut, 0f, 0.5f );
			ShowFloatSlider( "Recoil Time In", ref condomDispenser.recoilTimeIn, 0f, 0.5f );
			ShowIntSlider( "Max Queue (0 = infinite)", ref condomDispenser.maxQueuedTaps, 0, 10 );
		}
	}
}
