using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Replay event for a projectile fired from the dispenser: the dispenser's local position, x then
/// y, 4 bytes each.
/// </summary>
public class SpawnCondomRecordedEvent : RecordedEvent
{
    public Vector2 position;

    public SpawnCondomRecordedEvent() { }

    /// <summary>
    /// Reads the base fields first, then x and y, 4 bytes each, in the order EncodeDataAsBytes
    /// writes them. Index ends 8 bytes past the base fields. Both sides use BitConverter's machine
    /// byte order.
    /// </summary>
    public SpawnCondomRecordedEvent(byte[] data, ref int index) : base(data, ref index)
    {
        float x = BitConverter.ToSingle(data, index);
        index += 4;

        float y = BitConverter.ToSingle(data, index);
        index += 4;

        position = new Vector2(x, y);
    }

    public override void PlayBack()
    {
        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.SpawnCondom, position);
    }

    public override RecordedEventType GetRecordedEventType()
    {
        return RecordedEventType.SpawnCondom;
    }

    public override void EncodeDataAsBytes(List<byte> data)
    {
        base.EncodeDataAsBytes(data);

        data.AddRange(BitConverter.GetBytes(position.x));
        data.AddRange(BitConverter.GetBytes(position.y));
    }
}
