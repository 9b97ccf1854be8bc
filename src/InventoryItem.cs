/// <summary>
/// List all unique inventory items here. 
/// Must match the item order in game config file.
/// The name of the item is also the ArtMessage item, so take it into consideration before renaming an item.
/// </summary>
public enum InventoryItem
{
    /// <summary>
    /// The name is also used as the external item name, so renaming breaks matching.
    /// </summary>
    specialwave
}
