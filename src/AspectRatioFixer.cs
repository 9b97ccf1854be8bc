using UnityEngine;

/// <summary>
/// Sets the NGUI root's manual height so that the layout keeps a reference width of 1024.
/// </summary>
public class AspectRatioFixer : MonoBehaviour
{
	private UIRoot uiRoot;

	/// <summary>
	/// Amount that the manual height has changed compared to a 1024X768 resolution.
	/// </summary>
	/// <value>The scale change.</value>
	public static float ScaleChange
	{
		get
		{
			return _scaleChange;
		}
	}
	private static float _scaleChange;

	public static int UIManualHeight
	{
		get
		{
			return _uiManualHeight;
		}
	}
	private static int _uiManualHeight;

	void Awake()
	{
		uiRoot = GetComponent<UIRoot>();
		// Read before the height is overwritten so the scale change can be computed.
		float oldManualHeight = uiRoot.manualHeight;

		// I found out that NGUI works with different settings than I thought I should.
		// The manualHeight of the UIRoot needs to be set to 768 for a resolution of 1024X768.
		// Reference Aspect Ratio is 1024/768 = 1.33333333333333
		uiRoot.manualHeight = (int)((float)GameConstants.GAME_WIDTH/Screen.width*Screen.height);
		// For example, 1024/1920*1080 gives 576, and 576/768 gives 0.75; an old height of zero
		// would make this infinite.
		_scaleChange = uiRoot.manualHeight / oldManualHeight;
		_uiManualHeight = uiRoot.manualHeight;
	}
}
