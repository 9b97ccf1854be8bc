/*
 * Replays a fired spermicidal wave. It carries nothing beyond the base tick, and PlayBack posts
 * PlaybackFireSpermicidalWave with no data.
 */
using UnityEngine;

public class FiredSpermicidalWaveRecordedEvent : RecordedEvent
{
    public FiredSpermicidalWaveRecordedEvent() {}

    public FiredSpermicidalWaveRecordedEvent(byte[] data, ref int index) : base(data, ref index) {}

    public override void PlayBack()
    {
        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.PlaybackFireSpermicidalWave);
    }

    public override RecordedEventType GetRecordedEventType()
    {
        return RecordedEventType.FiredSpermicidalWave;
    }
}
