/*
 * After the base spawn setup, moves the prop down half of GAME_HEIGHT.
 */
using UnityEngine;

public class SceneryPropFromiPadBottom : SceneryProp 
{
	protected override void OnSpawnMsg ()
	{
		base.OnSpawnMsg ();
		
		_transform.localPosition += new Vector3(0, -GameConstants.GAME_HEIGHT/2);
	}
}
