/*
 * Turns a received challenge request into display values by parsing its data payload into level,
 * score and challenge ids, and exposes the sender's name and id.
 */
using System.Collections;

public class ChallengeRequestUIData
{
    public RequestInfo requestInfo;
    public int score;
    public int challengeId;
    public int levelId;

    public ChallengeRequestUIData(RequestInfo info)
    {
        requestInfo = info;
        Hashtable data = MessageCenter.ParseRequestData(info.data);
        
        // A missing key or non-numeric text leaves that field at 0.
        int.TryParse((string)data["levelid"], out levelId);
        int.TryParse((string)data["score"], out score);
        int.TryParse((string)data["challengeid"], out challengeId);
    }

    public string name
    {
        get { return requestInfo.senderName; }
    }

    public string otherFacebookId
    {
        get { return requestInfo.senderID; }
    }
}
