using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

/// <summary>
/// Counts the game's fixed steps (ticks), records what the player does in a level as
/// RecordedEvents, gives them as the replay data sent with a score, and plays a recording back by
/// posting its events again at their ticks.
/// </summary>
public class RecordingManager : MonoBehaviour
{
    private static RecordingManager _instance;

    /// <summary>
    /// Steps since the game started, restarted when the celebrity leaves (the countdown and the
    /// recording count from there).
    /// </summary>
    public static int Ticks { get; private set; }

    /// <summary>
    /// True while a level is played, not replayed; the dispenser fires only while this is true.
    /// </summary>
    public bool IsRecording { get; private set; }
    public bool IsPlayingBack { get; private set; }
    /// <summary>
    /// The Facebook id of the player whose recording is played back.
    /// </summary>
    public string selectedFacebookId;

    private List<RecordedEvent> _events = new List<RecordedEvent>();
    private int _playbackIndex;
    private int _playedBackHits;
    private int _recordedLevelIndex;
    private Level _recordedLevelWithStageEffects;

    public static RecordingManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(RecordingManager)) as RecordingManager;
                if (_instance == null)
                {
                    AVDebug.LogError(string.Format("No gameObject with {0} component exists. Make sure to create a gameObject with {0} component", new StackFrame().GetMethod().DeclaringType));
                }
            }
            return _instance;
        }
    }

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            AVDebug.LogWarning(string.Format("{0} Instance already exists on another gameObject. Destroying this gameObject {1}", GetType().Name, gameObject.name));
            Destroy(gameObject);
            return;
        }

        _instance = this;
        DontDestroyOnLoad(gameObject);

        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnGameStart, NotificationType.GameStart);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnGameOver, NotificationType.GameOver);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnCelebrityDisappeared, NotificationType.CelebrityDisappeared);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnFire, NotificationType.Fire);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnSpawnCondom, NotificationType.SpawnCondom);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnPickedUpWeaponUpgrade, NotificationType.PickedUpWeaponUpgrade);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnPickedUpSpermicidalWave, NotificationType.PickedUpSpermicidalWave);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnFireSpermicidalWave, NotificationType.FireSpermicidalWave);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnHitSomething, NotificationType.HitSomething);
        DebugViewManager.OnDebugView += OnDebugView;
    }

    void OnDestroy()
    {
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnGameStart, NotificationType.GameStart);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnGameOver, NotificationType.GameOver);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnCelebrityDisappeared, NotificationType.CelebrityDisappeared);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnFire, NotificationType.Fire);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnSpawnCondom, NotificationType.SpawnCondom);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnPickedUpWeaponUpgrade, NotificationType.PickedUpWeaponUpgrade);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnPickedUpSpermicidalWave, NotificationType.PickedUpSpermicidalWave);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnFireSpermicidalWave, NotificationType.FireSpermicidalWave);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnHitSomething, NotificationType.HitSomething);
        DebugViewManager.OnDebugView -= OnDebugView;
    }

    /// <summary>
    /// Called by GameUpdateManager once per fixed step of a game. A played-back event is posted in
    /// the step that began with the tick it was recorded at.
    /// </summary>
    public void CustomFixedUpdate()
    {
        if (IsPlayingBack)
        {
            while (_playbackIndex < _events.Count && _events[_playbackIndex].tick <= Ticks)
            {
                RecordedEvent recordedEvent = _events[_playbackIndex++];
                // Hits are only compared, at the end of the replay.
                if (recordedEvent.GetRecordedEventType() != RecordedEvent.RecordedEventType.HitValidation)
                {
                    recordedEvent.PlayBack();
                }
            }
        }
        Ticks++;
    }

    /// <summary>
    /// The recorded events as bytes (RecordedEvent.EncodeAsBytes, one after the other) in Base64.
    /// </summary>
    public string GetReplayData()
    {
        List<byte> data = new List<byte>();
        foreach (RecordedEvent recordedEvent in _events)
        {
            recordedEvent.EncodeAsBytes(data);
        }
        return Convert.ToBase64String(data.ToArray());
    }

    /// <summary>
    /// Loads a recording and clears the stage; the level's next GameStart plays it back.
    /// </summary>
    void StartPlayback(string replayData, string facebookId)
    {
        byte[] data = Convert.FromBase64String(replayData);
        int index = 0;
        _events.Clear();
        while (index < data.Length)
        {
            RecordedEvent recordedEvent = RecordedEvent.DecodeFromBytes(data, ref index);
            if (recordedEvent == null)
            {
                break;
            }
            _events.Add(recordedEvent);
        }

        selectedFacebookId = facebookId;
        IsPlayingBack = true;
        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.StartReplay);
    }

    void OnDebugView()
    {
        // The summary is the one screen that can go straight back to playing the level.
        if (!IsPlayingBack && _events.Count > 0 && MenuManager.CurrentState == MenuManager.MenuState.ViewingGameOverSummary &&
            GUILayout.Button("Play Back Last Game"))
        {
            // A win has moved the current level on; the summary reloads the level by its index.
            LevelsManager.Instance.CurrentLevelIndex = _recordedLevelIndex;
            StartPlayback(GetReplayData(), SocialManager.Instance.userID);
            GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.MenuTransition, MenuManager.MenuTransition.GameOver);
            // Leaving the summary has loaded a level from disk; a level with stage effects is chosen again.
            if (_recordedLevelWithStageEffects != null)
            {
                GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.SelectLevelWithStageEffects, _recordedLevelWithStageEffects);
            }
        }
    }

    void OnGameStart(Notification note)
    {
        Ticks = 0;
        _playbackIndex = 0;
        _playedBackHits = 0;
        IsRecording = !IsPlayingBack;
        if (IsRecording)
        {
            _events.Clear();
            _recordedLevelIndex = LevelsManager.Instance.CurrentLevelIndex;
            _recordedLevelWithStageEffects = LevelsManager.Instance.SelectedLevelWithStageEffects;
        }
    }

    /// <summary>
    /// The intro's length varies, so the countdown and the recorded ticks start from here.
    /// </summary>
    void OnCelebrityDisappeared(Notification note)
    {
        Ticks = 0;
        if (IsRecording)
        {
            _events.Clear();
        }
    }

    void OnGameOver(Notification note)
    {
        IsRecording = false;
        if (!IsPlayingBack)
        {
            return;
        }
        IsPlayingBack = false;

        // The replay should catch what the recording caught up to the same tick.
        int recordedHits = 0;
        foreach (RecordedEvent recordedEvent in _events)
        {
            if (recordedEvent.GetRecordedEventType() == RecordedEvent.RecordedEventType.HitValidation && recordedEvent.tick <= Ticks)
            {
                recordedHits++;
            }
        }
        if (recordedHits != _playedBackHits)
        {
            GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.PlayerMayHaveCheated);
        }
        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.EndReplay);
    }

    void OnFire(Notification note)
    {
        if (IsRecording)
        {
            FireRecordedEvent recordedEvent = new FireRecordedEvent();
            recordedEvent.position = (Vector2)note.data;
            _events.Add(recordedEvent);
        }
    }

    /// <summary>
    /// Posted by the dispenser with its local position, only while recording.
    /// </summary>
    void OnSpawnCondom(Notification note)
    {
        if (IsRecording)
        {
            SpawnCondomRecordedEvent recordedEvent = new SpawnCondomRecordedEvent();
            recordedEvent.position = (Vector2)note.data;
            _events.Add(recordedEvent);
        }
    }

    void OnPickedUpWeaponUpgrade(Notification note)
    {
        if (IsRecording)
        {
            PickedUpWeaponUpgradeRecordedEvent recordedEvent = new PickedUpWeaponUpgradeRecordedEvent();
            recordedEvent.pickupType = (PickupType)(int)note.data;
            _events.Add(recordedEvent);
        }
    }

    void OnPickedUpSpermicidalWave(Notification note)
    {
        if (IsRecording)
        {
            _events.Add(new PickedUpSpermicidalWaveRecordedEvent());
        }
    }

    void OnFireSpermicidalWave(Notification note)
    {
        if (IsRecording)
        {
            _events.Add(new FiredSpermicidalWaveRecordedEvent());
        }
    }

    void OnHitSomething(Notification note)
    {
        if (IsPlayingBack)
        {
            _playedBackHits++;
        }
        if (!IsRecording)
        {
            return;
        }

        HitEvent hitEvent = (HitEvent)note.data;
        Vector3 hitPosition = hitEvent.hitObject.transform.localPosition;
        Vector3 projectilePosition = hitEvent.projectile.transform.localPosition;

        HitRecordedEvent recordedEvent = new HitRecordedEvent();
        recordedEvent.hitObjectName = hitEvent.hitObject.name;
        recordedEvent.time = Time.time;
        recordedEvent.hitObjectPosition = new Vector2(hitPosition.x, hitPosition.y);
        recordedEvent.projectilePosition = new Vector2(projectilePosition.x, projectilePosition.y);
        _events.Add(recordedEvent);
    }
}
