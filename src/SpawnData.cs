using System;
using UnityEngine;

/// <summary>
/// One entity of a level file. A record is: ushort type (the entity's GetTypeForEncoding), float x
/// (stored negated), float y, int32 length of the codec data, then the codec data: each DataCodec
/// of the entity, in GetComponentsInChildren order, one after the other.
/// </summary>
public class SpawnData : IComparable
{
    public LevelEditorGameEntityType gameEntityType;
    public ushort type;
    public Vector2 pos;

    private byte[] _codecData;

    public static SpawnData LoadSpawnData(byte[] data, ref int index, LevelEditorGameEntityType gameEntityType)
    {
        SpawnData spawnData = new SpawnData();
        spawnData.gameEntityType = gameEntityType;

        spawnData.type = BitConverter.ToUInt16(data, index);
        index += sizeof(ushort);

        float x = BitConverter.ToSingle(data, index);
        index += sizeof(float);
        float y = BitConverter.ToSingle(data, index);
        index += sizeof(float);
        spawnData.pos = new Vector2(x, y);

        // The length lets the file be read without the prefabs; the codecs read the bytes on spawn.
        int codecDataLength = BitConverter.ToInt32(data, index);
        index += sizeof(int);
        spawnData._codecData = new byte[codecDataLength];
        Buffer.BlockCopy(data, index, spawnData._codecData, 0, codecDataLength);
        index += codecDataLength;

        return spawnData;
    }

    /// <summary>
    /// Runs as the pooled entity spawns, before OnSpawnMsg, so the codecs start from the level's
    /// values.
    /// </summary>
    public static void ContinueGameEntitySetup(SpawnData spawnData, GameObject gameEntity)
    {
        int index = 0;
        foreach (DataCodec codec in gameEntity.GetComponentsInChildren<DataCodec>(true))
        {
            codec.Decode(spawnData._codecData, ref index);
        }
    }

    /// <summary>
    /// Sorts in release order: x is stored negated, so the largest x is released first.
    /// </summary>
    public int CompareTo(object obj)
    {
        return ((SpawnData)obj).pos.x.CompareTo(pos.x);
    }
}
