/*
 * Records picking up a weapon upgrade: after the base tick it stores pickupType as a single byte,
 * and PlayBack posts PickedUpWeaponUpgrade carrying that type.
 */
using System.Collections.Generic;
using UnityEngine;

public class PickedUpWeaponUpgradeRecordedEvent : RecordedEvent
{
    public PickupType pickupType;

    public PickedUpWeaponUpgradeRecordedEvent() {}

    public PickedUpWeaponUpgradeRecordedEvent(byte[] data, ref int index) : base(data, ref index)
    {
        pickupType = (PickupType)data[index++];
    }

    public override void PlayBack()
    {
        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.PickedUpWeaponUpgrade, pickupType);
    }

    public override RecordedEventType GetRecordedEventType()
    {
        return RecordedEventType.PickedUpWeaponUpgrade;
    }

    public override void EncodeDataAsBytes(List<byte> data)
    {
        base.EncodeDataAsBytes(data);
        // The byte cast keeps only the low 8 bits, so a PickupType value must fit in 0–255 to come
        // back unchanged through the constructor.
        data.Add((byte)pickupType);
    }
}
