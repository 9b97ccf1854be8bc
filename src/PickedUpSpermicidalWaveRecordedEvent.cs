/*
 * Replays picking up a spermicidal wave. It has no payload beyond the base tick, and PlayBack
 * posts PickedUpSpermicidalWave with no data.
 */
using UnityEngine;

class PickedUpSpermicidalWaveRecordedEvent : RecordedEvent
{
    public PickedUpSpermicidalWaveRecordedEvent() { }

    public PickedUpSpermicidalWaveRecordedEvent(byte[] data, ref int index) : base(data, ref index) { }

    public override void PlayBack()
    {
        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.PickedUpSpermicidalWave);
    }

    public override RecordedEventType GetRecordedEventType()
    {
        return RecordedEventType.PickedupSpermicidalWave;
    }
}
