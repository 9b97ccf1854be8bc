using System;
using UnityEngine;

/// <summary>
/// One goal of a level, set in the inspector. While its level is played it counts its own progress
/// from the game's notifications and posts ObjectiveMet, with itself as data, when it becomes met.
/// </summary>
[Serializable]
public class LevelObjective
{
    public enum ObjectiveType
    {
        SurviveForXTime,
        CaptureXEnemies,
        LimitedAmmo,
    }

    public ObjectiveType type;
    /// <summary>
    /// Seconds to survive, enemies to capture, or the shots the level allows.
    /// </summary>
    public int target;
    /// <summary>
    /// anyEnemy, anySperm and anyVirus count every enemy of that group.
    /// </summary>
    public EnemyType enemyType = EnemyType.anyEnemy;
    /// <summary>
    /// AnyWeapon counts captures by every projectile.
    /// </summary>
    public PickupType weaponType = PickupType.AnyWeapon;

    /// <summary>
    /// Matching captures, or fixed steps survived since enemies started spawning.
    /// </summary>
    private int _count;

    /// <summary>
    /// Never above target, because the summary wins only when Actual equals target.
    /// </summary>
    public int Actual
    {
        get
        {
            switch (type)
            {
                case ObjectiveType.SurviveForXTime:
                    // Whole seconds counted in steps, so 50 steps of 0.02 s make exactly one second.
                    return Mathf.Min(_count / Mathf.RoundToInt(1f / Time.fixedDeltaTime), target);
                case ObjectiveType.CaptureXEnemies:
                    return Mathf.Min(_count, target);
                default:
                    // The dispenser never fires more shots than the level allows, so the limit
                    // always holds.
                    return target;
            }
        }
    }

    public bool IsMet
    {
        get { return Actual >= target; }
    }

    /// <summary>
    /// Called at GameStart for the level being played; progress starts again from zero.
    /// </summary>
    public void StartTracking()
    {
        _count = 0;
        if (type == ObjectiveType.CaptureXEnemies)
        {
            GenericNotificationCenter<NotificationType, Notification>.AddListener(OnHitSomething, NotificationType.HitSomething);
        }
        else if (type == ObjectiveType.SurviveForXTime)
        {
            // The timer posts one update per fixed step while it runs.
            GenericNotificationCenter<NotificationType, Notification>.AddListener(OnTimeLeftUpdate, NotificationType.TimeLeftUpdate);
        }
    }

    /// <summary>
    /// Called at GameOver; the progress stays readable for the summary.
    /// </summary>
    public void StopTracking()
    {
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnHitSomething, NotificationType.HitSomething);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnTimeLeftUpdate, NotificationType.TimeLeftUpdate);
    }

    private void OnHitSomething(Notification note)
    {
        HitEvent hitEvent = (HitEvent)note.data;
        if (IsOfEnemyType(hitEvent.hitObject.GetComponent<Enemy>().type) &&
            (weaponType == PickupType.AnyWeapon || hitEvent.projectile.type == weaponType))
        {
            Count();
        }
    }

    private void OnTimeLeftUpdate(Notification note)
    {
        Count();
    }

    private void Count()
    {
        bool wasMet = IsMet;
        _count++;
        if (!wasMet && IsMet)
        {
            GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.ObjectiveMet, this);
        }
    }

    private bool IsOfEnemyType(EnemyType hitType)
    {
        switch (enemyType)
        {
            case EnemyType.anyEnemy:
                return true;
            case EnemyType.anySperm:
                return hitType >= EnemyType.standardSperm && hitType <= EnemyType.goldSperm;
            case EnemyType.anyVirus:
                return hitType < EnemyType.standardSperm;
            default:
                return hitType == enemyType;
        }
    }
}
