/*
 * Base for replayable recorded events and their byte format. Each event is written as one type
 * byte from GetRecordedEventType, then the 4-byte tick, then any subclass fields that overrides of
 * EncodeDataAsBytes append after calling the base. DecodeFromBytes reads the type byte and picks
 * the matching subclass, whose constructor chains to the base to read the tick; each step advances
 * index, so events can be read back to back from one buffer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class RecordedEvent
{
    public enum RecordedEventType
    {
        /// <summary>
        /// Each member is cast to one byte when encoded, so reordering members changes how stored
        /// recordings decode.
        /// </summary>
        Fire, HitValidation, PickedUpWeaponUpgrade, PickedupSpermicidalWave, FiredSpermicidalWave,
        SpawnCondom
    }
    
    public int tick;

    public RecordedEvent()
    {
        // New events take the current RecordingManager tick when they are constructed.
        tick = RecordingManager.Ticks;
    }

    public RecordedEvent(byte[] data, ref int index)
    {
        tick = BitConverter.ToInt32(data, index);
        index += 4;
    }

    public abstract void PlayBack();
    public abstract RecordedEventType GetRecordedEventType();

    public void EncodeAsBytes(List<byte> data)
    {
        data.Add((byte)GetRecordedEventType());
        EncodeDataAsBytes(data);
    }

    public virtual void EncodeDataAsBytes(List<byte> data)
    {
        data.AddRange(BitConverter.GetBytes(tick));
    }

    public static RecordedEvent DecodeFromBytes(byte[] data, ref int index)
    {
        RecordedEventType recordedEventType = (RecordedEventType)data[index++];
        switch(recordedEventType)
        {
            case RecordedEventType.Fire:
                return new FireRecordedEvent(data, ref index);
            case RecordedEventType.HitValidation:
                return new HitRecordedEvent(data, ref index);
            case RecordedEventType.PickedUpWeaponUpgrade:
                return new PickedUpWeaponUpgradeRecordedEvent(data, ref index);
            case RecordedEventType.PickedupSpermicidalWave:
                return new PickedUpSpermicidalWaveRecordedEvent(data, ref index);
            case RecordedEventType.FiredSpermicidalWave:
                return new FiredSpermicidalWaveRecordedEvent(data, ref index);
            case RecordedEventType.SpawnCondom:
                return new SpawnCondomRecordedEvent(data, ref index);
            default:
                // An unknown type logs and returns null, with index moved past the type byte only.
                AVDebug.LogError("Could not decode " + recordedEventType);
                return null;
        }
    }
}
