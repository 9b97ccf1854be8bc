/*
 * Records a shot at a 2D position and replays it: the byte constructor reads the base tick, then
 * the floats x and y, in the order EncodeDataAsBytes writes them. PlayBack posts a Fire
 * notification that carries that position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

class FireRecordedEvent : RecordedEvent
{
    public Vector2 position;

    public FireRecordedEvent() { }

    public FireRecordedEvent(byte[] data, ref int index) : base(data, ref index)
    {
        float x = BitConverter.ToSingle(data, index);
        index += 4;
        
        float y = BitConverter.ToSingle(data, index);
        index += 4;

        position = new Vector2(x, y);
    }

    public override void PlayBack()
    {
        AVDebug.Log("Fired at tick " + RecordingManager.Ticks);

        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.Fire, position);
    }

    public override RecordedEventType GetRecordedEventType()
    {
        return RecordedEventType.Fire;
    }

    public override void EncodeDataAsBytes(List<byte> data)
    {
        base.EncodeDataAsBytes(data);

        data.AddRange(BitConverter.GetBytes(position.x));
        data.AddRange(BitConverter.GetBytes(position.y));
    }
}
