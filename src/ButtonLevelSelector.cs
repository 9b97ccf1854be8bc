/*
 * Level button that posts SelectNextLevel with its levelIndex as payload, unless the player has no
 * lives left, in which case it posts TriedPlayingWithoutLivesLeft and stops.
 */
using UnityEngine;

public class ButtonLevelSelector : MonoBehaviour {

	public int levelIndex;
    public ButtonWithTwoStates ButtonWithTwoState;
    
    private void Awake()
    {
        // Caches a ButtonWithTwoStates on the same object when one exists; otherwise the inspector
        // value is kept.
        if (gameObject.GetComponent<ButtonWithTwoStates>())
        {
            ButtonWithTwoState = gameObject.GetComponent<ButtonWithTwoStates>();
        }
    }
    
    void OnClick()
    {
        if (LivesManager.Instance.Lives == 0)
        {
            GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.TriedPlayingWithoutLivesLeft);
            return;
        }
        if (gameObject.name == "ButtonNext")
        {
            GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.SelectNextLevel, levelIndex);
        }
        else
        {
            GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.SelectNextLevel, levelIndex);
        }
    }
}
