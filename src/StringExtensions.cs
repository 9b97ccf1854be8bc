/*
 * Copies the string's UTF-16 code units raw into bytes, two per char; for example, "ab" gives 4
 * bytes.
 */
using System;

public static class StringExtensions 
{
    public static byte[] GetBytes(this String str)
    {
        byte[] bytes = new byte[str.Length * sizeof(char)];
        System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
        return bytes;
    }
}
