/*
 * Weapon upgrade that fires homing condoms on its own. While armed, it listens for VirusSpawned
 * and, for each spawned virus, spawns a condom from its own pool, aims it at the virus's transform
 * and posts it as FireIndependently. Ammo is counted down once per spawned virus and posted after
 * every change, and IsEmpty turns true at zero.
 */
using UnityEngine;

public class HomingCondomWeapon : Weapon
{
	#region Inspector variables
	public PoolObject homingCondomPrefab;
	public int homingAmmo;
	#endregion

	#region Non serialized fields
	int _homingAmmoLeft;

    Pool _homingCondomPool;
	#endregion

	public override void Arm()
	{
		base.Arm();

		_homingCondomPool = Pool.Get(homingCondomPrefab);
		_homingAmmoLeft = homingAmmo;
		GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.UpdateWeaponUpgradeAmmoLeft, _homingAmmoLeft);

		GenericNotificationCenter<NotificationType, Notification>.AddListener(OnVirusSpawned, NotificationType.VirusSpawned);
	}

	public override void Disarm()
	{
		base.Disarm();

		GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnVirusSpawned, NotificationType.VirusSpawned);
	}

    void OnVirusSpawned(Notification note)
    {
        // note.data must be the spawned Virus; the cast throws otherwise.
        Virus virus = (Virus)note.data;

        PoolObject homingCondom = _homingCondomPool.Spawn(false, null);
        homingCondom.GetComponent<HomingCondom>().target = virus.transform;
        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.FireIndependently, homingCondom);

        _homingAmmoLeft--;
        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.UpdateWeaponUpgradeAmmoLeft, _homingAmmoLeft);
    }

	public override bool IsEmpty{get{return _homingAmmoLeft <= 0;}}
}
