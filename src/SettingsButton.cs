/*
 * Expandable settings button that also collapses its elements after a Facebook login with
 * permissions succeeds; that listener is held only while the component is enabled.
 */
using UnityEngine;

public class SettingsButton : ExpandFeaturesButton
{
    protected override void OnEnable()
    {
        base.OnEnable();
        FacebookHelper.AddSuccessfulLoginWithPermissionsListener(OnSuccessfulLoginWithPermissions);
    }

    private void OnDisable()
    {
        FacebookHelper.RemoveSuccessfulLoginWithPermissionsListener(OnSuccessfulLoginWithPermissions);
    }

    private void OnSuccessfulLoginWithPermissions()
    {
        if (_isExpanded)
        {
            ShowElements(false);
        }
    }
}
