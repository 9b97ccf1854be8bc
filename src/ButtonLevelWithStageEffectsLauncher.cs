/*
 * On click, posts SelectLevelWithStageEffects with the Level set in the inspector as its payload.
 */
using UnityEngine;

public class ButtonLevelWithStageEffectsLauncher : MonoBehaviour
{
    public Level level;

    private void OnClick()
    {
        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.SelectLevelWithStageEffects, level);
    }
}
