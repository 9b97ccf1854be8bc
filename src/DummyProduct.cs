/// <summary>
/// This is the enum you use for listing all the products you sell in the store
/// For iOS this should be the IDs of the non-consumable (actual ARTSquare id, not store id)
/// On Android it should be the product ID from the Google Play store.
/// 
/// It will also be displayed in logs etc so name it wisely
/// </summary>
public enum DummyProduct
{
    /// <summary>
    /// The enum names are used as product IDs, so renaming one changes the ID.
    /// </summary>
    testproduct1, // Example entitlement. Order of entitlements matters
    testproduct2
}
