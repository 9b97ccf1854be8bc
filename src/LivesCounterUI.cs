/*
 * Shows the lives count, a fill circle and the time until the next life, and plays heart feedback.
 * A coroutine polls LivesManager every half second and compares the count with _prevLives; it
 * plays the gain feedback on a rise and retweens the circle on any change. A game start plays the
 * loss feedback and, after FADE_TIME, asks the parents to Hide. Listeners are added in Awake and
 * removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;

public class LivesCounterUI : MonoBehaviour
{
    public UILabel livesCountLabel;
    public UILabel timeLeftLabel;
    public UISprite livesCircle;
    public Transform feedbackHeart;

    private const float FADE_TIME = 1.0f;

    /// <summary>
    /// Last count seen by the polling loop; it starts at the count read in Awake, so no gain
    /// feedback plays for lives already held.
    /// </summary>
    private int _prevLives;
    /// <summary>
    /// The heart's scale as set up, used as the small end of both scale tweens.
    /// </summary>
    private Vector3 _originalHeartScale;
    private UISprite _feedbackHeartSprite;

    void Awake()
    {
        _feedbackHeartSprite = feedbackHeart.GetComponent<UISprite>();
        _originalHeartScale = feedbackHeart.transform.localScale;
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnGameStart, NotificationType.GameStart);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnGameOver, NotificationType.GameOver);
        DebugViewManager.OnDebugView += OnDebugView;
        _prevLives = LivesManager.Instance.Lives;
    }

    void OnDestroy()
    {
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnGameStart, NotificationType.GameStart);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnGameOver, NotificationType.GameOver);
        DebugViewManager.OnDebugView -= OnDebugView;
    }

    void OnEnable()
    {
        UpdateLivesCounterAndLivesCircle();
        // Disabling the object stops its coroutines, so polling restarts on each enable.
        StartCoroutine(UpdateUICoroutine());
        StopCoroutine(DelayedHideCoroutine());
    }

    void OnDebugView()
    {
        if (GUILayout.Button("Reset Lives"))
        {
            // Recharges until two lives are held.
            for (int i = LivesManager.Instance.Lives; i < 2; i++)
            {
                LivesManager.Instance.RechargeLife();
            }
        }

        if (GUILayout.Button("Zero Lives"))
        {
            while (LivesManager.Instance.Lives > 0)
            {
                LivesManager.Instance.ConsumeLife();
            }
        }
    }
    
    private IEnumerator UpdateUICoroutine()
    {
        while (true)
        {
            int numOfLives = LivesManager.Instance.Lives;
            
            // Only a rise plays the gain feedback; any change updates the label and the circle.
            if (_prevLives < numOfLives)
            {
                IncreaseLivesFeedback();
            }

            if (_prevLives != numOfLives)
            {
                UpdateLivesCounterAndLivesCircle();
            }
            _prevLives = numOfLives;

            if (LivesManager.Instance.IsFull)
            {
                timeLeftLabel.text = Localization.instance.Get("lifeBank.full");
            }
            else
            {
                timeLeftLabel.text = UIUtils.FormatSeconds(LivesManager.Instance.SecondsLeftToReplenishALife);
            }

            yield return new WaitForSeconds(0.5f);
        }
    }

    private void UpdateLivesCounterAndLivesCircle()
    {
        int lives = LivesManager.Instance.Lives; 
        livesCountLabel.text = lives.ToString();
        // Two lives fill the circle and one life fills half of it.
        float circleFillAmount = (float)lives / 2.0f;
        // The circle tweens from its current fill, and iTween calls OniTweenUpdateLivesCircle on
        // this object with each value.
        iTween.ValueTo(livesCircle.gameObject, iTween.Hash("from", livesCircle.fillAmount, "to", circleFillAmount,
            "easeType", iTween.EaseType.easeOutCubic, "onupdate", "OniTweenUpdateLivesCircle", "onupdatetarget", gameObject));
    }

    private void OnGameStart(Notification note)
    {
        AVDebug.Assert(LivesManager.Instance.CanPlay, "Trying to play when he doesn't have lives! Should never happen.");
        DecreaseLivesFeedback();
        
    }

    private void OnGameOver(Notification note)
    {
        AVDebug.Assert(LivesManager.Instance.CanPlay, "Trying to play when he doesn't have lives! Should never happen.");
    }

    void IncreaseLivesFeedback()
    {
        SoundManager.Play(SoundEvent.lifeIncrement);
        // Gain feedback: the heart starts at double size and shrinks back over one second while
        // fading in, then fades out after FADE_TIME.
        feedbackHeart.localScale = _originalHeartScale * 2.0f;

        iTween.ScaleTo(feedbackHeart.gameObject, iTween.Hash("scale", _originalHeartScale, "time", 1));
        _feedbackHeartSprite.alpha = 0.0f;
        FadeHeartTo(1.0f);
        StartCoroutine(FadeOutIncreaseFeedbackHeartCoroutine());
    }

    IEnumerator FadeOutIncreaseFeedbackHeartCoroutine()
    {
        yield return new WaitForSeconds(FADE_TIME);
        FadeHeartTo(0.0f);
    }

    void DecreaseLivesFeedback()
    {
        feedbackHeart.localScale = _originalHeartScale;

        // Loss feedback runs the other way, growing from normal to double size while fading out.
        iTween.ScaleTo(feedbackHeart.gameObject, iTween.Hash("scale", _originalHeartScale * 2.0f, "time", 1));
        _feedbackHeartSprite.alpha = 1.0f;
        FadeHeartTo(0.0f);
        // An inactive object cannot run coroutines, so the delayed hide starts only while the
        // object is active.
        if (gameObject.activeSelf)
        {
            try
            {
                StartCoroutine(DelayedHideCoroutine());
            }
            catch (System.Exception exception)
            {
                Debug.Log(exception);
            }
        }
    }

    void FadeHeartTo(float toAlpha)
    {
        iTween.ValueTo(_feedbackHeartSprite.gameObject, iTween.Hash(
                    "from", _feedbackHeartSprite.alpha,
                    "to", toAlpha,
                    "time", FADE_TIME,
                    "onupdate", "OniTweenUpdateSpriteAlpha",
                    "onupdatetarget", gameObject
            ));
    }

    void OniTweenUpdateSpriteAlpha(float newAlpha)
    {
        _feedbackHeartSprite.alpha = newAlpha;
    }

    void OniTweenUpdateLivesCircle(float newFilledAmount)
    {
        livesCircle.fillAmount = newFilledAmount;
    }

    private IEnumerator DelayedHideCoroutine()
    {
        yield return new WaitForSeconds(FADE_TIME);
        // The message is sent from the parent upward, so the hosting screen receives Hide.
        transform.parent.SendMessageUpwards("Hide");
    }
}
