/*
 * Pooled obstacle that reports its type to the level editor. It despawns once it scrolls past
 * GAME_WIDTH, and each spawn re-enables its collider and clears its rotation.
 */
using UnityEngine;

public class Obstacle : Collidable, ILevelEditorGameEntity {
	
	public ObstacleType type;
	private PoolObject _poolObject;
	
	// ILevelEditorGameEntity
	ushort ILevelEditorGameEntity.GetTypeForEncoding() 
	{
		// Encoded as a ushort, so ObstacleType values must fit in 0 to 65535.
		return (ushort)type;
	}
	
	LevelEditorGameEntityType ILevelEditorGameEntity.GetGameEntityType() 
	{
		return LevelEditorGameEntityType.Obstacle;
	}

	// Use this for initialization
	protected override 	void Awake () {
		base.Awake();
		_poolObject = GetComponent<PoolObject>();
	}
	
	void CustomFixedUpdate () 
	{
		if (transform.localPosition.x > GameConstants.GAME_WIDTH)
		{
			_poolObject.Despawn();
		}
	}
	
	void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			// A press on an obstacle still posts a Fire request at the mouse's screen position.
			GenericNotificationCenter.Post(NotificationType.Fire, new Vector2(Input.mousePosition.x, Input.mousePosition.y));
		}
	}
	
	protected virtual void OnSpawnMsg()
	{
		GetComponent<Collider>().enabled = true;
		transform.rotation = Quaternion.identity;
	}

	public void Despawn()
	{
		_poolObject.Despawn();
	}
}
