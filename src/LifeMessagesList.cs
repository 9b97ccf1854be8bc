/*
 * Lists life messages from the last received requests: first each demand for a life, as a row that
 * sends one, then each life received, as a row that accepts it.
 */
using UnityEngine;

public class LifeMessagesList : ListBase
{
    public LifeRequestItem lifeRequestItemPrefab;
    public LifeGivenItem lifeGivenItemPrefab;

    protected override Transform CreateRandomItemForTestingInEditor(int index)
    {
        // The editor preview picks either row type at random with even odds.
        if (Random.value < 0.5f)
        {
            RequestInfo lifeRequestInfo = new RequestInfo();
            lifeRequestInfo.senderName = "Avatar " + index;
            LifeRequestItem lifeRequestItem = Instantiate(lifeRequestItemPrefab);
            lifeRequestItem.SetData(lifeRequestInfo);
            return lifeRequestItem.transform;
        }
        else
        {
            RequestInfo lifeGivenInfo = new RequestInfo();
            lifeGivenInfo.senderName = "Avatar " + index;
            LifeGivenItem lifeGivenItem = Instantiate(lifeGivenItemPrefab);
            lifeGivenItem.SetData(lifeGivenInfo);
            return lifeGivenItem.transform;
        }
    }

    protected override bool HasItems()
    {
        // Either kind of message is enough for the list to count as non-empty.
        return FacebookHelper.Instance.lastReceivedRequests != null 
            && (FacebookHelper.Instance.lastReceivedRequests.lifeDemandRequests.Count > 0
            || FacebookHelper.Instance.lastReceivedRequests.lifeRequests.Count > 0);
    }

    protected override void CreateItems()
    {
        // row keeps counting across both loops, so two demands and one received life fill rows 0,
        // 1 and 2.
        int row = 0;
        foreach (RequestInfo requestInfo in FacebookHelper.Instance.lastReceivedRequests.lifeDemandRequests)
        {
            LifeRequestItem lifeRequestItem = Instantiate(lifeRequestItemPrefab);
            lifeRequestItem.SetData(requestInfo);
            PlaceItem(lifeRequestItem.transform, row);
            row++;
        }

        foreach (RequestInfo respondInfo in FacebookHelper.Instance.lastReceivedRequests.lifeRequests)
        {
            LifeGivenItem lifeGivenItem = Instantiate(lifeGivenItemPrefab);
            lifeGivenItem.SetData(respondInfo);
            PlaceItem(lifeGivenItem.transform, row);
            row++;
        }
    }
}
