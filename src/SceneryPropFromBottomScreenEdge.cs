/*
 * After the base spawn setup, moves the prop down half of UIManualHeight.
 */
using UnityEngine;

public class SceneryPropFromBottomScreenEdge : SceneryProp 
{
	protected override void OnSpawnMsg ()
	{
		base.OnSpawnMsg ();
		
		_transform.localPosition += new Vector3(0, -AspectRatioFixer.UIManualHeight/2);
	}
}
