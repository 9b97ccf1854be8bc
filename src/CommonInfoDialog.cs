/*
 * Dialog screen that fills its title and body labels from localization keys, optionally runs the
 * body through string.Format with the given parameters, sets the body pivot, and marks both labels
 * changed.
 */
using UnityEngine;

public class CommonInfoDialog : ScreenBase
{
    public UILabel title;
    public UILabel text;

    public void SetTitleAndText(string titleKey, string textKey, UIWidget.Pivot pivot = UIWidget.Pivot.Center, object[] textParams = null)
    {
        title.text = Localization.instance.Get(titleKey);
        text.text = Localization.instance.Get(textKey);
        if (textParams != null)
        {
            text.text = string.Format(text.text, textParams);
        }
        text.pivot = pivot;
        title.MarkAsChangedLite();
        text.MarkAsChangedLite();
    }
}
