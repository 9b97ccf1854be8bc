/*
 * Plays background music on two AudioSources of one persistent object and crossfades between them
 * when game notifications arrive. Start puts the menu clip on source 0; GameStart fades the
 * playing source out, StartSpawningEnemies switches to the game clip with no fade time, and
 * GameOver crossfades back to the menu clip over one second. FadeTo and the fade callbacks share
 * currentSource (being faded in) and nextSource (the other source, faded out and then reused),
 * with volumes scaled by SoundManager's MusicVolume.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    private static MusicManager _instance;
    /// <summary>
    /// Looks up the component in the scene on first access and caches it; if none exists it logs an
    /// error and returns null.
    /// </summary>
    public static MusicManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(MusicManager)) as MusicManager;
                if (_instance == null)
                {
                    AVDebug.LogError(string.Format("No gameObject with {0} component exists. Make sure to create a gameObject with {0} component", new System.Diagnostics.StackFrame().GetMethod().DeclaringType));
                }
            }

            return _instance;
        }
    }

    public AudioClip gameMusic;
    public AudioClip menuMusic;

    private int track;

    private AudioSource[] sources;
    private int currentSource;
    private int nextSource;

    /// <summary>
    /// The first instance to wake survives scene loads; any later copy destroys its own game
    /// object.
    /// </summary>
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
    }

    void Start()
    {
        sources = GetComponents<AudioSource>();
        // At least two sources are needed because the crossfade alternates between indices 0 and
        // 1.
        AVDebug.Assert(sources.Length >= 2, "Make sure you have at least 2 Audio Sources set up on the game object hosting the MusicManager");

        sources[0].clip = menuMusic;
        sources[0].Play();
        // currentSource is still 0 here, so this sets the volume of the source just started.
        sources[currentSource].volume = SoundManager.Instance.MusicVolume;

        nextSource = 1;

        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnGameStart, NotificationType.GameStart);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnStartSpawningEnemies, NotificationType.StartSpawningEnemies);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnGameOver, NotificationType.GameOver);
    }

    void OnDestroy()
    {
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnGameStart, NotificationType.GameStart);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnStartSpawningEnemies, NotificationType.StartSpawningEnemies);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnGameOver, NotificationType.GameOver);
    }

    /// <summary>
    /// Starts the clip silent on the idle source, makes it current, and tweens 0 to 1 over fadeTime
    /// for OnFadeUpdate to turn into volumes. Only the menu clip loops.
    /// </summary>
    void FadeTo(AudioClip clip, float fadeTime)
    {
        AudioSource nextAudioSource = sources[nextSource];

        nextAudioSource.clip = clip;
        nextAudioSource.loop = clip == menuMusic;
        nextAudioSource.Play();
        nextAudioSource.volume = 0;

        currentSource = nextSource;

        // Toggles 0 and 1. From Start's state the first call makes currentSource 1 and nextSource
        // 0, so nextSource now names the outgoing source.
        nextSource = (nextSource + 1) % 2;

        nextAudioSource.time = 0;

        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, iTween.Hash("time", fadeTime, "from", 0, "to", 1, "onupdate", "OnFadeUpdate", "onupdatetarget", gameObject));
    }

    void OnFadeUpdate(float newVolume)
    {
        // Holds the outgoing source, because FadeTo swapped the indices before the tween began.
        int index = nextSource;

        // A silent outgoing source stays silent. At 0.25 with MusicVolume 0.8 the old source gets
        // 0.6 and the new one 0.2.
        if (sources[index].volume != 0)
        {
            sources[index].volume = (1 - newVolume) * SoundManager.Instance.MusicVolume;
        }

        sources[currentSource].volume = newVolume * SoundManager.Instance.MusicVolume;

        if (newVolume == 1)
        {
            sources[index].Stop();
        }
    }

    void FadeOutCurrentSource(float fadeTime)
    {
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, iTween.Hash("time", fadeTime, "from", 1, "to", 0, "onupdate", "OnFadeOutCurrentSourceUpdate", "onupdatetarget", gameObject));
    }
    void OnFadeOutCurrentSourceUpdate(float newVolume)
    {
        sources[currentSource].volume = newVolume * SoundManager.Instance.MusicVolume;
    }

    public void SetMusicVolume(float value)
    {
        // Sets the raw value, without MusicVolume scaling, and only on the current source.
        sources[currentSource].volume = value;
    }

    private void OnGameStart(Notification note)
    {
        FadeOutCurrentSource(0.5f);
    }

    private void OnStartSpawningEnemies(Notification note)
    {
        FadeTo(gameMusic, 0);
    }

    private void OnGameOver(Notification note)
    {
        FadeTo(menuMusic, 1f);
    }
}
