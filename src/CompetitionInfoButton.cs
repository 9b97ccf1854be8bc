using UnityEngine;

public class CompetitionInfoButton : MonoBehaviour
{
    public CommonInfoDialog commonInfoDialog;

    private void OnClick()
    {
        // The strings look like localization keys rather than display text.
        commonInfoDialog.SetTitleAndText("competitionRules.title", "competitionRules.text", UIWidget.Pivot.TopLeft, null);
        commonInfoDialog.Show();
    }
}
