using UnityEngine;

/// <summary>
/// An int kept in PlayerPrefs under its key, stored mixed with the two numbers given, so the
/// stored number is not the value itself.
/// </summary>
public class SecureIntValue
{
    string _key;
    int _offset;
    int _mask;
    int _defaultValue;

    public SecureIntValue(string key, int offset, int mask, int defaultValue)
    {
        _key = key;
        _offset = offset;
        _mask = mask;
        _defaultValue = defaultValue;
    }

    public int Value
    {
        get
        {
            if (!PlayerPrefs.HasKey(_key))
            {
                return _defaultValue;
            }
            return unchecked((PlayerPrefs.GetInt(_key) ^ _mask) - _offset);
        }
        set
        {
            PlayerPrefs.SetInt(_key, unchecked((value + _offset) ^ _mask));
            PlayerPrefs.Save();
        }
    }
}
