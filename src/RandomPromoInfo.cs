using UnityEngine;

/// <summary>
/// Shows a message in a field with essentially random content. The content is
/// picked from a list of string keys when the screen is shown. Used for bonus
/// counter screen upon level finishing.
/// </summary>
public class RandomPromoInfo : ScreenBase
{
    public UILabel info;
    public string[] infoKeys;

    /// <summary>
    /// The key is picked after base.Show, on every show. An empty infoKeys makes Range return 0 and
    /// the lookup throw.
    /// </summary>
    public override void Show()
    {
        base.Show();
        // The int overload excludes the maximum, so r stays within 0..Length-1.
        int r = Random.Range(0, infoKeys.Length);
        info.text = Localization.instance.Get(infoKeys[r]);
    }
}
