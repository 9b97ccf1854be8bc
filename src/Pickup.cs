/*
 * Base for pooled pickups. A press sets a flag, and the next CustomFixedUpdate turns it into a
 * sound, the subclass's PickupAction and a 0.5-second eased move to GetTarget; the pickup despawns
 * when the move ends. A pickup also despawns past GAME_WIDTH, and OnSpawnMsg re-enables its
 * collider.
 */
using UnityEngine;

[RequireComponent(typeof(PoolObject))]
public abstract class Pickup : CompareXMonoBehaviour, ILevelEditorGameEntity 
{
	public const float PICKUP_ANIMATION_TIME = 0.5f;

	public PickupType type;
	private PoolObject _poolObject;
	/// <summary>
	/// The press is only recorded here, so PickupAction runs in the fixed step and not in the input
	/// callback.
	/// </summary>
	private bool _hasMouseBeenPressed;
	
	// ILevelEditorGameEntity
	ushort ILevelEditorGameEntity.GetTypeForEncoding()
	{
		return (ushort)type;
	}
	
	LevelEditorGameEntityType ILevelEditorGameEntity.GetGameEntityType()
	{
		return LevelEditorGameEntityType.Pickup;
	}
	
	protected abstract void PickupAction();

	// Use this for initialization
	void Awake () 
	{
		_poolObject = GetComponent<PoolObject>();
	}
	
	void CustomFixedUpdate () 
	{
		if (_hasMouseBeenPressed)
		{
			_hasMouseBeenPressed = false;
			SoundManager.Play(SoundEvent.pickup);
			PickupAction();
			AnimateTowardsTarget();
			// No further press reaches it while it flies to its target; a spawn turns it back on.
			GetComponent<Collider>().enabled = false;
		}
		
		if (transform.localPosition.x > GameConstants.GAME_WIDTH)
		{
			_poolObject.Despawn();
		}
	}
	
	void OnSpawnMsg()
	{
		GetComponent<Collider>().enabled = true;
	}
	
	void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			_hasMouseBeenPressed = true;
		}
	}
	
	private void AnimateTowardsTarget()
	{
		// The target position is read once when the move starts; if the target then moves, the
		// pickup still goes to the old point.
		iTween.MoveTo(
			gameObject, iTween.Hash(
							"usefixedupdate", true, 
							"position", GetTarget().position, 
							"time", PICKUP_ANIMATION_TIME, 
							"easetype", iTween.EaseType.easeOutCubic,
							"oncomplete", "OniTweenFinishedAnimatingTowardsTarget",
							"oncompletetarget", gameObject)
							);
	}
	
	protected virtual Transform GetTarget()
	{
		return CondomDispenser.GetTransform();
	}
	
	/// <summary>
	/// Called by name from iTween when the move finishes; subclasses that override it decide
	/// whether the pickup is despawned.
	/// </summary>
	protected virtual void OniTweenFinishedAnimatingTowardsTarget()
	{
		_poolObject.Despawn();
	}
}
