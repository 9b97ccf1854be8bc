/*
 * Runs the on-screen button that fires the spermicidal wave and shows how many waves are in
 * inventory. A click does not fire. It only sets a pending flag, and only when there is stock, no
 * wave is already in the scene, and fewer than MAX_WAVES_PER_LEVEL waves have been used this
 * level. The next call to CustomFixedUpdate then posts FireSpermicidalWave, consumes one item and
 * refreshes the counter. A playback notification sets the same flag without these checks.
 * Notification listeners reset the per-level state, enable the button, add stock and clear the
 * in-scene flag.
 */
using UnityEngine;

public class ButtonSpermicidalWave : MonoBehaviour 
{
	
	/// <summary>
	/// Static so the wave pickup can fly to the button through GetTransform; each Awake overwrites
	/// it, so the last button to wake wins.
	/// </summary>
	private static Transform _transform;
	public UISprite sprite;
	public UILabel counter;
	
	/// <summary>
	/// Last value passed to SetButtonEnabled, kept so that enabling an already enabled button does
	/// not restart the flash.
	/// </summary>
	private bool _isEnabled;
	/// <summary>
	/// Pending fire request, set by OnClick or playback and cleared by CustomFixedUpdate.
	/// </summary>
	private bool _hasBeenPressed;
	private bool _waveInScene;
	private int _usedWavesInThisLevel;
	private int _flashesRemaining;

	public static Transform GetTransform() 
	{
		return _transform;
	}

	// Use this for initialization
	void Awake () 
	{
		_transform = transform;
	}
	
	void OnEnable()
	{
		GenericNotificationCenter.AddListener(OnPickedUpSpermicidalWave, NotificationType.PickedUpSpermicidalWave);
		GenericNotificationCenter.AddListener(OnPlaybackFireSpermicidalWave, NotificationType.PlaybackFireSpermicidalWave);
		GenericNotificationCenter.AddListener(OnGameStart, NotificationType.GameStart);
		GenericNotificationCenter.AddListener(OnStartSpawningEnemies, NotificationType.StartSpawningEnemies);
		GenericNotificationCenter.AddListener(OnSpermicidalWaveDespawned, NotificationType.SpermicidalWaveDespawned);
		
		UpdateCounterLabel();
	}
	
	void OnDisable()
	{
		GenericNotificationCenter.RemoveListener(OnPickedUpSpermicidalWave, NotificationType.PickedUpSpermicidalWave);
		GenericNotificationCenter.RemoveListener(OnPlaybackFireSpermicidalWave, NotificationType.PlaybackFireSpermicidalWave);
		GenericNotificationCenter.RemoveListener(OnGameStart, NotificationType.GameStart);
		GenericNotificationCenter.RemoveListener(OnStartSpawningEnemies, NotificationType.StartSpawningEnemies);
		GenericNotificationCenter.RemoveListener(OnSpermicidalWaveDespawned, NotificationType.SpermicidalWaveDespawned);
	}
	
	/// <summary>
	/// Must be called by an owner's fixed step; it handles at most one pending fire per call,
	/// posting the fire before consuming the inventory item.
	/// </summary>
	public void CustomFixedUpdate()
	{
		if (_hasBeenPressed)
		{
			_hasBeenPressed = false;
			GenericNotificationCenter.Post(NotificationType.FireSpermicidalWave);
			GenericInventoryManager<StoreProductId, InventoryItem>.Instance.Consume(InventoryItem.specialwave);
			UpdateCounterLabel();
		}
	}
	
	private void OnGameStart(Notification note)
	{
		_waveInScene = false;
		_usedWavesInThisLevel = 0;
		// The collider stays off until StartSpawningEnemies, so the button gets no clicks before
		// enemies spawn.
		GetComponent<Collider>().enabled = false;
	}
	
	private void OnStartSpawningEnemies(Notification note)
	{
		GetComponent<Collider>().enabled = true;
		// Button state follows the stock when spawning starts; for example, a count of 0 dims the
		// button.
		SetButtonEnabled(HasInInventory());
	}
	
	private void OnPickedUpSpermicidalWave(Notification note)
	{
		Logger.LogFlurryEvent("Picked up Spermicidal Wave");
		GenericInventoryManager<StoreProductId, InventoryItem>.Instance.Increment(InventoryItem.specialwave);
		UpdateCounterLabel();
		SetButtonEnabled(true);
	}
	
