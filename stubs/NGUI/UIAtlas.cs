// Stand-in for NGUI's UIAtlas and UIFont: a sprite sheet and a font, each forwarding to its replacement when it has one.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    public enum Coordinates
    {
        Pixels,
        TexCoords
    }

    /// <summary>A sprite of the sheet: its outer and inner rectangles, in the atlas's current coordinates.</summary>
    [Serializable]
    public class Sprite
    {
        public string name = "";
        public Rect outer = new Rect(0f, 0f, PlaceholderSize, PlaceholderSize);
        public Rect inner = new Rect(0f, 0f, PlaceholderSize, PlaceholderSize);
    }

    /// <summary>The pixel size of the blank placeholder that stands for a sprite the sheet doesn't list.</summary>
    public const float PlaceholderSize = 64f;

    public Material spriteMaterial;
    public List<Sprite> spriteList = new List<Sprite>();
    [SerializeField] Coordinates mCoordinates = Coordinates.Pixels;
    [SerializeField] UIAtlas mReplacement;

    public UIAtlas replacement { get { return mReplacement; } set { mReplacement = value == this ? null : value; } }
    public Texture texture { get { return mReplacement != null ? mReplacement.texture : spriteMaterial != null ? spriteMaterial.mainTexture : null; } }

    /// <summary>Switching converts every sprite's rectangles between pixels and 0-1 texture coordinates.</summary>
    public Coordinates coordinates
    {
        get { return mReplacement != null ? mReplacement.coordinates : mCoordinates; }
        set
        {
            if (mReplacement != null)
            {
                mReplacement.coordinates = value;
                return;
            }
            Texture tex = texture;
            if (value != mCoordinates && tex != null)
            {
                foreach (Sprite s in spriteList)
                {
                    s.outer = Convert(s.outer, tex, value);
                    s.inner = Convert(s.inner, tex, value);
                }
            }
            mCoordinates = value;
        }
    }

    private static Rect Convert(Rect r, Texture tex, Coordinates to)
    {
        float w = to == Coordinates.TexCoords ? 1f / tex.width : tex.width;
        float h = to == Coordinates.TexCoords ? 1f / tex.height : tex.height;
        return new Rect(r.x * w, r.y * h, r.width * w, r.height * h);
    }

    /// <summary>The rectangle in pixels, whatever the atlas's coordinates.</summary>
    internal Rect ToPixels(Rect r)
    {
        Texture tex = texture;
        return coordinates == Coordinates.TexCoords && tex != null ? Convert(r, tex, Coordinates.Pixels) : r;
    }

    /// <summary>The named sprite; art is not shipped, so a name the sheet doesn't list gets a blank placeholder
    /// sprite of PlaceholderSize pixels, added to the sheet.</summary>
    public Sprite GetSprite(string name)
    {
        if (mReplacement != null)
        {
            return mReplacement.GetSprite(name);
        }
        Sprite sprite = spriteList.Find(s => s.name == name);
        if (sprite == null && !string.IsNullOrEmpty(name))
        {
            sprite = new Sprite { name = name };
            Texture tex = texture;
            if (mCoordinates == Coordinates.TexCoords && tex != null)
            {
                sprite.outer = Convert(sprite.outer, tex, mCoordinates);
                sprite.inner = Convert(sprite.inner, tex, mCoordinates);
            }
            spriteList.Add(sprite);
        }
        return sprite;
    }
}

public class UIFont : MonoBehaviour
{
    [SerializeField] UIFont mReplacement;

    public UIFont replacement { get { return mReplacement; } set { mReplacement = value == this ? null : value; } }
}
