/*
 * Slides one UI element between its laid-out position and hiddenPosition with iTween, ignoring
 * time scale, and optionally fades all child widgets' alpha alongside. The collider is disabled
 * during both moves and re-enabled only when a show move completes, so the element cannot be
 * clicked mid-transition. Hide fires OnHiding first. The hide move's completion deactivates the
 * object and then fires OnHideComplete. ScreenBase calls Show and Hide on each such child.
 */
using UnityEngine;

/// <summary>
/// Controls the motion of transition groups  
/// This script needs to be applied to the children of the transition group. E.g. 
/// ScreenStart
/// -> * This script
/// </summary>
public class UIElementTransition : MonoBehaviour
{

    private const float TRANSITION_IN_TIME = 0.5f;
    private const float TRANSITION_OUT_TIME = 0.5f;

    public System.Action OnShowComplete;
    public System.Action OnHideComplete;

    /// <summary>
    /// This is called in the beginning of the hide transition. This allows
    /// elements to turn off their own animations, e.g. WobbleAnim.
    /// </summary>
    public System.Action OnHiding;

    public Vector3 hiddenPosition;

    public bool fadeInAndOut;

    private Vector3 _originalPosition;
    private Collider _collider;
    private UIWidget[] _widgets;

    void Start()
    {
        _originalPosition = transform.localPosition;
        // Order matters: capturing the position after this move would make hiddenPosition the
        // shown target.
        transform.localPosition = hiddenPosition;
        _collider = GetComponent<Collider>();
    }

    public void Show()
    {
        // Stops any running move or fade, so a show started mid-hide does not fight the hide
        // tween.
        iTween.Stop(gameObject);

        // Reactivates first, since a finished hide leaves the object inactive.
        gameObject.SetActive(true);
        if (_collider != null)
        {
            _collider.enabled = false;
        }
        iTween.MoveTo(gameObject, iTween.Hash(
                "islocal", true,
                "ignoretimescale", true,
                "time", TRANSITION_IN_TIME,
                "position", _originalPosition,
                "easetype", iTween.EaseType.easeOutBack,
                "oncompletetarget", gameObject,
                "oncomplete", "OniTweenShowFinished"
        ));

        if (fadeInAndOut)
        {
            FadeIn();
        }
    }

    public void Hide()
    {
        if (OnHiding != null)
        {
            OnHiding();
        }

        if (_collider != null)
        {
            _collider.enabled = false;
        }

        iTween.MoveTo(gameObject, iTween.Hash(
                "islocal", true,
                "ignoretimescale", true,
                "time", TRANSITION_OUT_TIME,
                "position", hiddenPosition,
                "easetype", iTween.EaseType.easeInBack,
                "oncompletetarget", gameObject,
                "oncomplete", "OniTweenHideFinished"
        ));

        if (fadeInAndOut)
        {
            FadeOut();
        }
    }

    private void OniTweenShowFinished()
    {
        if (_collider != null)
        {
            GetComponent<Collider>().enabled = true;
        }

        if (OnShowComplete != null)
        {
            OnShowComplete();
        }
    }

    private void OniTweenHideFinished()
    {
        // Deactivates before firing OnHideComplete, so listeners already see the element inactive.
        gameObject.SetActive(false);
        if (OnHideComplete != null)
        {
            OnHideComplete();
        }
    }

    /// <summary>
    /// iTween calls this by name on each fade step.
    /// </summary>
    private void OniTweenUpdateAlpha(float newAlpha)
    {
        UpdateWidgetsAlpha(newAlpha);
    }

    private void UpdateWidgetsAlpha(float newAlpha)
    {
        foreach (UIWidget widget in _widgets)
        {
            widget.alpha = newAlpha;
        }
    }

    private void FadeIn()
    {
        // Widgets are gathered once, on the first fade-in, and set to alpha 0 so the first show
        // fades in from invisible.
        if (_widgets == null)
        {
            _widgets = GetComponentsInChildren<UIWidget>();
            UpdateWidgetsAlpha(0);
        }

        if (_widgets.Length == 0)
        {
            return;
        }

        // Fades from the first widget's current alpha, so an interrupted fade resumes from there
        // instead of jumping.
        iTween.ValueTo(gameObject, iTween.Hash(
                "from", _widgets[0].alpha,
                "to", 1,
                "ignoretimescale", true,
                "time", TRANSITION_IN_TIME,
                "onupdate", "OniTweenUpdateAlpha",
                "onupdatetarget", gameObject
        ));
    }

    private void FadeOut()
    {
        // A fade-out before any fade-in is skipped, because the widget list is built only in
        // FadeIn.
        if (_widgets == null || _widgets.Length == 0)
        {
            return;
        }

        iTween.ValueTo(gameObject, iTween.Hash(
                "from", _widgets[0].alpha,
                "to", 0,
                "ignoretimescale", true,
                "time", TRANSITION_OUT_TIME,
                "onupdate", "OniTweenUpdateAlpha",
                "onupdatetarget", gameObject
        ));
    }
}
