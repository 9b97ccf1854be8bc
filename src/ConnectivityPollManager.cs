/*
 * Polls connectivity forever from a coroutine started in Start. Every three seconds it checks the
 * OS reachability flag and, if the network is reachable, fetches a fixed URL. A shared static
 * flag, exposed as HasInternet, turns offline once the miss counter reaches three, or at once when
 * the OS reports no network. It turns back online on the first successful fetch. Each change posts
 * a ConnectivityChange notification that carries the new state.
 */
using UnityEngine;
using System.Collections;

public class ConnectivityPollManager : MonoBehaviour 
{
    const string PING_DESTINATION = "https://game.studio.example/ping_do_not_delete.html";
    const float TIME_BETWEEN_PINGS = 3f;
    const int FAILED_PINGS_DISCONNECTION_TRIGGER = 3; 

    /// <summary>
    /// Starts false, so the first successful ping after launch counts as coming back online and
    /// posts a change.
    /// </summary>
    static bool _hasInternet;


    bool _hasPingedDestination;
    
    string _address;

    int _failedPings;

    public static bool HasInternet
    {
        get
        {
            return _hasInternet;
        }
    }

    void Start()
    {
        StartCoroutine(CheckForConnectivityCoroutine());
    }

    IEnumerator CheckForConnectivityCoroutine()
    {
        while (true)
        {
            bool isNetworkReachable = (Application.internetReachability != NetworkReachability.NotReachable);
            
            if (isNetworkReachable)
            {
                // Waits for the ping coroutine to finish, so _hasPingedDestination holds this
                // round's result.
                yield return StartCoroutine(TestConnectionCoroutine());

                // Only a disagreement between the latest ping and the published state matters; a
                // failure while already offline or a success while online changes nothing.
                if (_hasPingedDestination != _hasInternet)
                {
                    if (!_hasPingedDestination)
                    {
                        _failedPings ++;

                        // Example: with the counter at 2, a third miss makes it 3, which reaches
                        // the trigger, so the flag goes false and listeners are told.
                        if (_failedPings >= FAILED_PINGS_DISCONNECTION_TRIGGER)
                        {
                            AVDebug.Log("Went offline");
                            _hasInternet = false;
                            GenericNotificationCenter<CoreNotificationType, CoreNotification>.Post(CoreNotificationType.ConnectivityChange, _hasPingedDestination);
                        }
                        else
                        {
                            AVDebug.Log("Ping missed");
                        }
                    }
                    else
                    {
                        AVDebug.Log("Back online");
                        _hasInternet = true;
                        // Clearing the counter here gives the next online period a fresh count
                        // toward the three-miss trigger.
                        _failedPings = 0; 
                        GenericNotificationCenter<CoreNotificationType, CoreNotification>.Post(CoreNotificationType.ConnectivityChange, _hasPingedDestination);
                    }
                }
            }
            else if (_hasInternet)
            {
                AVDebug.Log("Went offline (airplane mode/wifi off?)");
                _hasInternet = false;
                // A loss reported by the OS skips the miss counter, since no ping can succeed
                // without a network.
                GenericNotificationCenter<CoreNotificationType, CoreNotification>.Post(CoreNotificationType.ConnectivityChange, _hasInternet);
            }

            yield return new WaitForSeconds(TIME_BETWEEN_PINGS);
        }
    }

    IEnumerator TestConnectionCoroutine()
    {
        // Reset before the request, so any error leaves the result as a failed ping.
        _hasPingedDestination = false;

        WWW www = new WWW(PING_DESTINATION);
        yield return www;
        
        if (www.error == null)
        {
            _hasPingedDestination = true;
        }

        www.Dispose();
    }
}
