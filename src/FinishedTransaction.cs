using UnityEngine;

/// <summary>
/// Sets the next level number when level is finished.
/// </summary>
public class FinishedTransaction : MonoBehaviour
{
    public UILabel Label;

    /// <summary>
    /// Shows the index plus one, taken as the next level's number.
    /// </summary>
    public void SetLabelText()
    {
        Label.text = string.Format(Localization.instance.Get("scores.next"), LevelsManager.Instance.CurrentLevelIndex + 1);
    }

    
}
