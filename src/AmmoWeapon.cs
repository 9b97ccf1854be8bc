/*
 * Weapon with a finite amount of ammo. Arm refills the count from the inspector value ammo, and
 * each Fire spends one before spawning through the base class. Both post the remaining count as
 * UpdateWeaponUpgradeAmmoLeft, and IsEmpty turns true once the count reaches zero.
 */
using UnityEngine;

/// <summary>
/// Simple weapon where a fixed amount of condoms can be fired.
/// </summary>
public class AmmoWeapon : Weapon
{
	#region Inspector variables
	public int ammo;
	#endregion

	#region Non serialize fields
	int _ammoLeft;
	#endregion

	public override void Arm()
	{
		base.Arm();

		_ammoLeft = ammo;
		GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.UpdateWeaponUpgradeAmmoLeft, _ammoLeft);
	}

	public override PoolObject Fire()
	{
		AVDebug.Assert(_ammoLeft > 0, "No ammo left in "+type+" but still trying to fire. Incosistent behaviour");
		_ammoLeft--;
		GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.UpdateWeaponUpgradeAmmoLeft, _ammoLeft);

		return base.Fire();
	}

	public override bool IsEmpty{get{return _ammoLeft <= 0;}}
}
