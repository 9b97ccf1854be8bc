using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Asks the game server for its clock (Unix time in seconds), so play time is measured on the
/// server and not on the device.
/// </summary>
public class ServerTime : MonoBehaviour
{
    private static ServerTime _instance;

    public static ServerTime Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(ServerTime)) as ServerTime;
                if (_instance == null)
                {
                    GameObject go = new GameObject("ServerTime");
                    _instance = go.AddComponent<ServerTime>();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Calls onComplete with the server's time, or with -1 when the request fails or the answer is
    /// not a number.
    /// </summary>
    public void RetrieveServerTime(Action<long> onComplete)
    {
        StartCoroutine(RetrieveServerTimeCoroutine(onComplete));
    }

    IEnumerator RetrieveServerTimeCoroutine(Action<long> onComplete)
    {
        WWW www = new WWW(GameConstants.SERVER_BASE_URL + "ServerTime.php");
        yield return www;

        long serverTime;
        if (www.error != null || !long.TryParse(www.text.Trim(), out serverTime))
        {
            serverTime = -1;
        }
        onComplete(serverTime);
    }
}
