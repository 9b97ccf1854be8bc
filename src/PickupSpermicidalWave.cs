/*
 * Pickup that posts PickedUpSpermicidalWave and flies to the wave button instead of the dispenser.
 */
using UnityEngine;

public class PickupSpermicidalWave : Pickup 
{
	protected override void PickupAction()
	{
		GenericNotificationCenter.Post(NotificationType.PickedUpSpermicidalWave);
	}
	
	protected override Transform GetTarget()
	{
		return ButtonSpermicidalWave.GetTransform();
	}
}
