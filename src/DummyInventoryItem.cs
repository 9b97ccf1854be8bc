/// <summary>
/// Inventory item ids dummyItem1 and dummyItem2, valued 0 and 1 by declaration order.
/// </summary>
public enum DummyInventoryItem
{
    dummyItem1,
    dummyItem2
}
