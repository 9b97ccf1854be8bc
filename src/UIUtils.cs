using UnityEngine;

public static class UIUtils
{
    /// <summary>
    /// Makes the widgets under go touchable or not: their colliders are switched on or off, and
    /// the widgets are dimmed to half alpha while disabled (they stay visible).
    /// </summary>
    public static void EnableWidgets(GameObject go, bool enable)
    {
        foreach (Collider collider in go.GetComponentsInChildren<Collider>(true))
        {
            collider.enabled = enable;
        }
        foreach (UIWidget widget in go.GetComponentsInChildren<UIWidget>(true))
        {
            widget.alpha = enable ? 1f : 0.5f;
        }
    }

    /// <summary>
    /// "m:ss", e.g. 75 gives "1:15".
    /// </summary>
    public static string FormatSeconds(int seconds)
    {
        return string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
    }
}
