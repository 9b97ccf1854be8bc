/*
 * Wobbles an object around the local position it had when enabled. A 0.8 s linear tween first
 * blends it toward the wobble path, and once the tween reports 1, Update takes over and sets the
 * position from two Perlin noise samples each frame.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class CelebrityIdleAnim : MonoBehaviour
{
	const float MAX_DISPLACEMENT = 100f;
	const float NOISE_SPEED = 0.7f;
	
	const float Y_OFFSET = 100.0f;

	Vector3 _originalPosition;
	float _noiseX;
	float _noiseY;

	bool _isWobbling;


	void OnEnable()
	{
		_originalPosition = transform.localPosition;
		// A new random noise row on each enable keeps wobbling objects out of step with one
		// another.
		_noiseY = Random.value * 300;
		_isWobbling = false;
		MyTween.ValueTo(this, 0f, 1f, 0.8f, OnTweenTransitToWobbling, 0f, MyTween.Ease.linear, null, MyTween.Loop.none, 0, false);
	}

	void OnTweenTransitToWobbling(float f)
	{
		if (f == 1f)
		{
			_isWobbling = true;
		}
		else
		{
			transform.localPosition = transform.localPosition * (1-f) + GetNextWobblyPosition()*f;
		}
	}


	void Update()
	{
		if (_isWobbling)
		{
			transform.localPosition = GetNextWobblyPosition();
		}
	}


	Vector3 GetNextWobblyPosition()
	{
		_noiseX += NOISE_SPEED * Time.deltaTime;

		float randomX = Mathf.PerlinNoise(_noiseX, _noiseY) - 0.5f;
		float randomY = Mathf.PerlinNoise(_noiseX, _noiseY + Y_OFFSET) - 0.5f;

		return _originalPosition + new Vector3(randomX * MAX_DISPLACEMENT, randomY * MAX_DISPLACEMENT);
	}
}
