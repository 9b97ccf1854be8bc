/*
 * Plain holder for one app request; GetRequests fills its id, sender, recipient, message, data and
 * creation-time fields from graph responses.
 */
using UnityEngine;

public class RequestInfo
{
    #region public veriables: feel free to use these

    public string requestID;
    public string[] recipientNames;
    public string[] recipientIDs;
    public string senderName;
    public string senderID;
    public string message;
    public string data;
    public string filter;
    public string dialogTitle;
    public string createdTime;



    #endregion
}
