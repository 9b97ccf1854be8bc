// Stand-in for Prime31's FacebookAndroid plug-in: a local sign-in (the social graph's user logs in with the
// permissions asked), the session, and the dialogs, each answered on a later frame through FacebookManager's events.
using System.Collections.Generic;
using Prime31;
using UnityEngine;

public static class FacebookAndroid
{
    internal static string sessionUserId;
    private static List<object> _permissions;

    public static void init(bool printDebugInfo)
    {
        Debug.Log("[FacebookAndroid] init");
    }

    public static void loginWithReadPermissions(string[] permissions)
    {
        string userId = SocialGraph.UserId;
        PluginCallbacks.Later(() =>
        {
            if (!SocialGraph.HasUser(userId))
            {
                var reason = new Dictionary<string, object> { { "com.facebook.sdk:ErrorLoginFailedReason", "No such user: " + userId } };
                FacebookManager.OnLoginFailed(new P31Error("Login failed for " + userId, reason));
                return;
            }
            sessionUserId = userId;
            _permissions = new List<object>(permissions);
            FacebookManager.OnPreLoginSucceeded();
            FacebookManager.OnSessionOpened();
        });
    }

    public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience)
    {
        PluginCallbacks.Later(() =>
        {
            if (sessionUserId == null)
            {
                FacebookManager.OnReauthorizationFailed(new P31Error("The session is not open", null));
                return;
            }
            foreach (string permission in permissions)
            {
                if (!_permissions.Contains(permission))
                    _permissions.Add(permission);
            }
            FacebookManager.OnReauthorizationSucceeded();
        });
    }

    public static bool isSessionValid()
    {
        return sessionUserId != null;
    }

    public static List<object> getSessionPermissions()
    {
        return sessionUserId == null ? null : new List<object>(_permissions);
    }

    public static void logout()
    {
        Debug.Log("[FacebookAndroid] logout " + sessionUserId);
        sessionUserId = null;
        _permissions = null;
    }

    // "apprequests" sends the request to the friends in "to" (all friends without one); "stream.publish" posts.
    public static void showDialog(string dialogType, Dictionary<string, string> parameters)
    {
        string url = null;
        string error = sessionUserId == null ? "The session is not open" : SocialGraph.Dialog(sessionUserId, dialogType, parameters, out url);
        PluginCallbacks.Later(() =>
        {
            if (error == null)
                FacebookManager.OnDialogCompletedWithUrl(url);
            else
                FacebookManager.OnDialogFailed(new P31Error(error, null));
        });
    }
}
