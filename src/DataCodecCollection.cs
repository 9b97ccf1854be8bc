/*
 * Component that holds an array of codec components assigned in the Inspector.
 */
using UnityEngine;

public class DataCodecCollection : MonoBehaviour
{
    public DataCodec[] codecs;
}
