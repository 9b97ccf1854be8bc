/*
 * Shows one level objective as a localized title, enemy and weapon icons, a numeric label and a
 * met or not-met mark. SetObjective must be called first: it stores the objective that the pause
 * and game-over updates, Target and Actual read, and picks the sounds those marks play. Each mark
 * pops in from double size while fading in, and AnimateValue counts the label up from zero over
 * half a second.
 */
using UnityEngine;

public class LevelObjectiveUI : MonoBehaviour
{
	private const float VALUE_ANIM_TIME = 0.5f;

	public UILabel title;
	public UILabel label;
	public UISprite[] icons;

	public UISprite objectiveMarkMet;
	public UISprite objectiveMarkNotMet;

	public SoundEvent objectiveMetSound;
	public SoundEvent objectiveNotMetSound;
	
	/// <summary>
	/// Captured in Awake so every pop-in animation returns to the scale set in the scene, even
	/// after earlier animations.
	/// </summary>
	private Vector3 _originalScaleMarkMet;
	private Vector3 _originalScaleMarkNotMet;
	
	private LevelObjective _levelObjective;
	
	private void Awake()
	{
		_originalScaleMarkMet = objectiveMarkMet.transform.localScale;
		_originalScaleMarkNotMet = objectiveMarkNotMet.transform.localScale;
	}

	private void OnEnable()
	{
		// Both marks start hidden each time the panel is enabled, so a reused panel shows no
		// earlier result.
		objectiveMarkMet.gameObject.SetActive(false);
		objectiveMarkNotMet.gameObject.SetActive(false);
		
		label.text = string.Empty;	
	}
	
	public void SetObjective(LevelObjective objective)
	{
		_levelObjective = objective;
	
		// Index of the next free icon slot; SetNextIcon advances it, so the enemy icon takes slot
		// 0 and any weapon icon slot 1.
		int nextIcon = 0;
		for (int i = 0; i < icons.Length; i++)
		{
			icons[i].gameObject.SetActive(false);	
		}

		switch (objective.type)
		{
		case LevelObjective.ObjectiveType.SurviveForXTime:
			title.text = Localization.instance.Get ("objectives.surviveForXTime.title");
			objectiveMetSound = SoundEvent.scoreSummary_surviveMet;
			objectiveNotMetSound = SoundEvent.scoreSummary_surviveNotMet;
			break;
		case LevelObjective.ObjectiveType.CaptureXEnemies:
			title.text = Localization.instance.Get ("objectives.captureXEnemies.title");
			SetNextIcon(ref nextIcon, "icon_" + objective.enemyType.ToString());
                if (objective.weaponType != PickupType.AnyWeapon)
                {
                    SetNextIcon( ref nextIcon, "pickup" + objective.weaponType.ToString());
                }
			objectiveMetSound = SoundEvent.scoreSummary_captureMet;
			objectiveNotMetSound = SoundEvent.scoreSummary_captureNotMet;
			break;
		case LevelObjective.ObjectiveType.LimitedAmmo:
			title.text = Localization.instance.Get ("objectives.limitedAmmo.title");
			objectiveMetSound = SoundEvent.scoreSummary_targetMet;
			objectiveNotMetSound = SoundEvent.scoreSummary_targetNotMet;
			break;
		// An unhandled type keeps the title and sounds left by an earlier call.
		default:
			AVDebug.LogError("Objective type not being handled in UI: " + objective.type);
			break;
		}
	}

	private void SetNextIcon(ref int nextIcon, string spriteName)
	{
		UISprite icon = icons[nextIcon];
		icon.gameObject.SetActive(true);
		icon.spriteName = spriteName;
		icon.MakePixelPerfect();

		int maxSize = 67;
		// After pixel-perfect sizing, an icon wider than 67 is shrunk uniformly: a width of 134
		// gives a factor of 0.5, halving both axes.
		if (icon.transform.localScale.x > maxSize)
		{
			float rescaleFactor = maxSize / icon.transform.localScale.x;
			icon.transform.localScale *= rescaleFactor;
		}
		nextIcon++;
	}

