/*
 * Plays a celebrity's intro on each enable after the first. After one frame it starts the intro
 * sound and a voice sound, and hands the voice's audio source and a timing to MenuManager. It then
 * waits out the intro clip and lets CelebrityIdleAnim wobble for the voice's length. Finally it
 * slides the object to local x 1200 and despawns it.
 */
using UnityEngine;
using System.Collections;
using Random = UnityEngine.Random;

[RequireComponent(typeof(PoolObject))]
[RequireComponent(typeof(CelebrityIdleAnim))]
public class CelebrityIntro : MonoBehaviour
{
	const int SHOW_EVERY_X = 2;

	public SoundEvent[] soundEvents;
	
	public SoundEvent introSound = SoundEvent.celebrityTrumpets;

	private PoolObject _poolObject;
	private CelebrityIdleAnim _idleAnim;
	bool isFirstOnEnable = true;
	static int count = 0;
	
	
	void Awake()
	{
		_poolObject = GetComponent<PoolObject>();
		_idleAnim = GetComponent<CelebrityIdleAnim>();
	}
	
	void OnEnable()
	{
		_idleAnim.enabled = false;
	
		// The first enable returns early, so the sequence runs only from the second enable onward.
		if (isFirstOnEnable)
		{
			isFirstOnEnable = false;
			return;
		}
		
		StartCoroutine(PlayIntroOutroAnimationCoroutine());
	}
	
	IEnumerator DespawnOnNextFrame()
	{
		yield return null;
		_poolObject.Despawn();
	}

	IEnumerator PlayIntroOutroAnimationCoroutine()
	{
		yield return null;
		SoundManager.Play(introSound);
		int randomIndex = UnityEngine.Random.Range(0, soundEvents.Length);
		SoundEvent sound = soundEvents[randomIndex];

		if (MenuManager._instance.playScreen.gameObject.activeSelf)
		{
			sound = soundEvents[randomIndex];
		}
		else
		{
			// Off the play screen the voice index comes from MenuManager's RandomIndexIntro
			// instead of the roll above.
			sound = soundEvents[MenuManager._instance.RandomIndexIntro];
		}
		float introLength = GetComponent<Animation>().GetClip("CelebIntro").length;
		SoundManager.Play(sound, introLength);
		
		MenuManager._instance.AudioIntro = SoundManager.Instance.GetAudioSourceFor(sound);
		
		float clipLength = SoundManager.ClipLength(sound);
		// For a 3 s voice clip this stores 5.
		MenuManager._instance.CurrentTimeCelebSpermAfterGameOver = clipLength + 2.0f;
		yield return new WaitForSeconds(introLength);
		
		_idleAnim.enabled = true;
		yield return new WaitForSeconds(clipLength);

		// Idle wobble is switched off before the move, because its Update would otherwise
		// overwrite the tweened position every frame.
		_idleAnim.enabled = false;

		float outroLength = 0.5f;
		MyTween.MoveXTo(this, 1200f, outroLength, coordinateSystem: MyTween.CoordinateSystem.Local, ease : MyTween.Ease.easeInBack,
		                OnComplete:
		                () =>
		                {
							if (MenuManager._instance.playScreen.gameObject.activeSelf)
							{
								GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.CelebrityDisappeared);
							}

							_poolObject.Despawn(outroLength);

		                }, loop : MyTween.Loop.none, numOfLoops : int.MaxValue);
	}
}
