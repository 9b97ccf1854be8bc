using UnityEngine;

namespace Host
{
    /// <summary>The Facebook and leaderboard screens (built under the UI root).</summary>
    internal static class Social
    {
        internal static ScreenBase scoresScreen, challengeRequestsScreen, whoWonChallengeScreen, challengeResultsScreen, lifeBankScreen,
            facebookLoginRequiredScreen;
        internal static UnlockedAchievementPopup unlockedAchievementPopupPrefab;
        internal static Transform popupAnchor;

        internal static void Build()
        {
        }
    }
}
