/*
 * Test screen for FaceBookRequester. Start initialises the Android Facebook plugin and subscribes
 * to ReceivedRequest, turning each polled batch into one boxed text block per request that is
 * logged and kept in log. OnGUI offers buttons to log in with read permissions, send a test
 * request and delete all requests, and it shows the latest log text below them.
 */
using UnityEngine;
using Prime31;
using System.Text;

public class RequestTester : MonoBehaviour
{
    #region MonoBehaviour

    void Start()
    {
        FacebookAndroid.init(true);

        // Relies on FaceBookRequester.instance having been set in its Awake; the handler replaces
        // log on every poll, so an empty poll clears the text.
        FaceBookRequester.instance.ReceivedRequest += (requestInfos) =>
        {
            StringBuilder newBuilder = new StringBuilder();

            AVDebug.Log("Request Length " + requestInfos.Length);

            foreach (RequestInfo rInfo in requestInfos)
            {
                newBuilder.AppendLine("************************************************");
                newBuilder.AppendLine(string.Format("*\tName: {0}", rInfo.senderName));
                newBuilder.AppendLine(string.Format("*\tMessage: {0}", rInfo.message));
                newBuilder.AppendLine(string.Format("*\tData: {0}", rInfo.data));
                newBuilder.AppendLine(string.Format("*\tTime Created: {0}", rInfo.createdTime));
                newBuilder.AppendLine("************************************************");
            }

            log = newBuilder.ToString();
            AVDebug.Log(log);
        };
    }

    #endregion
    #region private variables


    string log;
    private Vector2 scrollPosition;

    #endregion
    void OnGUI()
    {

        GUILayout.BeginVertical();

        if (GUILayout.Button("Login", GUILayout.Width(Screen.width), GUILayout.Height(70)))
        {
            string[] readPermissions = new string[] { "user_games_activity", "friends_games_activity" };
            FacebookAndroid.loginWithReadPermissions(readPermissions);
            AVDebug.Log("logging");
        }
        if (GUILayout.Button("Send Request", GUILayout.Width(Screen.width), GUILayout.Height(70)))
        {
            FaceBookRequester.instance.SendUserToUserRequest("hello", "Data1");
        }
        if (GUILayout.Button("Delete All Requests", GUILayout.Width(Screen.width), GUILayout.Height(70)))
        {
            FaceBookRequester.instance.DeleteAllRequests();
        }
        GUILayout.Label(log, GUILayout.Width(Screen.width));
        GUILayout.EndVertical();
    }
}
