using UnityEngine;

namespace Host
{
    /// <summary>The menu screens and dialogs of the game's flow (built under the UI root).</summary>
    internal static class Menus
    {
        internal static ScreenBase logoScreen, mainMenuScreen, choosePlayModeScreen, choosePlayModeForScoresScreen, virusInfoScreen,
            timeUpScreen, helpScreen, livesCounterScreen, competitionInfoScreen, progressIndicator;
        internal static ObjectivesDialog objectivesDialog, pausedScreen, gameOverSummaryScreen;
        internal static CommonInfoDialog commonInfoDialog;
        internal static ObjectiveMetNotification objectiveMetNotification;

        internal static void Build()
        {
        }
    }
}
