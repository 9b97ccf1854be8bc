using UnityEngine;

public static class UIWidgetExtensions
{
    
    private static void OnUpdate(this UIWidget widget, float newAlpha)
    {
       // Assigns the NGUI widget alpha directly, with no tween or clamping.
       widget.alpha = newAlpha;
    }
}
