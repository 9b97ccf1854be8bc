/*
 * Gives an object a looping squash-and-stretch from iTween and, each frame, a Perlin-noise drift
 * around its starting local position.
 */
using UnityEngine;

public class CellAnim : MonoBehaviour
{
	private const float MAX_DISPLACEMENT = 20f;
	private const float NOISE_SPEED = 0.7f;
	private const float Y_OFFSET = 100.0f;
	private Vector3 _originalPosition;
	private float _noiseX;
	private float _noiseY;

	void Awake()
	{
		_originalPosition = transform.localPosition;
		_noiseY = Random.value * 300;
	}

	void Start()
	{
		// Ping-pongs between the current scale and 1.05 x by 0.95 y, taking a random 0.5 to 0.8 s
		// per leg so that cells pulse out of step.
		iTween.ScaleTo(gameObject, iTween.Hash("islocal", true, "time", Random.Range(0.5f, 0.8f), "y", .95f * transform.localScale.y, "x", 1.05f * transform.localScale.x, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.pingPong));
	}

	void Update()
	{
		transform.localPosition = GetNextWobblyPosition();
	}

	private Vector3 GetNextWobblyPosition()
	{
		_noiseX += NOISE_SPEED * Time.deltaTime;

		float randomX = Mathf.PerlinNoise(_noiseX, _noiseY) - 0.5f;
		float randomY = Mathf.PerlinNoise(_noiseX, _noiseY + Y_OFFSET) - 0.5f;

		// Noise minus 0.5 lies near -0.5 to 0.5, so the offset stays near ±10 units per axis.
		return _originalPosition + new Vector3(randomX * MAX_DISPLACEMENT, randomY * MAX_DISPLACEMENT);
	}
}
