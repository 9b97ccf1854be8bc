using UnityEngine;

/// <summary>
/// A store button: a tap buys the product its BuyLabel offers.
/// </summary>
public class BuyButton : MonoBehaviour
{
    void OnClick()
    {
        StoreManager.Instance.Purchase(GetComponentInChildren<BuyLabel>().productId);
    }
}
