// Stand-in for NGUI's Localization and ByteReader: `key = value` texts of the current language from Resources.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class Localization
{
    private static Localization mInstance;
    private readonly Dictionary<string, string> mDictionary = new Dictionary<string, string>();
    private string mLanguage;

    /// <summary>The one Localization; it starts in English.</summary>
    public static Localization instance { get { return mInstance ?? (mInstance = new Localization { currentLanguage = "English" }); } }

    /// <summary>Setting it loads Resources/&lt;language&gt;.txt; a language without a file has no texts.</summary>
    public string currentLanguage
    {
        get { return mLanguage; }
        set
        {
            if (value == mLanguage)
            {
                return;
            }
            mLanguage = value;
            mDictionary.Clear();
            TextAsset asset = string.IsNullOrEmpty(value) ? null : Resources.Load(value, typeof(TextAsset)) as TextAsset;
            if (asset == null)
            {
                Debug.LogWarning("Localization: no file for the language " + value);
                return;
            }
            ByteReader reader = new ByteReader(asset);
            while (reader.canRead)
            {
                string line = reader.ReadLine();
                int eq = line.IndexOf('=');
                if (eq > 0 && !line.StartsWith("//"))
                {
                    mDictionary[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
                }
            }
        }
    }

    /// <summary>The text of the key in the current language; the key itself when it has none.</summary>
    public string Get(string key)
    {
        string value;
        return key != null && mDictionary.TryGetValue(key, out value) ? value : key;
    }
}

/// <summary>Reads a text asset's bytes line by line (UTF-8, a leading byte-order mark skipped).</summary>
public class ByteReader
{
    private readonly byte[] mBuffer;
    private int mOffset;

    public ByteReader(TextAsset asset)
    {
        mBuffer = asset.bytes;
        if (mBuffer.Length >= 3 && mBuffer[0] == 0xEF && mBuffer[1] == 0xBB && mBuffer[2] == 0xBF)
        {
            mOffset = 3;
        }
    }

    public bool canRead { get { return mOffset < mBuffer.Length; } }

    /// <summary>The next line without its line ending; null at the end.</summary>
    public string ReadLine()
    {
        if (!canRead)
        {
            return null;
        }
        int end = mOffset;
        while (end < mBuffer.Length && mBuffer[end] != '\n')
        {
            end++;
        }
        int length = end - mOffset;
        if (length > 0 && mBuffer[end - 1] == '\r')
        {
            length--;
        }
        string line = Encoding.UTF8.GetString(mBuffer, mOffset, length);
        mOffset = end + 1;
        return line;
    }
}
