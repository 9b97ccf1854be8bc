/*
 * Plays game sound effects through one AudioSource per SoundEvent, created on first use, with the
 * event's integer value indexing both soundConfigs and audioSources. Awake sets the single
 * surviving instance, and the static Play, Stop and Loop wrappers forward to it, so Awake must run
 * before any of them. While recording is on, each play, stop, loop and stop-loop is appended with
 * the seconds since the previous action. PlayBack replays that list by scheduling Invoke calls at
 * the running sum of the delays. Recordings are written to PlayerPrefs as text and loaded from a
 * text resource in the same line format, and both volumes persist in PlayerPrefs.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// Set by Awake or by the Instance getter's scene search; the static wrappers read this field
	/// directly, not Instance, so they throw a null reference until a SoundManager has woken.
	/// </summary>
	private static SoundManager _instance;
	
	private bool isRecording;
	/// <summary>
	/// Recorded actions in the order they happened; 10000 is only the starting capacity, and the
	/// list grows past it.
	/// </summary>
	private List<SoundAction> soundActions = new List<SoundAction>(10000);
	/// <summary>
	/// Time.time of the previous recorded action, or of StartRecording, so each delay is relative
	/// to the action before it.
	/// </summary>
	private float lastRecordedTime;
	/// <summary>
	/// Index into soundActions of the next action PlayNextSound performs; PlayBack resets it to 0.
	/// </summary>
	private int currentPlaybackSound;
	
	private struct SoundAction
	{
		public SoundEvent soundEvent;
		public SoundActionType actionType;
		/// <summary>
		/// Seconds since the previous recorded action, not since recording started.
		/// </summary>
		public float delay;
	}
	
	private enum SoundActionType
	{
		Play,
		Stop,
		Loop,
		StopLoop
	}
	
	/// <summary>
	/// Indexed by the integer value of SoundEvent, so the array order must match the enum, with an
	/// entry for every value that is played.
	/// </summary>
	public SoundConfig[] soundConfigs;

	/// <summary>
	/// Same length and indexing as soundConfigs; entries stay null until GetAudioSourceFor first
	/// needs them.
	/// </summary>
	private AudioSource[] audioSources;
    /// <summary>
    /// Holds the source last used by _Play; the pitched, loop and stop paths don't change it.
    /// </summary>
    public static AudioSource SourceCelebSperm;
	
	public static SoundManager Instance
	{
		get
		{
			// Covers calls made before Awake; if no SoundManager exists, the field stays null and
			// an error is logged.
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
				
				if(_instance == null)
				{
					AVDebug.LogError(string.Format("No gameObject with {0} component exists. Make sure to create a gameObject with {0} component",new StackFrame().GetMethod().DeclaringType));
				}
				
			}
			
			return _instance;
		}
	}
	
	#region UNITY_FUNCS
	
	private void Awake()
	{
		// A second SoundManager, for example one in a newly loaded scene, destroys its own game
		// object so the persistent first instance keeps serving the static calls.
		if(_instance != null && _instance != this)
		{
			AVDebug.LogWarning(string.Format("{0} Instance already exists on another gameObject. Destroying this gameObject {1}", GetType().Name, gameObject.name));
			Destroy(gameObject);
			return;
		}
		
		_instance = this;
		DontDestroyOnLoad(gameObject);
		
		// Sized once here, so soundConfigs must be assigned before Awake and not resized later, or
		// GetAudioSourceFor indexes past the end.
		audioSources = new AudioSource[soundConfigs.Length];
		
		// Loads the values saved by SetSfxVolume and SetMusicVolume; the defaults apply when
		// nothing has been saved yet.
		sfxVolume = PlayerPrefs.GetFloat("sfxVolume", 1f);
		musicVolume = PlayerPrefs.GetFloat("musicVolume", GameConstants.MUSIC_VOLUME);
	}
	
	#endregion
	
	public bool IsRecording
	{
		// Setting true clears any earlier recording, while setting false keeps it for PlayBack or
		// DumpToPrefs.
		set
		{
			isRecording = value;
			if(isRecording)
			{
				StartRecording();
			}
			else
			{
				StopRecording();
			}
		}
		
		get
		{
			return isRecording;
		}
	}
	
	private void StartRecording()
	{
		isRecording = true;
		
		lastRecordedTime = Time.time;
		soundActions.Clear();
	}
	
	private void StopRecording()
	{
		isRecording = false;
	}
	
	private void RecordSoundAction(SoundEvent soundEvent, SoundActionType actionType)
	{
		SoundAction action;
		action.soundEvent = soundEvent;
		action.actionType = actionType;
		// Example: with StartRecording at Time.time 1.0 and actions at 2.0 and 3.5, the stored
		// delays are 1.0 and 1.5.
		action.delay = Time.time - lastRecordedTime;
		lastRecordedTime = Time.time;
		soundActions.Add(action);
	}
	
	public void PlayBack()
	{
		// Stops recording, so the replayed Play and Stop calls are not appended to the list being
		// replayed.
		isRecording = false;
		
		currentPlaybackSound = 0;
		PlaySounds();
	}
	
	private void PlaySounds()
	{
		// Delays are summed because each Invoke time counts from now, not from the previous
		// action; delays 1.0 and 1.5 fire at 1.0 and 2.5 seconds.
		float currentTime = 0;
		
		foreach(SoundAction soundAction in soundActions)
		{
			currentTime = currentTime + soundAction.delay;
			
			// Each Invoke runs PlayNextSound once, and that method picks its action by
			// currentPlaybackSound rather than by this loop's item.
			Invoke("PlayNextSound", currentTime);
		}
	}
	
	private void PlayNextSound()
	{
		SoundAction soundAction = soundActions[currentPlaybackSound];
		currentPlaybackSound++;
		
		switch(soundAction.actionType)
		{
		case SoundActionType.Play:
			// Goes through the static wrappers to the same instance, so replayed actions set up
			// their sources just as the originals did.
			Play (soundAction.soundEvent);
			break;
		case SoundActionType.Stop:
			Stop (soundAction.soundEvent);
			break;
		case SoundActionType.Loop:
			Loop (soundAction.soundEvent);
			break;
		case SoundActionType.StopLoop:
			StopLoop (soundAction.soundEvent);
			break;
		}
	}
	
	public void DumpToPrefs()
	{
		// The first line holds the action count, followed by one line per action giving the delay,
		// action type number and sound event number separated by spaces, such as "1.5 0 3". This
		// is the format LoadFromText parses.
		string dump = soundActions.Count + "\n";
		
		foreach(SoundAction soundAction in soundActions)
		{
			dump += soundAction.delay + " " + (int)soundAction.actionType + " " + (int)soundAction.soundEvent + "\n";
		}
		
		PlayerPrefs.SetString("audioRecording", dump);
		PlayerPrefs.Save();
	}
	
	public void DumpFromPrefs()
	{
		// Only logs the saved text and leaves soundActions unchanged.
		UnityEngine.Debug.Log (PlayerPrefs.GetString("audioRecording"));
	}
	
	public void LoadFromText()
	{
		// Reads the audioRecording resource in the format DumpToPrefs writes; int.Parse and
		// float.Parse throw on a malformed count or field.
		TextAsset textAsset = Resources.Load ("audioRecording", typeof(TextAsset)) as TextAsset;
		ByteReader br = new ByteReader(textAsset);
		int numberOfActions = int.Parse (br.ReadLine());
		
		soundActions.Clear();
		
		for(int i=0; i<numberOfActions; i++)
		{
			String line = br.ReadLine();
			String[] pieces = line.Split(' ');
			
			SoundAction soundAction;
			soundAction.delay = float.Parse (pieces[0]);
			// The numbers are cast to the enums without range checks, so they must follow the enum
			// order used when recording.
			soundAction.actionType = (SoundActionType)int.Parse (pieces[1]);
			soundAction.soundEvent = (SoundEvent)int.Parse (pieces[2]);
			
            soundActions.Add(soundAction);
		}
		
		// Replay starts as soon as loading finishes.
		PlayBack();
	}
	
	public static void PlayRandom(SoundEvent[] sounds)
	{
		AVDebug.Assert (sounds.Length != 0, "The passed sounds should not be empty");
		// With int arguments Random.Range excludes the maximum, so index falls in 0 to Length - 1.
		int index = UnityEngine.Random.Range (0, sounds.Length);
		SoundManager.Play(sounds[index]);
	}
	
	public static void PlayRandomPitch(SoundEvent sound, float maxNegativePitch, float maxPositivePitch)
	{
		// The offsets are added to 1, so -0.1 and 0.2 give a pitch between 0.9 and 1.2.
		float pitch = 1f + UnityEngine.Random.Range(maxNegativePitch, maxPositivePitch);
		PlayWithPitch (sound, pitch);
	}
	
	public static void PlayWithPitch(SoundEvent soundEvent, float pitch)
	{
		_instance._PlayWithPitch(soundEvent, pitch);
	}
	
	public static void PlayWithPitch(SoundEvent soundEvent, float pitch, float delay)
	{
		_instance._PlayWithPitch(soundEvent, pitch, delay);
	}
	
	public static void Play(SoundEvent soundEvent)
	{
		_instance._Play(soundEvent);
	}
	
	public static void Play(SoundEvent soundEvent, float delay)
	{
		_instance._Play (soundEvent, delay);
	}
	
	public static float ClipLength(SoundEvent soundEvent)
	{
		return _instance._ClipLength(soundEvent);
	}
	
	public static void Stop(SoundEvent soundEvent)
	{
		_instance._Stop(soundEvent);
	}
	
	public static void Loop(SoundEvent soundEvent)
	{
		_instance._Loop(soundEvent);
	}
	
	public static void StopLoop(SoundEvent soundEvent)
	{
		_instance._StopLoop(soundEvent);
	}
	
	private void _Play(SoundEvent soundEvent)
	{
		// This path replaces the source's clip, pitch and volume, which cuts off whatever that
		// event's source was playing.
		SoundConfig soundConfig = soundConfigs[((int)soundEvent)];
		
		AudioSource audioSource = GetAudioSourceFor(soundEvent);
		SourceCelebSperm = audioSource;
		
		audioSource.pitch = soundConfig.pitch;
		audioSource.clip = soundConfig.clip;
		audioSource.volume = soundConfig.volume * sfxVolume;

		audioSource.Play();
		
		if(isRecording)
		{
			RecordSoundAction(soundEvent, SoundActionType.Play);
		}
	}
	
	private void _Play (SoundEvent soundEvent, float delay)
	{
		StartCoroutine (DelayedPlayCoroutine(soundEvent, delay));
	}
	
	private IEnumerator DelayedPlayCoroutine (SoundEvent soundEvent, float delay)
	{
		yield return new WaitForSeconds(delay);
		
		// A delayed sound is dropped if the menu has started exiting to the main menu while it
		// waited.
		if(!MenuManager._instance.ExitToMainMenu)
		{
			_Play(soundEvent);
		}
	}
	
	private void _PlayWithPitch (SoundEvent soundEvent, float pitch, float delay)
	{
		StartCoroutine (DelayedPlayWithPitchCoroutine(soundEvent, pitch, delay));
	}
	
	private IEnumerator DelayedPlayWithPitchCoroutine (SoundEvent soundEvent, float pitch, float delay)
	{
		yield return new WaitForSeconds(delay);
		// The pitched delay has no main-menu exit check, unlike DelayedPlayCoroutine.
		_PlayWithPitch(soundEvent, pitch);
	}
	
	
	private void _PlayWithPitch (SoundEvent soundEvent, float pitch)
	{
		SoundConfig soundConfig = soundConfigs[((int)soundEvent)];
		
		AudioSource audioSource = GetAudioSourceFor(soundEvent);
		
		audioSource.pitch = pitch;
		// PlayOneShot mixes over whatever the source is already playing instead of replacing its
		// clip. The pitch set above stays on the source until another call changes it.
		audioSource.PlayOneShot (soundConfig.clip, soundConfig.volume * sfxVolume);
		
		if(isRecording)
		{
			RecordSoundAction(soundEvent, SoundActionType.Play);
		}
	}
	
	public float _ClipLength(SoundEvent soundEvent)
	{
		SoundConfig soundConfig = soundConfigs[((int)soundEvent)];
		
		// Length of the configured clip in seconds; the pitch is not taken into account.
		return soundConfig.clip.length;
	}

	private void _Stop(SoundEvent soundEvent)
	{
		GetAudioSourceFor(soundEvent).Stop();
		
		if(isRecording)
		{
			RecordSoundAction(soundEvent, SoundActionType.Stop);
		}
	}
	
	private void _Loop(SoundEvent soundEvent)
	{
		SoundConfig soundConfig = soundConfigs[((int)soundEvent)];
		
		AudioSource audioSource = GetAudioSourceFor(soundEvent);
		
		audioSource.clip = soundConfig.clip;
		// _Play does not reset loop, so it stays set on this event's source until _StopLoop clears
		// it.
		audioSource.loop = true;
		audioSource.volume = soundConfig.volume * sfxVolume;
		audioSource.pitch = soundConfig.pitch;
		audioSource.Play ();
		
		if(isRecording)
		{
			RecordSoundAction(soundEvent, SoundActionType.Loop);
		}
	}
	
	private void _StopLoop(SoundEvent soundEvent)
	{
		AudioSource audioSource = GetAudioSourceFor(soundEvent);
		
		audioSource.loop = false;
		audioSource.Stop();
		
		if(isRecording)
		{
			RecordSoundAction(soundEvent, SoundActionType.StopLoop);
		}
	}
	
	public AudioSource GetAudioSourceFor(SoundEvent soundEvent)
	{
		int index = (int)soundEvent;
		
		// Sources are created on first use and kept, so each event reuses the same AudioSource on
		// this game object.
		if(audioSources[index] == null)
		{
			audioSources[index] = gameObject.AddComponent<AudioSource>();
		}
		
		return audioSources[index];
	}
	
	public float SfxVolume
	{
		set
		{
			SetSfxVolume(value);
		}
		get
		{
			return sfxVolume;
		}
	}
	
	public float MusicVolume
	{
		set
		{
			SetMusicVolume(value);
		}
		get
		{
			return musicVolume;
		}
	}
	
	public void SetSfxVolume(float value)
	{
		sfxVolume = value;
		PlayerPrefs.SetFloat("sfxVolume", sfxVolume);
		PlayerPrefs.Save();
		
		// Existing sources get the raw setting here, and the per-sound config volume is applied
		// again on their next _Play or _Loop.
		foreach(AudioSource audioSource in audioSources)
		{
			if (audioSource != null)
			{
				audioSource.volume = sfxVolume;
			}
		}
	}
	
	public void SetMusicVolume(float value)
	{
		musicVolume = value;
		PlayerPrefs.SetFloat("musicVolume", musicVolume);
		PlayerPrefs.Save();
		
		// The music volume itself is applied by MusicManager; this class only stores and saves the
		// value.
		MusicManager.Instance.SetMusicVolume(value);
	}
	
	/// <summary>
	/// Replaced in Awake by the values saved in PlayerPrefs.
	/// </summary>
	private float sfxVolume = 1f;
	private float musicVolume = GameConstants.MUSIC_VOLUME;
}
