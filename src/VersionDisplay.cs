using UnityEngine;

/// <summary>
/// Displays the version number in the bottom left corner.
/// </summary>
public class VersionDisplay : MonoBehaviour
{
    /// <summary>
    /// The version text is fixed in code.
    /// </summary>
    private void Start()
    {
        UILabel label = GetComponent<UILabel>();
        label.text = "v1.0";
    }
}
