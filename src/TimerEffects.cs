/*
 * Shows the whole seconds left from each TimeLeftUpdate notification and clears the label on
 * GameStart. For each new value of 10 or less, it plays a tick sound, pops the label from 3x scale
 * back to normal, and fades its color from red back to white. Reset stops these tweens and
 * restores normal scale and white color.
 */
using UnityEngine;

/// <summary>
/// Controls the label in the bottom left corner which shows the remaining time of the current level.
/// Manages also the flashing red when the bell rings.
/// 
/// Also notice that the 'panic' effect uses iTween. 
/// </summary>
public class TimerEffects : MonoBehaviour
{
    private UILabel label;
    /// <summary>
    /// Last second value that triggered a panic; starts at 0.
    /// </summary>
    int lastPanicNumber = 0;
    void Awake()
    {
        label = GetComponentInChildren<UILabel>();
        label.text = string.Empty;
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnGameStart, NotificationType.GameStart);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnGameOver, NotificationType.GameOver);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnTimeLeftUpdate, NotificationType.TimeLeftUpdate);
    }

    private void OnGameOver(Notification note)
    {
    }

    void OnDestroy()
    {
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnGameOver, NotificationType.GameOver);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnGameStart, NotificationType.GameStart);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnTimeLeftUpdate, NotificationType.TimeLeftUpdate);
    }

    private void OnGameStart(Notification note)
    {
        label.text = string.Empty;
    }

    private void OnTimeLeftUpdate(Notification note)
    {
        // note.data must be a boxed float, and the cast truncates, so 9.7 shows as 9.
        int timeLeft = (int)(float)note.data;
        label.text = timeLeft.ToString();
        // Repeated updates within the same whole second panic only once: 9.9 and 9.2 both give 9,
        // so only the first one triggers.
        if (timeLeft <= 10 && lastPanicNumber != timeLeft)
        {
            lastPanicNumber = timeLeft;
            Panic();
        }
    }

    public void Reset()
    {
        iTween.Stop(gameObject);
        transform.localScale = Vector3.one;
        label.color = Color.white;
        label.MarkAsChangedLite();
    }

    private void Panic()
    {
        SoundManager.Play(SoundEvent.countDownTick);
        // Stops earlier tweens first, so a new panic restarts from 3x rather than stacking on the
        // last one.
        iTween.Stop(gameObject);
        transform.localScale = Vector3.one * 3;
        iTween.ScaleTo(gameObject, iTween.Hash(
                    "scale", Vector3.one,
                    "time", 0.5f));
        iTween.ValueTo(gameObject, iTween.Hash(
                "from", 0,
                "to", 1,
                "time", 0.75f,
                "onupdate", "OniTweenUpdate",
                "onupdatetarget", gameObject
        ));
    }

    private void OniTweenUpdate(float newValue)
    {
        // Green and blue rise from 0 to 1 with the tween, turning pure red into white.
        label.color = new Color(1, newValue, newValue);
        label.MarkAsChangedLite();
    }
}
