/*
 * Handles Facebook app requests through the Prime31 plugin: it sends request dialogs, fetches the
 * current user's pending requests, deletes them and polls for new ones. Awake stores the component
 * in the static instance and subscribes to session events. When a session opens, a graph call for
 * "me" stores userID and switches monitoring on. Turning IsMonitoring on starts
 * MonitorIncomingRequests, which calls GetRequests, waits frame by frame for its callback, raises
 * ReceivedRequest with the result and then sleeps monitoringTime seconds. The fetch and delete
 * calls build their graph paths from userID or request IDs plus the current access token.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

public class FaceBookRequester : MonoBehaviour
{

    #region Class variables
    /// <summary>
    /// Points at the most recently awakened requester; other components reach it through this
    /// field, so it is only usable once Awake has run.
    /// </summary>
    public static FaceBookRequester instance;

    /// <summary>
    /// Subscribers receive every request fetched in a poll, not only new ones, since nothing
    /// filters out requests already reported.
    /// </summary>
    public event RequestHandler ReceivedRequest;

    /// <summary>
    /// GetRequests puts this at the start of its graph path, so it must be set before polling
    /// starts; SessionOpenedHandler sets it before turning IsMonitoring on.
    /// </summary>
    public string userID;

    #endregion

    #region private variables

    bool _isMonitoring;
    Coroutine _monitor;

    /// <summary>
    /// Seconds to wait between the end of one fetch and the start of the next.
    /// </summary>
    public float monitoringTime = 3;

    #endregion

    #region private variable encapsulation

    private bool IsMonitoring
    {
        get { return _isMonitoring; }
        set
        {
            // Only a change of value acts: setting true twice starts no second loop, and setting
            // false starts nothing, leaving the running loop to see the flag at its next while
            // check and end.
            bool wasMonitoring = _isMonitoring;
            _isMonitoring = value;

            if (wasMonitoring != value)
            {
                // The loop of an earlier start may still be in its wait; it must not poll beside the new one.
                if (value)
                {
                    if (_monitor != null) StopCoroutine(_monitor);
                    _monitor = StartCoroutine(MonitorIncomingRequests());
                }
            }
        }
    }

    #endregion
    #region public methods

    public void SetRequestMonitor(bool isMonitoring)
    {
        IsMonitoring = isMonitoring;
    }

    #endregion



    #region MonoBehaviour

    void Awake()
    {
        // Subscribed here and removed again on destroy.
        instance = this;
        FacebookManager.sessionOpenedEvent += SessionOpenedHandler;

        FacebookManager.preLoginSucceededEvent += PreLoginSucceededHandler;
    }

    void OnDestroy()
    {
        FacebookManager.sessionOpenedEvent -= SessionOpenedHandler;
        FacebookManager.preLoginSucceededEvent -= PreLoginSucceededHandler;
    }

    #endregion

    #region Private methods
    void SessionOpenedHandler()
    {
        AVDebug.Log("Session opened logged on");
        Prime31.Facebook.instance.graphRequest("me", HTTPVerb.GET, (error, obj) =>
        {
            if (error != null)
            {
                AVDebug.Log(error.ToString());
            }
            else if (obj != null)
            {
                var dict = obj as Dictionary<string, object>;

                // userID is assigned before monitoring is switched on because the first poll
                // builds its path from it.
                userID = dict.GetValueForKey("id").ToString();                
                IsMonitoring = true;
            }
            else
            {
                AVDebug.Log("Obj is null");
            }
        });
    }

    void PreLoginSucceededHandler()
    {

    }
    #endregion

    #region Public invitation methods

    /// <summary>
    /// Opens the Android apprequests dialog with the given message and data; no recipient is set
    /// here.
    /// </summary>
    public void SendUserToUserRequest(string message, string data)
    {
        var dict = new Dictionary<string, string>();
        dict.Add("message", message);
        dict.Add("data", data);

        FacebookAndroid.showDialog("apprequests", dict);
    }

    public void SendUserToUserRequest(string toRecipient, string message, string data)
    {
        var dict = new Dictionary<string, string>();
        dict.Add("message", "Beat me if you can!");
        dict.Add("data", data);
        dict.Add("to", toRecipient);

        FacebookAndroid.showDialog("apprequests", dict);
    }

    #endregion
    #region Request receiving methods

    /// <summary>
    /// Results arrive only through completionHandler (null on an error or a null result); the
    /// return value is always null.
    /// </summary>
    public RequestInfo[] GetRequests(Action<RequestInfo[]> completionHandler)
    {
        // The path is userID/apprequests with the access token as a query parameter; the reply is
        // read as a dictionary whose "data" entry is a list of request dictionaries.
        Prime31.Facebook.instance.graphRequest(String.Format("{0}/apprequests?access_token={1}", userID, Prime31.Facebook.instance.accessToken), 
            HTTPVerb.GET, 
            (string error, object obj) =>
            {
                if (error != null)
                {
                    AVDebug.Log("Error - " + error);
                    completionHandler.Invoke(null);
                }
                else if (obj != null)
                {
                    Utils.logObject(obj);

                    List<RequestInfo> fBRequestInfos = new List<RequestInfo>();
                    // Each request dictionary becomes one RequestInfo: only id is read
                    // unconditionally, the other fields are filled only when their key is present,
                    // and "to" yields one-element recipient arrays.
                    var dict = (Dictionary<string, object>)obj;

                    var requests = (List<object>)dict.GetValueForKey("data");

                    for (int i = 0; i < requests.Count; i++)
                    {
                        var requestDict = (Dictionary<string, object>)requests[i];
                        
                        RequestInfo requestInfo = new RequestInfo();
                        requestInfo.requestID = (string)requestDict.GetValueForKey("id");


                        if (requestDict.ContainsKey("from"))
                        {
                            var fromDict = (Dictionary<string, object>)requestDict.GetValueForKey("from");

                            requestInfo.senderName = fromDict.GetValueForKey("name").ToString();
                            requestInfo.senderID = fromDict.GetValueForKey("id").ToString();
                        }

                        if (requestDict.ContainsKey("to"))
                        {
                            var toDict = (Dictionary<string, object>)requestDict.GetValueForKey("to");

                            requestInfo.recipientNames = new string[] { toDict.GetValueForKey("name").ToString() };
                            requestInfo.recipientIDs = new string[] { toDict.GetValueForKey("id").ToString() };
                        }

                        if (requestDict.ContainsKey("message"))
                        {
                            requestInfo.message = (string)requestDict.GetValueForKey("message");
                        }

                        if (requestDict.ContainsKey("data"))
                        {
                            requestInfo.data = (string)requestDict.GetValueForKey("data");
                        }

                        if (requestDict.ContainsKey("created_time"))
                        {
                            requestInfo.createdTime = (string)requestDict.GetValueForKey("created_time");
                        }


                        fBRequestInfos.Add(requestInfo);
                    }

                    completionHandler.Invoke(fBRequestInfos.ToArray());
                }
                else
                {
                    AVDebug.Log("Obj is null");
                    completionHandler.Invoke(null);
                }
            }
        );

        return null;
    }

    #region deleting methods and events

    public void DeleteRequest(RequestInfo requestInfo, System.Action<string, object> completeHandler)
    {
        DeleteRequest(requestInfo.requestID, completeHandler);
    }

    /// <summary>
    /// Deletes by POSTing to the request's own path with method=delete in the query; the caller's
    /// handler is passed straight through as the graph callback.
    /// </summary>
    public void DeleteRequest(string requestID, System.Action<string, object> completeHandler)
    {
        Prime31.Facebook.instance.graphRequest(String.Format("{0}?access_token={1}&method=delete", requestID, Prime31.Facebook.instance.accessToken),
            HTTPVerb.POST,
            completeHandler
       );
    }

    /// <summary>
    /// Fetches all pending requests and then deletes them in one graph batch with one delete entry
    /// per request; nothing is sent if the fetch calls back with null.
    /// </summary>
    public void DeleteAllRequests()
    {
        GetRequests(
            delegate(RequestInfo[] requestInfos)
            {
                if (requestInfos == null)
                {
                    return;
                }

                List<FacebookBatchRequest> listOfRequest = new List<FacebookBatchRequest>();

                foreach (RequestInfo rInfo in requestInfos)
                {
                    var path = String.Format("{0}?access_token={1}",
                        rInfo.requestID,
                        Prime31.Facebook.instance.accessToken);

                    listOfRequest.Add(new FacebookBatchRequest(path,"delete"));
                }
                Prime31.Facebook.instance.graphRequestBatch(listOfRequest, DeletedAllRequests);
            }
       );
    }

    /// <summary>
    /// Batch completion only logs the error argument.
    /// </summary>
    private void DeletedAllRequests(string error, object result)
    {
        AVDebug.Log(error);
    }

    #endregion
    #region monitoring

    void OnReceivedRequest(RequestInfo[] requests)
    {
        AVDebug.Log("Entered  OnReceivedRequest method");
        if (ReceivedRequest != null)
        {
            AVDebug.Log("firing  ReceivedRequest");
            ReceivedRequest(requests);
        }
    }
    #endregion
    #endregion


    #region Coroutines

    IEnumerator MonitorIncomingRequests()
    {
        AVDebug.Log("Monitoring started");

        while (IsMonitoring)
        {
            // The callback sets this to false; the coroutine yields one frame at a time until
            // then, which turns the asynchronous fetch into a sequential step of the loop.
            bool gettingRequests = true;

            List<RequestInfo> receivedRequests = new List<RequestInfo>();

            // A failed fetch calls back with null, so the loop goes on to the next poll.
            GetRequests(delegate(RequestInfo[] rInfo)
                {
                    if (rInfo != null)
                    {
                        receivedRequests.AddRange(rInfo);
                    }

                    gettingRequests = false;
                }
            );

            while (gettingRequests)
            {
                yield return null; //wait for a frame
            }

            // Runs on every pass, so subscribers get an empty array after a failed or empty fetch.
            OnReceivedRequest( receivedRequests.ToArray());

            yield return new WaitForSeconds(monitoringTime);
        }

        AVDebug.Log("Monitoring stopped");
    }
    #endregion

    /// <summary>
    /// Signature of ReceivedRequest handlers, which receive the array from one poll.
    /// </summary>
    public delegate void RequestHandler(RequestInfo[] requestInfo);
}
