/// <summary>
/// An example of an InventoryManager which uses the generic base class for managing the shop/inventory
/// </summary>
public class DummyInventoryManager : GenericInventoryManager<DummyProduct, DummyInventoryItem>
{
	
}
