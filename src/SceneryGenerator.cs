/*
 * Spawns background scenery props and scrolls them right while a level runs. The generator starts
 * disabled and is switched on by GameStart. Each Update moves every tracked prop by speed times
 * frame time and moves the spawn cursor _nextSceneryX by the same amount. A new prop is placed
 * once the cursor passes -512, and a prop is despawned once its x plus MinX passes 512. Spawning
 * stops when time left reaches 18, GameOver despawns every prop, and ChangeScrollingSpeed rescales
 * the speed set in the inspector.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SceneryGenerator : MonoBehaviour
{
	/// <summary>
	/// Parallel to _sceneryProps: index i in both lists is the same prop, so entries must be added
	/// and removed together.
	/// </summary>
	private List<Transform> _sceneryPropsTransforms = new List<Transform>();
	private List<SceneryProp> _sceneryProps = new List<SceneryProp>();
	
	public LootTable sceneryPrefabs;
	public int minSpacing = 300;
	public int maxSpacing = 600;
	public float zValue;
	public float speed = 150; // speed needs to move slow due to the distance it has from the camera
	private Transform _anchor;
	/// <summary>
	/// Spawn cursor: the x where the next prop's MaxX bound is placed. It scrolls with the props.
	/// </summary>
	private float _nextSceneryX;
	
	private float _originalSpeed;
	/// <summary>
	/// Once a TimeLeftUpdate value is at or below this, no more props are spawned, though existing
	/// props keep scrolling.
	/// </summary>
	private const int STOP_SPAWNING_AT_TIME_LEFT = 18;
	private bool _isSpawning;

	// Use this for initialization
	void Awake ()
	{
		_anchor = SkinDownloadManager.Instance.sceneryAnchor;
		_originalSpeed = speed;

		if (enabled)
		{
			// Set disabled by default, this is so levels that don't have scenery can not 
			// instantiate the enitre scenery system. Enable/disable is due to a hack with
			// CompareX, the correct way would be to LoadScene("case_x"); otherwise
			// enabled should already be false
			enabled = false;
			
			GenericNotificationCenter.AddListener(OnGameStart, NotificationType.GameStart);
			GenericNotificationCenter.AddListener(OnGameOver, NotificationType.GameOver);
			GenericNotificationCenter.AddListener(OnChangeScrollingSpeed, NotificationType.ChangeScrollingSpeed);
			// Listeners are added only when the component starts enabled, while OnDestroy removes
			// them in every case.
			GenericNotificationCenter.AddListener(OnTimeLeftUpdate, NotificationType.TimeLeftUpdate);
		}
	}
	
	private void OnDestroy()
	{
		GenericNotificationCenter.RemoveListener(OnGameStart, NotificationType.GameStart);
		GenericNotificationCenter.RemoveListener(OnGameOver, NotificationType.GameOver);
		GenericNotificationCenter.RemoveListener(OnChangeScrollingSpeed, NotificationType.ChangeScrollingSpeed);
		GenericNotificationCenter.RemoveListener(OnTimeLeftUpdate, NotificationType.TimeLeftUpdate);
	}
	
	private void Update()
	{
		float xOffset = speed * Time.deltaTime;
		
		if (_isSpawning)
		{
			_nextSceneryX += xOffset;
			
			// At most one prop is created per frame. For example, a cursor at -600 with speed 150
			// reaches -512 after about 0.6 seconds.
			if (_nextSceneryX > -512f)
			{
				CreateNextSceneryProp();
			}
		}

		// Iterates backwards so that RemoveAt does not skip the entry after a removed prop.
		for (int i = _sceneryPropsTransforms.Count - 1; i >= 0; i--) 
		{
			Transform sceneryPropTransform = _sceneryPropsTransforms[i];
			SceneryProp sceneryProp = _sceneryProps[i];
			sceneryPropTransform.localPosition += new Vector3(xOffset, 0, 0);
			
			if (sceneryPropTransform.localPosition.x + sceneryProp.MinX > 512f)
			{
				sceneryProp.Despawn();
				_sceneryPropsTransforms.RemoveAt(i);
				_sceneryProps.RemoveAt(i);
			}
		}
	}
	
	private void OnGameStart(Notification note)
	{
		enabled = true;
		_isSpawning = true;
		// The first gap is subtracted from the cursor's current value; from 0 with a gap of 400
		// the cursor sits at -400, already past -512, so the first prop appears on the next frame.
		_nextSceneryX -= UnityEngine.Random.Range(minSpacing, maxSpacing);
	}
	
	private void OnGameOver(Notification note)
	{
		enabled = false;
		
		foreach (SceneryProp sceneryProp in _sceneryProps) 
		{
			sceneryProp.Despawn();
		}
		
		_sceneryPropsTransforms.Clear();
		_sceneryProps.Clear();
	}
	
	private void OnChangeScrollingSpeed(Notification note)
	{
		// note.data must be a boxed float. The factor always applies to the original speed, so a
		// factor of 0.5 gives 75 from 150, and the factors never compound.
		float speedFactor = (float)note.data;
		speed = _originalSpeed * speedFactor;
	}
	
	private void OnTimeLeftUpdate(Notification note)
	{
		float timeLeft = (float)note.data;
		
		if (_isSpawning && timeLeft <= STOP_SPAWNING_AT_TIME_LEFT)
		{
			_isSpawning = false;
		}
	}

	private void CreateNextSceneryProp()
	{
		Transform sceneryPropTransform = sceneryPrefabs.GetRandomItem();
		SceneryProp sceneryProp = sceneryPropTransform.GetComponent<SceneryProp>();
		Vector3 position = sceneryPropTransform.localPosition;
		// Puts the prop's MaxX bound at the cursor; for example, a cursor of -500 and MaxX of 200
		// give x = -700.
		position.x = _nextSceneryX - sceneryProp.MaxX;
		position.z = zValue;
		Vector3 originalScale = sceneryPropTransform.localScale;
		sceneryPropTransform.parent = _anchor;
		sceneryPropTransform.localPosition = position;
		// Changing the parent alters the local scale, so the prefab's local scale is restored
		// afterwards.
		sceneryPropTransform.localScale = originalScale;
		
		_sceneryPropsTransforms.Add(sceneryPropTransform);
		_sceneryProps.Add(sceneryProp);
		
		// Continuing the example, a MinX of -200 moves the cursor to -700, and a random gap of 300
		// to 600 is then subtracted.
		_nextSceneryX += sceneryProp.MinX;
		_nextSceneryX -= UnityEngine.Random.Range(minSpacing, maxSpacing);
		
		// About half the props are mirrored by flipping the root UITexture's uv rect to x 1 and
		// width -1; child textures are left unflipped.
		if (UnityEngine.Random.value < 0.5) 
		{
			UITexture texture = sceneryPropTransform.GetComponent<UITexture>();
			
			if (texture != null)
			{
				Rect rect = texture.uvRect;
				rect.x = 1;
				rect.width = -1;
				texture.uvRect = rect;
			}
		}
	}
}