	public void SetComplete(bool playSound)
	{
		if (playSound)
		{
			SoundManager.Play(objectiveMetSound);
		}
	
		objectiveMarkMet.gameObject.SetActive(true);
		// Starts at twice the stored scale and eases back with overshoot while fading in over one
		// second.
		objectiveMarkMet.cachedTransform.localScale = _originalScaleMarkMet * 2;
		
		objectiveMarkMet.alpha = 0;
		objectiveMarkMet.FadeTo(1, 1.0f);
		
		objectiveMarkMet.ScaleTo(_originalScaleMarkMet, VALUE_ANIM_TIME, 0, MyTween.Ease.easeOutBack);
	}
	
	public void SetNotComplete(bool playSound)
	{
		if (playSound)
		{	
			SoundManager.Play(objectiveNotMetSound);
		}

		objectiveMarkNotMet.gameObject.SetActive(true);
		objectiveMarkNotMet.cachedTransform.localScale = _originalScaleMarkNotMet * 2;
		
		objectiveMarkNotMet.alpha = 0;
		objectiveMarkNotMet.FadeTo(1, 1.0f);
		
		objectiveMarkNotMet.ScaleTo(_originalScaleMarkNotMet, VALUE_ANIM_TIME, 0, MyTween.Ease.easeOutBack);
	}

	public void UpdateStateForPauseScreen()
	{
		if (_levelObjective != null)
		{
			if (_levelObjective.IsMet)
			{
				SetComplete(false);
			}
			else
			{
				SetNotComplete(false);
			}
		}
	}
	
	public void UpdateStateForGameOverScreen()
	{
		// LimitedAmmo objectives get no mark or sound on the game-over screen, though the pause
		// screen still shows one.
		if (_levelObjective == null || _levelObjective.type == LevelObjective.ObjectiveType.LimitedAmmo)
		{
			return;
		}
		
		if (_levelObjective.IsMet)
		{
			SetComplete(true);
		}
		else
		{
			SetNotComplete(true);
		}
	}

	public int Target
	{
		get
		{
			return _levelObjective != null ? _levelObjective.target : 0;
		}
	}

	public int Actual
	{
		get
		{
			return _levelObjective != null ? _levelObjective.Actual : 0;
		}
	}
		
	public void SetTargetValue(int targetValue)
	{
		gameObject.SetActive(true);
		UpdateLabel(targetValue);
	}

	public void SetProgressValue(int actualValue, string prefix, string suffix)
	{
		gameObject.SetActive(true);
		UpdateLabel(actualValue, prefix, suffix);
	}
	
	public void AnimateValue(int actualValue, string prefix, string suffix, System.Action onComplete)
	{
		gameObject.SetActive(true);
		UpdateLabel(0, prefix, suffix);
		AVDebug.LogWarning("Sound Active" + gameObject.name + " " + gameObject.transform.parent.parent.gameObject.name);
		// The counting sound plays only when the grandparent object is active.
		if (gameObject.transform.parent.parent.gameObject.activeSelf) {
			SoundManager.Play(SoundEvent.scoreSummary_pointCounter);
		}
		System.Action callback = () =>
		{
			AVDebug.LogWarning("Sound OFF");
			if (onComplete != null) 
				onComplete();
		};

		// Tweens from 0 to the given value; each step truncates to an int, and onComplete runs
		// after the tween ends.
		MyTween.ValueTo(this, 0, actualValue, VALUE_ANIM_TIME,
			                     (f) =>
			                     {
                                UpdateLabel((int)f, prefix, suffix);
			                     },
			                     0, MyTween.Ease.linear,
			                     callback );

	}

	private void UpdateLabel(int value, string prefix = "", string suffix = "")
	{
		// With the empty defaults the text keeps its spaces, for example " 5 ".
		label.text = prefix + " " + value + " " + suffix;
	}

}
