using UnityEngine;

/// <summary>
/// Default gun that gets assigned to the player. It doesn't have an ammo limit
/// but always has a penalty on the score. This is done so that the player doesn't just
/// spam the use of this gun
/// </summary>
public class DefaultWeapon : Weapon
{
	#region Inspector variables
	public int pointsPenalty = -50;
	#endregion

	/// <summary>
	/// Posts the penalty before spawning the projectile, so every shot costs points whether or not
	/// it hits anything.
	/// </summary>
	public override PoolObject Fire()
	{
		// The position is zero because the penalty is not tied to a place on screen.
		ScoreChangeData scoreChange = new ScoreChangeData(ScoreChangeData.Source.CondomDispenser, pointsPenalty, Vector3.zero);
		GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.AddToScore, scoreChange);

		return base.Fire();
	}
}
