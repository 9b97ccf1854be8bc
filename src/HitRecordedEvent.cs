/*
 * Records a hit: the hit object's name, a time, and the positions of the hit object and the
 * projectile, stored after the base tick. EncodeDataAsBytes writes a 4-byte ASCII length prefix,
 * the name bytes, then five 4-byte floats, and the byte constructor reads them back in the same
 * order, so the two must change together. The event is typed HitValidation, and PlayBack only logs
 * an error instead of posting anything.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class HitRecordedEvent : RecordedEvent
{
    private const float MINOR_DISCREPANCY_THRESHOLD = 0.1f; // how much you can be off by in position and it's still valid
    private const float MAJOR_DISCREPANCY_THRESHOLD = 50f;

    public Vector2 hitObjectPosition;
    public float time;
    public string hitObjectName;
    public Vector2 projectilePosition; // projectile is bullet hit the enemy

    public HitRecordedEvent() { }

    public HitRecordedEvent(byte[] data, ref int index) : base(data, ref index)
    {
        int hitObjectNameLength = BitConverter.ToInt32(data, index);
        index += 4;
        // Reads exactly the prefixed count; a name "Enemy" has a prefix of 5, so index moves 5
        // bytes to reach the time field.
        hitObjectName = Encoding.ASCII.GetString(data, index, hitObjectNameLength);
        index += hitObjectNameLength;

        time = BitConverter.ToSingle(data, index);
        index += 4;

        float hitObjectX = BitConverter.ToSingle(data, index);
        index += 4;
        
        float hitObjectY = BitConverter.ToSingle(data, index);
        index += 4;

        float projectileX = BitConverter.ToSingle(data, index);
        index += 4;
        
        float projectileY = BitConverter.ToSingle(data, index);
        index += 4;
        
        hitObjectPosition = new Vector2(hitObjectX, hitObjectY);
        projectilePosition = new Vector2(projectileX, projectileY);
    }

    public override void PlayBack()
    {
        AVDebug.LogError("Playback of HitRecording should never have been called");
    }

    public override RecordedEventType GetRecordedEventType()
    {
        return RecordedEventType.HitValidation;
    }
        
    public override void EncodeDataAsBytes(List<byte> data)
    {
        base.EncodeDataAsBytes(data);

        // The length goes first so the decoder knows where the variable-length name ends;
        // hitObjectName must be non-null, or GetByteCount throws.
        data.AddRange(BitConverter.GetBytes(Encoding.ASCII.GetByteCount(hitObjectName)));
        data.AddRange(Encoding.ASCII.GetBytes(hitObjectName));
        
        data.AddRange(BitConverter.GetBytes(time));
        data.AddRange(BitConverter.GetBytes(hitObjectPosition.x));
        data.AddRange(BitConverter.GetBytes(hitObjectPosition.y));
        
        data.AddRange(BitConverter.GetBytes(projectilePosition.x));
        data.AddRange(BitConverter.GetBytes(projectilePosition.y));
    }

    public void ValidateWith(HitEvent hitEvent)
    {
    }
}
