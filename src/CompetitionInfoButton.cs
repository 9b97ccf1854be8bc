using UnityEngine;

public class CompetitionInfoButton : MonoBehaviour
{
    public CommonInfoDialog commonInfoDialog;

    private void OnClick()
    {
        // Localization keys of the competition rules' title and text.
        commonInfoDialog.SetTitleAndText("competitionRules.title", "competitionRules.text", UIWidget.Pivot.TopLeft, null);
        commonInfoDialog.Show();
    }
}
