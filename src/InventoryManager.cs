/*
 * Gives new users three special waves the first time store products are received. A PlayerPrefs
 * flag, read as 0 when absent, records the grant so later ReceivedStoreProducts notifications skip
 * it.
 */
using UnityEngine;

public class InventoryManager : GenericInventoryManager<StoreProductId, InventoryItem>
{
    private const string ALREADY_GIVEN_START_WAVES = "awgpbdfge";
    private const int START_WAVES = 3;

    void Start()
    {
        GenericNotificationCenter<CoreNotificationType, CoreNotification>.AddListener(
                OnReceivedStoreProducts, CoreNotificationType.ReceivedStoreProducts);
    }

    void OnDestroy()
    {
        GenericNotificationCenter<CoreNotificationType, CoreNotification>.RemoveListener(
                OnReceivedStoreProducts, CoreNotificationType.ReceivedStoreProducts);
    }

    private void OnReceivedStoreProducts(CoreNotification note)
    {
        // Give the start waves to new users
        if (PlayerPrefs.GetInt(ALREADY_GIVEN_START_WAVES, 0) == 0)
        {
            // With START_WAVES at 3, the specialwave count rises by 3, one Increment per pass.
            for (int i = 0; i < START_WAVES; i++)
            {
                GenericInventoryManager<StoreProductId, InventoryItem>.Instance.Increment(InventoryItem.specialwave);
            }

            PlayerPrefs.SetInt(ALREADY_GIVEN_START_WAVES, 1);
            // Saving at once writes the flag to disk, so the grant stays recorded even if the app
            // does not close normally.
            PlayerPrefs.Save();
        }
    }
}
