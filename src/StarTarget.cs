/*
 * Shows a star marker on a score bar that fills with a bounce when the score reaches its threshold
 * and empties when the score drops back below it. It listens for UpdateScoreLabel notifications
 * only while enabled. SetPosition must supply the threshold and place the marker along the bar.
 */
using UnityEngine;

public class StarTarget : MonoBehaviour
{
    private const string STAR_FULL = "StarFull";
    private const string STAR_EMPTY = "StarEmpty";

    public SoundEvent starReached;

    private UISprite _sprite;
    private int _scoreToReach;
    private bool _isReached;
    private bool _alreadyPlayedSoundForReachingStar;    // The sound is played only once

    private Vector3 _originalScale;

    #region Unity methods

    void Awake()
    {
        _sprite = GetComponent<UISprite>();
        _originalScale = transform.localScale;
    }

    void OnEnable()
    {
        // Registered on enable and removed on disable; the state is reset so each showing starts
        // with an empty star.
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnScoreChanged, NotificationType.UpdateScoreLabel);
        transform.localScale = _originalScale;
        _sprite.spriteName = STAR_EMPTY;
        _isReached = false;
        _alreadyPlayedSoundForReachingStar = false;
    }

    void OnDisable()
    {
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnScoreChanged, NotificationType.UpdateScoreLabel);
    }

    #endregion

    #region Public methods

    public void SetPosition(int scoreToReach, int maxScore, float maxWidth)
    {
        _scoreToReach = scoreToReach;
        
        Vector3 localPos = transform.localPosition;
        // Maps the threshold onto a bar centered on x = 0, e.g. 250 of 1000 with width 400 gives
        // 100 - 200 = -100.
        localPos.x = maxWidth * ((float)scoreToReach / (float) maxScore) - maxWidth / 2.0f;
        transform.localPosition = localPos;
    }

    #endregion

    #region Private methods

    private void OnScoreChanged(Notification note)
    {
        int score = GameDataManager.Instance.Score;
        // The _isReached flag makes the star animate only when the score crosses the threshold,
        // not on every score update.
        if (!_isReached && score >= _scoreToReach)
        {
            _isReached = true;
            AnimateReachingStar();
        }
        else if (_isReached && score < _scoreToReach)
        {
            _isReached = false;
            AnimateLosingStar();
        }
    }

    private void AnimateReachingStar()
    {
        // The sound plays on the first reach after each enable, not when the star is regained.
        if (!_alreadyPlayedSoundForReachingStar)
        {
            _alreadyPlayedSoundForReachingStar = true;
            SoundManager.Play(starReached);
        }

        _sprite.StopAllCoroutines();
        _sprite.alpha = 0;
        _sprite.FadeTo(1.0f, 0.5f); // Fade from 0 to 100% in 0.5 sec

        // Starts at double size and bounces back to the original size over 0.5 s.
        _sprite.cachedTransform.localScale = _originalScale * 2.0f;
        _sprite.ScaleTo(_originalScale, 0.5f, 0.0f, MyTween.Ease.easeInOutBounce);
        
        _sprite.spriteName = STAR_FULL;
        _sprite.MakePixelPerfect();
    }

    private void AnimateLosingStar()
    {
        // Losing is instant: any running fade is stopped and alpha and scale are reset.
        _sprite.StopAllCoroutines();
        _sprite.alpha = 1.0f;
        _sprite.cachedTransform.localScale = _originalScale;

        _sprite.spriteName = STAR_EMPTY;
        _sprite.MakePixelPerfect();
    }
    
    #endregion
}
