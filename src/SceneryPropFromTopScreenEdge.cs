/*
 * After the base spawn setup, moves the prop up half of UIManualHeight.
 */
using UnityEngine;

public class SceneryPropFromTopScreenEdge : SceneryProp 
{
	protected override void OnSpawnMsg ()
	{
		base.OnSpawnMsg ();
		
		_transform.localPosition += new Vector3(0, AspectRatioFixer.UIManualHeight/2);
	}
}
