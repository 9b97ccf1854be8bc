/*
 * Button that toggles a set of UIElementTransition elements open and closed on click. When the
 * button's own transition finishes showing, the elements are hidden after 0.1 seconds, and each
 * enable resets the expanded flag to false.
 */
using UnityEngine;
using System.Collections;

public class ExpandFeaturesButton : MonoBehaviour
{
    public UIElementTransition[] elements;

    private UIElementTransition _transition;
    /// <summary>
    /// Whether the elements were last opened by a click; subclasses read it to decide whether to
    /// collapse them.
    /// </summary>
    protected bool _isExpanded;

    private void Start()
    {
        _transition = GetComponent<UIElementTransition>();
        _transition.OnShowComplete += OnShowComplete;
    }

    private void OnDestroy()
    {
        _transition.OnShowComplete -= OnShowComplete;
    }

    protected virtual void OnEnable()
    {
        _isExpanded = false;
    }

    private void OnShowComplete()
    {
        StartCoroutine(ShowElementsCoroutine(false, 0.1f));
    }

    private void OnClick()
    {
        _isExpanded = !_isExpanded;
        ShowElements(_isExpanded);
    }

    IEnumerator ShowElementsCoroutine(bool show, float delay)
    {
        yield return new WaitForSeconds(delay);
        ShowElements(show);
    }

    protected void ShowElements(bool show)
    {
        foreach (UIElementTransition element in elements)
        {
            if (show)
            {
                element.Show();
            }
            else
            {
                element.Hide();
            }
        }
    }
}
