// Stand-in for NGUI's NGUITools and NGUIMath: adding a prefab's copy under a parent, and a widget's corners.
using UnityEngine;

public static class NGUITools
{
    /// <summary>A copy of the prefab under the parent, at the parent's origin with no rotation, scale one.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        if (parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
        }
        return go;
    }
}

public static class NGUIMath
{
    /// <summary>The world corners of a sprite or texture (the unit square about its pivot, through its transform):
    /// bottom-left, top-left, top-right, bottom-right.</summary>
    public static Vector3[] CalculateWidgetCorners(UIWidget w)
    {
        Vector2 f = w.pivotFraction;
        float x0 = -f.x, y0 = -f.y, x1 = x0 + 1f, y1 = y0 + 1f;
        Transform t = w.cachedTransform;
        return new[] { t.TransformPoint(x0, y0, 0f), t.TransformPoint(x0, y1, 0f), t.TransformPoint(x1, y1, 0f), t.TransformPoint(x1, y0, 0f) };
    }
}
