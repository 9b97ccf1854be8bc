/*
 * Each time the object is enabled, waits half a second, then eases the UIScrollBar's value from
 * its current value to 0 over half a second through iTween callbacks.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Resets scroll value after scroll bar activates
/// </summary>
public class ScrollToTop : MonoBehaviour
{
    private UIScrollBar scrollBar;

    private void Awake()
    {
        scrollBar = GetComponent<UIScrollBar>();
    }

    private void OnEnable()
    {
        StartCoroutine(ResetScrollCoroutine());
    }

    private IEnumerator ResetScrollCoroutine()
    {
        yield return new WaitForSeconds(0.5f);

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", scrollBar.scrollValue,
            "to", 0,
            "time", 0.5f,
            "easetype", iTween.EaseType.easeOutCubic,
            "onupdate", "UpdateScrollValue",
            "onupdatetarget", gameObject
        ));
    }

    /// <summary>
    /// iTween calls this by name on each tween step, so it must keep this name and its float
    /// parameter.
    /// </summary>
    private void UpdateScrollValue(float newScrollValue)
    {
        scrollBar.scrollValue = newScrollValue;
    }
}
