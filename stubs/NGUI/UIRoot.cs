// Stand-in for NGUI's UIRoot, UIPanel and UIScrollBar: the root of the UI, a widgets' container and a scroll bar.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Keeps its scale at 1, so that a world unit is a pixel of the manualHeight-high layout; the UI camera's
/// orthographic size follows manualHeight (see UICamera).</summary>
public class UIRoot : MonoBehaviour
{
    private static readonly List<UIRoot> mList = new List<UIRoot>();

    public int manualHeight = 768;

    /// <summary>The active root (the first enabled one).</summary>
    public static UIRoot Instance { get { return mList.Count > 0 ? mList[0] : null; } }

    /// <summary>The layout pixels per screen pixel for a screen of that height.</summary>
    public float GetPixelSizeAdjustment(int height) { return (float)manualHeight / height; }

    void OnEnable() { mList.Add(this); Update(); }
    void OnDisable() { mList.Remove(this); }
    void Update() { transform.localScale = Vector3.one; }
}

/// <summary>Draws the widgets under it in NGUI; nothing is drawn here, so it is a marker only.</summary>
public class UIPanel : MonoBehaviour
{
}

public class UIScrollBar : MonoBehaviour
{
    [SerializeField] float mScroll;

    /// <summary>The scrolled fraction, 0 (top) to 1.</summary>
    public float scrollValue { get { return mScroll; } set { mScroll = Mathf.Clamp01(value); } }
}
