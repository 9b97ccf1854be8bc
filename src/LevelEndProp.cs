using UnityEngine;

public class LevelEndProp : MonoBehaviour 
{
	void Start () 
	{
		Vector3 position = transform.localPosition;
		// Example: y 192 with UIManualHeight 1024 gives 192 / 384 * 512 = 256.
		position.y = position.y / 384 * (AspectRatioFixer.UIManualHeight / 2); // 384 is half the height of the base layout, this makes all the props stick to the level end
		
		transform.localPosition = position;
	}
}
