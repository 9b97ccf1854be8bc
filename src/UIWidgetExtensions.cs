using System;
using UnityEngine;

public static class UIWidgetExtensions
{
    /// <summary>
    /// Fades the widget's alpha from its current value to alpha over time, as a coroutine on the
    /// widget itself, so widget.StopAllCoroutines() stops it. Returns MyTween's animation id. Like
    /// NGUI's tweens it runs on real time, so widgets fade in while the game is paused.
    /// </summary>
    public static int FadeTo(this UIWidget widget, float alpha, float time, float delay = 0f, Action onComplete = null,
        MyTween.Loop loop = MyTween.Loop.none, int numOfLoops = 0)
    {
        return widget.ValueTo(widget.alpha, alpha, time, widget.OnUpdate, delay, MyTween.Ease.linear, onComplete, loop, numOfLoops, true);
    }
    
    private static void OnUpdate(this UIWidget widget, float newAlpha)
    {
       // Assigns the NGUI widget alpha directly, with no tween or clamping.
       widget.alpha = newAlpha;
    }
}
