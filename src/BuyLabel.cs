/*
 * Each time the object is enabled, fills the sibling UILabel with a localized buy caption, adding
 * currency code and price when the store returns the product.
 */
using UnityEngine;

public class BuyLabel : MonoBehaviour
{
	public StoreProductId productId;

	private UILabel label;

	private void Awake()
	{
		label = GetComponent<UILabel>();
	}

	private void OnEnable()
	{
		IAPProduct product = GenericStoreManager<StoreProductId>.Instance.GetProduct(productId);
		if (product != null)
		{
			label.text = string.Format(Localization.instance.Get("button.label.buyProduct"), product.currencyCode + product.price);
		}
		else
		{
			// A null product from the store gets the caption without a price.
			label.text = Localization.instance.Get("button.label.buyProductNoPrice");
		}
	}
}
