/*
 * Base class for the player's weapons. Arm fetches the pool for condomPrefab, and Fire plays
 * fireSound and spawns one condom from that pool. UpdateWeapon, Disarm and IsEmpty are hooks for
 * subclasses to override. Arm must run before Fire, since the pool is only looked up there.
 */
using UnityEngine;

public abstract class Weapon : MonoBehaviour
{
	#region Inspector variables
	public PickupType type;
	public PoolObject condomPrefab;
	public bool isAutomatic;
	public SoundEvent fireSound = SoundEvent.shoot;
	#endregion

	protected Weapon(){}

	#region Non serialized fields
	Pool _condomsPool;
	#endregion

	public virtual void Arm()
	{
		AVDebug.Log("Arming "+type+" at tick "+RecordingManager.Ticks);

		_condomsPool = Pool.Get(condomPrefab);
		AVDebug.Assert(_condomsPool != null, "Make sure that you have initialised the pool of "+condomPrefab+" in the PrePooler found in the BootStrap gameObject");
	}

	public virtual void Disarm()
	{
		AVDebug.Log("Disarming "+type);
	}

	public virtual void UpdateWeapon()
	{
		
	}

	public virtual PoolObject Fire()
	{
		SoundManager.Play(fireSound);
        return _condomsPool.Spawn(false, null);
	}

	public virtual bool IsEmpty{get{return false;}}
}
