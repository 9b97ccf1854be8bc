/*
 * Abstract component that appends its state to a byte list and reads it back from an array at a
 * shared, advancing index.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class DataCodec : MonoBehaviour
{
    public abstract void Encode(List<byte> data);
    public abstract void Decode(byte[] data, ref int index);
}
