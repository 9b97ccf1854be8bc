/*
 * Latches a press reported through OnPress and turns it into at most one Fire notification per
 * CustomFixedUpdate, carrying the mouse position read at posting time. Notifications switch
 * whether presses are accepted: off at game start and during replays, on again when enemy spawning
 * starts or a replay ends.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class FireInputController : MonoBehaviour
{
    /// <summary>
    /// Set by OnPress and cleared once Fire is posted, so several presses between two fixed steps
    /// produce a single Fire.
    /// </summary>
    bool _hasMouseBeenPressed;

    /// <summary>
    /// Starts true and only the notification handlers change it; a press arriving while it is false
    /// is dropped, not queued for later.
    /// </summary>
    bool _isTakingInput = true;

    void Awake()
    {
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnGameStart, NotificationType.GameStart);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnStartSpawningEnemies, NotificationType.StartSpawningEnemies);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnStartReplay, NotificationType.StartReplay);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnEndReplay, NotificationType.EndReplay);
    }

    void OnDestroy()
    {
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnGameStart, NotificationType.GameStart);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnStartSpawningEnemies, NotificationType.StartSpawningEnemies);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnStartReplay, NotificationType.StartReplay);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnEndReplay, NotificationType.EndReplay);
    }

    void OnPress(bool isPressed)
    {
        if (isPressed && _isTakingInput)
        {
            _hasMouseBeenPressed = true;
        }
    }

    /// <summary>
    /// Ticked by the game update loop while playing; Input.mousePosition is sampled here, so the
    /// Fire position is where the pointer is now, not where it was pressed.
    /// </summary>
    public void CustomFixedUpdate()
    {
        if(_hasMouseBeenPressed)
        {
            GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.Fire, new Vector2(Input.mousePosition.x, Input.mousePosition.y));
            _hasMouseBeenPressed = false;
        }        
    }

    void OnGameStart(Notification note)
    {
        _isTakingInput = false;
    }
    void OnStartSpawningEnemies(Notification note)
    {
        _isTakingInput = true;
    }

    void OnStartReplay(Notification note)
    {
        _isTakingInput = false;
    }

    void OnEndReplay(Notification note)
    {
        _isTakingInput = true;      
    }
}
