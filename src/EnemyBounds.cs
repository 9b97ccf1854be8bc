/*
 * Holds a vertical band, minY to maxY, that other code fills in.
 */
using UnityEngine;

public class EnemyBounds : MonoBehaviour
{
	#region Variables - Public

	[HideInInspector]
	public float minY;

	[HideInInspector]
	public float maxY;

	#endregion

	#region Methods

	public float Range()
	{
		return maxY - minY;
	}
	#endregion
}
