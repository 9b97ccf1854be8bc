/*
 * Settings toggle for the Facebook login: it starts off, turns on once a session opens or
 * reauthorization succeeds with publish permissions accepted, and a click logs out when logged in,
 * otherwise logs in.
 */
using Prime31;
using UnityEngine;
using System.Collections;

public class FacebookToggle : ToggleButton
{
    private void Start()
    {
        SetEnabledState(false);
        FacebookManager.sessionOpenedEvent += OnLoggedIn;
        FacebookManager.reauthorizationSucceededEvent += OnLoggedIn;
    }

    private void OnDestroy()
    {
        FacebookManager.sessionOpenedEvent -= OnLoggedIn;
        FacebookManager.reauthorizationSucceededEvent -= OnLoggedIn;
    }

    private void OnLoggedIn()
    {
        // Without accepted publish permissions the toggle stays off even though a session opened.
        if (FacebookHelper.Instance.HasAcceptedPublishPermissions())
        {
            SetEnabledState(true);
        }
    }

    void OnClick()
    {
        Toggle();
    }

    private void Toggle()
    {
        if (FacebookHelper.Instance.IsLoggedIn())
        {
            Logger.LogFlurryEvent("Facebook Logout from Settings");
            FacebookHelper.Instance.LogOut();
            SetEnabledState(false);
        }
        else
        {
            Logger.LogFlurryEvent("Facebook Login from Settings");
            // Login waits until Resources.UnloadUnusedAssets completes; the coroutine yields on
            // that operation and only then calls LogIn.
            StartCoroutine(UnloadResourceE());
        }
    }

    public IEnumerator UnloadResourceE()
    {
        yield return Resources.UnloadUnusedAssets();
        FacebookHelper.Instance.LogIn();

    }
}
