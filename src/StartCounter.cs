/*
 * Runs the pre-game countdown 3, 2, 1, GO! in fixed-step ticks and then tells the game to start
 * spawning enemies. A CelebrityDisappeared notification arms it. FixedUpdate then plays the coming
 * sound once and, whenever RecordingManager.Ticks reaches _nextAnimationTick, shows the next label
 * scaling down from 4x; each finished scale tween schedules the next step. After GO! the next step
 * posts StartSpawningEnemies and slides the counter off to the right. Awake also hands this
 * instance to the level spawn manager.
 */
using UnityEngine;

/// <summary>
/// Scales up the 3, 2, 1, GO! Count up text
/// </summary>
public class StartCounter : MonoBehaviour
{
    public bool HasPlayedStartSound = true;
    /// <summary>
    /// Ticks between a finished scale tween and the next step, and also the absolute tick at which
    /// an armed countdown first fires.
    /// </summary>
    private const int INITIAL_DELAY_TICKS = 1;
    private const float TIME_PER_NUMBER = 0.5f;
    private const int START_NUMBER = 3;

    private int _count;
    private UILabel _label;
    /// <summary>
    /// Tick at which FixedUpdate runs the next step; -1 while disarmed.
    /// </summary>
    private int _nextAnimationTick = -1;
    private Vector3 originalPos;

    private void Awake()
    {
        _label = GetComponentInChildren<UILabel>();
        originalPos = transform.localPosition;

        LevelFromDiskGameEntitySpawnManager.Instance.StartCounter = this;

        GenericNotificationCenter<NotificationType, Notification>.AddListener(
            OnCelebrityDisappeared, NotificationType.CelebrityDisappeared);
    }

    private void OnDestroy()
    {
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(
            OnCelebrityDisappeared, NotificationType.CelebrityDisappeared);
    }

    private void OnEnable()
    {
        _label.enabled = false;
    }

    private void OnCelebrityDisappeared(Notification note)
    {
        _label.enabled = true;
        _count = START_NUMBER;
        iTween.Stop(gameObject);
        transform.localPosition = originalPos;
        // The first step waits for Ticks to equal 1, not for one tick from now.
        _nextAnimationTick = INITIAL_DELAY_TICKS;
        HasPlayedStartSound = false;
    }

    private void FixedUpdate()
    {
        if (!HasPlayedStartSound)
        {
            HasPlayedStartSound = true;
            SoundManager.Play(SoundEvent.coming);
        }
        if (RecordingManager.Ticks == _nextAnimationTick)
        {
            // _count runs 3, 2, 1, 0 for "3", "2", "1" and "GO!"; the fifth step, at -1, ends the
            // countdown.
            if (_count >= 0)
            {
                UpdateLabel();
                transform.localScale = Vector3.one * 4;
                // The tween runs on fixed update like the tick counter, and its completion
                // callback schedules the next step.
                iTween.ScaleTo(gameObject, iTween.Hash(
                    "usefixedupdate", true,
                    "scale", Vector3.one,
                    "time", TIME_PER_NUMBER,
                    "onupdate", "OniTweenUpdate",
                    "onupdatetarget", gameObject,
                    "oncomplete", "OniTweenScaleComplete",
                    "oncompletetarget", gameObject));
                _count--;
            }
            else
            {
                // Posted once: the countdown is disarmed until the next celebrity leaves.
                _nextAnimationTick = -1;
                GenericNotificationCenter<NotificationType, Notification>.Post(
                    NotificationType.StartSpawningEnemies);
                iTween.MoveTo(gameObject, iTween.Hash(
                     "islocal", true,
                     "x", 1024,
                     "time", TIME_PER_NUMBER,
                     "easetype", iTween.EaseType.easeInBack,
                     "onupdate", "OniTweenUpdate",
                     "onupdatetarget", gameObject));
            }
        }
    }

    private void UpdateLabel()
    {
        if (_count > 0)
        {
            _label.text = _count.ToString();
        }
        else if (_count == 0)
        {
            _label.text = "GO!";
        }
    }

    private void OniTweenUpdate()
    {
        _label.MarkAsChangedLite();
    }

    private void OniTweenScaleComplete()
    {
        // Nothing else advances _nextAnimationTick during the count, so without this callback the
        // sequence stalls.
        _nextAnimationTick = RecordingManager.Ticks + INITIAL_DELAY_TICKS;
    }
}
