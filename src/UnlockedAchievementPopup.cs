/*
 * Popup for one unlocked achievement; pressing OK posts ShowNextUnlockedAchievement so the next
 * one can follow.
 */
using UnityEngine;

public class UnlockedAchievementPopup : ScreenBase
{
    public UILabel title;
    public UILabel description;

    public void SetData(FaceBookAchievement achievement, int index, int totalAchievementsUnlockedInLastPlay)
    {
        // For example index 2 of 3 for an achievement titled Speedy gives the title 2/3 Speedy.
        title.text = index + "/" + totalAchievementsUnlockedInLastPlay + " " + achievement.title;
        description.text = achievement.description;
    }

    private void OnButtonOKMessage()
    {
        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.ShowNextUnlockedAchievement);
    }
}
