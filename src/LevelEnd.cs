using UnityEngine;

public class LevelEnd : MonoBehaviour 
{
	public float xOffset = 1600; // 1024 (level end pos) + 512 (half width of LevelEnd) + 64 (camera ext. over right edge of screen) = 1600
	
	private void OnDisable()
	{
		// Destroyed on disable rather than reused.
		Destroy(gameObject);
	}
}