	private void OnPlaybackFireSpermicidalWave(Notification note)
	{
		_hasBeenPressed = true;
	}
	
	private void OnSpermicidalWaveDespawned(Notification note)
	{
		_waveInScene = false;
	}
	
	private void OnClick()
	{
		if (HasInInventory())
		{
			// At most MAX_WAVES_PER_LEVEL waves a level; the limit message shows the same number.
			if (_usedWavesInThisLevel < GameConstants.MAX_WAVES_PER_LEVEL)
			{
				// Allows only one wave at a time, because _waveInScene clears only on
				// SpermicidalWaveDespawned or GameStart.
				if (_waveInScene == false && _hasBeenPressed == false)
				{
					_waveInScene = true;
					_hasBeenPressed = true;
					_usedWavesInThisLevel++;
					Logger.LogFlurryEvent("Used Spermicidal Wave");
					
					// The fixed step consumes this wave later, so the last one disables the button now.
					if (GetCountInInventory() <= 1)
					{
						SetButtonEnabled(false);
					}
				}
			}
			else
			{
				Logger.LogFlurryEvent("Tried Spermicidal Wave but reached limit per level");
				GenericNotificationCenter.Post(NotificationType.ShowGenericNotification, string.Format(Localization.instance.Get("spermicidalWave.limitPerLevelReached"), GameConstants.MAX_WAVES_PER_LEVEL));
			}
		}
		else
		{
			GenericNotificationCenter.Post(NotificationType.ShowGenericNotification, Localization.instance.Get("spermicidalWave.needToBuyNotification"));
		}
	}
	
	private void SetButtonEnabled(bool isEnabled)
	{
		// Disabling stops any running alpha tween and any pending Flash, then leaves the sprite
		// dimmed at 0.2 alpha.
		if (isEnabled == false)
		{
			iTween.Stop(gameObject);
			CancelInvoke("Flash");
			sprite.alpha = 0.2f;
		}
		else if (_isEnabled == false)
		{
			Invoke("Flash", 0.5f);
		}
		
		_isEnabled = isEnabled;
	}
	
	/// <summary>
	/// Worked trace: 5 → fade down; then 4 (even) → fade down again from 1; 3 → fade up; 2 → fade
	/// down; 1 → fade up; at 0 it stops at alpha 1. Each fade takes 0.2 seconds.
	/// </summary>
	protected virtual void Flash()
	{
		_flashesRemaining = 5;
		sprite.alpha = 1;
		AlphaDown();
	}
	
	private void AlphaDown()
	{
		AnimateAlpha(1.0f, 0.0f);
	}
	
	private void AlphaUp()
	{
		AnimateAlpha(0.0f, 1.0f);
	}
	
	/// <summary>
	/// iTween finds OniTweenUpdateSpriteAlpha and OniTweenFadeComplete by name on this game object,
	/// so renaming either method silently stops the flash.
	/// </summary>
	private void AnimateAlpha(float from, float to)
	{
		float time = 0.2f;
		
		iTween.ValueTo(
			gameObject, iTween.Hash (
							"from", from, 
							"to", to, 
							"time", time,
							"onupdate", "OniTweenUpdateSpriteAlpha",
							"onupdatetarget", gameObject,
							"oncomplete", "OniTweenFadeComplete",
							"oncompletetarget", gameObject)
							);
	}
	
	private void OniTweenUpdateSpriteAlpha(float newAlpha)
	{
		sprite.alpha = newAlpha;
	}
	
	/// <summary>
	/// The parity of the remaining count picks the next direction: even fades down, odd fades up.
	/// </summary>
	private void OniTweenFadeComplete()
	{
		_flashesRemaining--;
		
		if (_flashesRemaining > 0)
		{
			if ((_flashesRemaining % 2) == 0) 
			{
				AlphaDown();
			}
			else
			{
				AlphaUp();
			}
		}
	}
	
	private void UpdateCounterLabel()
	{
		counter.text = GetCountInInventory().ToString();
	}
	
	private bool HasInInventory()
	{
		return GetCountInInventory() > 0;
	}
	
	/// <summary>
	/// Every stock check reads the inventory manager directly. Nothing is cached here.
	/// </summary>
	private int GetCountInInventory()
	{
		return GenericInventoryManager<StoreProductId, InventoryItem>.Instance.GetItemCount(InventoryItem.specialwave);
	}
}
