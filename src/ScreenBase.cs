using UnityEngine;
using System.Collections;

/// <summary>
/// A simple screen system for hiding / showing / destroy transitioning screens.
/// 
/// Usage:
/// 
/// On the screen top object:
/// - ScreenBase
/// - Initial parameters:
///   Show on start: show the screen when it starts
///   On show complete: called when "show" transition finished
///   On hide complete: called when "hide" transition finished
///   
/// On children:
/// - UIElementTransition
/// - WobbleAnim (optional)
/// - Set correct 'hidden position'
/// </summary>
public class ScreenBase : MonoBehaviour
{
    /// <summary>
    /// The wait before completion callbacks fire. It matches UIElementTransition's 0.5 s tweens and
    /// must follow them if those change.
    /// </summary>
    private const float MAX_TRANSITION_TIME = 0.5f;

    public System.Action OnShowComplete;
    public System.Action OnHideComplete;

    public bool showOnStart = true;

    private UIElementTransition[] _elements;

    private bool _isStarted;

    protected virtual void Awake()
    {
        bool includeInactive = true;
        // Includes inactive children, since elements turn themselves off after hiding.
        _elements = GetComponentsInChildren<UIElementTransition>(includeInactive);
    }

    protected virtual IEnumerator Start()
    {
        _isStarted = true;
        // Waits one frame so the children's Start has saved their original positions before Show
        // moves them.
        yield return null;
        if (showOnStart)
        {
            Show();
        }
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
        // Before Start runs, only activation happens, and the showOnStart path does the rest.
        if (!_isStarted)
        {
            // If Awake or Start isn't called yet, coroutines can't be used
            return;
        }

        SendMessage("ShowMsg", SendMessageOptions.DontRequireReceiver);
        // A hide still waiting to finish would deactivate the screen that is now showing.
        StopCoroutine("OnHideTransitionsCompleteCoroutine");

        foreach (UIElementTransition uiet in _elements)
        {
            uiet.Show();
        }

        StartCoroutine(OnShowTransitionsCompleteCoroutine());
    }

    public virtual void Hide()
    {
        SendMessage("HideMsg", SendMessageOptions.DontRequireReceiver);

        foreach (UIElementTransition uiet in _elements)
        {
            uiet.Hide();
        }
        // A coroutine cannot start on an inactive object, so hiding an already hidden screen skips
        // the callback.
        if (gameObject.activeSelf)
        {
            StartCoroutine("OnHideTransitionsCompleteCoroutine");
        }
    }

    private IEnumerator OnShowTransitionsCompleteCoroutine()
    {
        yield return new WaitForSeconds(MAX_TRANSITION_TIME);
        if (OnShowComplete != null)
        {
            OnShowComplete();
        }
    }

    private IEnumerator OnHideTransitionsCompleteCoroutine()
    {
        yield return new WaitForSeconds(MAX_TRANSITION_TIME);
        if (OnHideComplete != null)
        {
            OnHideComplete();
        }

        // Stops leftover tweens before deactivating so none resume on the next show.
        foreach (UIElementTransition uiet in _elements)
        {
            iTween.Stop(uiet.gameObject);
        }

        gameObject.SetActive(false);
    }
}
