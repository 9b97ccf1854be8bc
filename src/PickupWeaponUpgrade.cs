/*
 * Pickup that posts PickedUpWeaponUpgrade with its PickupType and flies to the dispenser.
 */
using UnityEngine;

public class PickupWeaponUpgrade : Pickup 
{
	protected override void PickupAction()
	{
		GenericNotificationCenter.Post(NotificationType.PickedUpWeaponUpgrade, type);
	}
}
