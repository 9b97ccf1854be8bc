/*
 * Removes its object from play when a replay starts, the game ends or the level editor pauses,
 * listening for these only while the component is enabled.
 */
using UnityEngine;

public class DespawnOnGameOverOrStartReplay : MonoBehaviour
{
    void OnEnable()
    {
		GenericNotificationCenter<NotificationType, Notification>.AddListener(Destruct, NotificationType.StartReplay);
		GenericNotificationCenter<NotificationType, Notification>.AddListener(Destruct, NotificationType.GameOver);
		GenericNotificationCenter<NotificationType, Notification>.AddListener(Destruct, NotificationType.LevelEditorPause);
    }

    /// <summary>
    /// Removal mirrors OnEnable, so a despawned, disabled object stops receiving these
    /// notifications.
    /// </summary>
    void OnDisable()
    {
		GenericNotificationCenter<NotificationType, Notification>.RemoveListener(Destruct, NotificationType.StartReplay);
		GenericNotificationCenter<NotificationType, Notification>.RemoveListener(Destruct, NotificationType.GameOver);
		GenericNotificationCenter<NotificationType, Notification>.RemoveListener(Destruct, NotificationType.LevelEditorPause);
    }

    /// <summary>
    /// Pooled objects go back to their pool; an object without a PoolObject component is destroyed
    /// and a warning is logged.
    /// </summary>
    void Destruct(Notification note)
    {
        PoolObject poolObject = GetComponent<PoolObject>();
        if (poolObject != null)
        {
            poolObject.Despawn();
        }
        else
        {
            AVDebug.LogWarning("Should we use a Pool for this object? - " + name);
            Destroy(gameObject);
        }
    }
}
