// Stand-in for NGUI's widgets (UIWidget, UISprite, UILabel, UITexture): each keeps what it shows; nothing is drawn.
using UnityEngine;

/// <summary>As in NGUI 2.x, a sprite's or texture's size is its transform's scale; alpha is color.a.</summary>
public abstract class UIWidget : MonoBehaviour
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight
    }

    [SerializeField] Color mColor = Color.white;
    [SerializeField] Pivot mPivot = Pivot.Center;

    public Color color { get { return mColor; } set { mColor = value; } }
    public float alpha { get { return mColor.a; } set { mColor.a = value; } }
    public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
    public Transform cachedTransform { get { return transform; } }
    /// <summary>The fraction of the size left of and below the pivot point.</summary>
    internal Vector2 pivotFraction
    {
        get
        {
            int p = (int)mPivot;
            return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
        }
    }
}

public class UISprite : UIWidget
{
    public enum Type
    {
        Simple,
        Sliced,
        Filled
    }

    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName = "";
    [SerializeField] Type mType = Type.Simple;
    [SerializeField] float mFillAmount = 1f;

    public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
    public Type type { get { return mType; } set { mType = value; } }
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }

    /// <summary>Sets the scale to the sprite's pixel size (simple and filled sprites) and rounds the position.</summary>
    public void MakePixelPerfect()
    {
        UIAtlas.Sprite sprite = mAtlas != null && !string.IsNullOrEmpty(mSpriteName) ? mAtlas.GetSprite(mSpriteName) : null;
        if (sprite != null && (mType == Type.Simple || mType == Type.Filled))
        {
            Rect outer = mAtlas.ToPixels(sprite.outer);
            cachedTransform.localScale = new Vector3(Mathf.Round(outer.width), Mathf.Round(outer.height), 1f);
        }
        Vector3 p = cachedTransform.localPosition;
        cachedTransform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
    }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";

    public string text { get { return mText; } set { mText = value ?? ""; } }

    /// <summary>Asks for the label's geometry to be rebuilt: nothing is drawn here, so there is none to rebuild.</summary>
    public void MarkAsChangedLite() { }
}

public class UITexture : UIWidget
{
    [SerializeField] Texture mTexture;
    [SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

    public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
    public Rect uvRect { get { return mRect; } set { mRect = value; } }
}
