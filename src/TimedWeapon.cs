/*
 * Weapon upgrade that fires automatically for a set time. Arm converts time and fireRatePerMinute
 * into fixed-step tick counts. UpdateWeapon counts them down, posting a Fire at the mouse position
 * every _ticksBetweenFires ticks and the remaining whole seconds on every tick.
 */
using UnityEngine;

public class TimedWeapon : Weapon
{
	#region Inspector variables
	public float time;
	public int fireRatePerMinute;
	#endregion

	int _ticksLeftToReset;
	int _ticksBetweenFires;
	int _ticksToNextFire;

	public override void Arm()
	{
		base.Arm();

		_ticksLeftToReset = (int)(time / Time.fixedDeltaTime);

		// For example, 120 shots per minute with a 0.02 s step gives 0.5 s, or about 25 ticks
		// before truncation.
		float secondsPerFire = 60f / fireRatePerMinute;
		_ticksBetweenFires = (int)(secondsPerFire / Time.fixedDeltaTime);
		_ticksToNextFire = _ticksBetweenFires;
	}

	public override void UpdateWeapon()
	{
		// Only fire if we are not playing back a recording. Otherwise we would fire doubulte as many shots
		if (!RecordingManager.Instance.IsPlayingBack)
		{
			_ticksToNextFire--;
			if (_ticksToNextFire == 0)
			{
				GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.Fire, new Vector2(Input.mousePosition.x, Input.mousePosition.y));
				_ticksToNextFire += _ticksBetweenFires;
			}
		}

        // The time countdown runs during playback too; only firing is skipped.
        _ticksLeftToReset--;
        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.UpdateWeaponUpgradeTimeLeft, GetTimeLeft());
	}

    int GetTimeLeft()
    {
        return (int)(_ticksLeftToReset * Time.fixedDeltaTime);
    }

	public override bool IsEmpty{get{return GetTimeLeft() <= 0; }}
}
