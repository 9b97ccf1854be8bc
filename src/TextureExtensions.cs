/*
 * Treats any 8 by 8 texture as bogus, judged by size alone.
 */
using UnityEngine;

public static class TextureExtensions 
{
    public static bool IsBogus(this Texture t)
    {
        return t.width == 8 && t.height == 8;
    }
}
