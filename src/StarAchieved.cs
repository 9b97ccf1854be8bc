using UnityEngine;

/// <summary>
/// One star in the end-of-level summary. It is hidden on enable and fades and bounces in when
/// Animate is called.
/// </summary>
public class StarAchieved : MonoBehaviour
{
    private const float INIT_DELAY = 1.0f;
    private const float DELAY_INCREMENT_PER_STAR = 0.25f;
    private const float TRANSITION_TIME = 0.5f;

    public UISprite full;
    public SoundEvent starSound;

    private Vector3 _originalScale;

    #region Unity methods

    void Awake()
    {
        _originalScale = full.transform.localScale;
    }

    void OnEnable()
    {
        full.alpha = 0;
    }

    #endregion

    #region Public methods

    public void Animate(int index)
    {

        // Stars stagger by 0.25 s. Index 0 starts at 1.0 s and index 2 at 1.5 s.
        float delay = INIT_DELAY + (index * DELAY_INCREMENT_PER_STAR);

        // Fade the star full with the delay corresponding to its index
        full.StopAllCoroutines();
        // Clears running coroutines on the sprite and resets alpha, so a repeated call fades in
        // from hidden again.
        full.alpha = 0.0f;
        full.FadeTo(1.0f, TRANSITION_TIME, delay);

        // Apply the bounce on the star        
        full.cachedTransform.localScale = _originalScale * 2.0f;
        full.ScaleTo(_originalScale, TRANSITION_TIME, delay, MyTween.Ease.easeInOutBounce);

        // Play the sound when the star appears
        SoundManager.Play(starSound, delay);
    }

    #endregion

    #region Private methods

    void OniTweenUpdateAlpha(float newAlpha)
    {
        full.alpha = newAlpha;
    }
    
    #endregion
}
