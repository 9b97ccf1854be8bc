using System.Collections;
using UnityEngine;

/// <summary>
/// The loading scene's loader: loads the next level in the background and posts its progress, then fades the loading
/// screen out and lets the loaded level take over.
/// </summary>
public class NextLevelLoader : MonoBehaviour
{
    public int nextLevel = 1;
    public float fadeOutTime = 1f;

    private IEnumerator Start()
    {
        AsyncOperation load = Application.LoadLevelAsync(nextLevel);
        // A held load stops at 0.9 until the scene may be activated.
        load.allowSceneActivation = false;
        while (load.progress < 0.9f)
        {
            GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.LoadingProgress, load.progress / 0.9f);
            yield return null;
        }
        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.LoadingProgress, 1f);
        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.LoadingStartFadeOut);

        for (float time = 0; time < fadeOutTime; time += Time.deltaTime)
        {
            GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.LoadingFadeOutUpdate, 1f - time / fadeOutTime);
            yield return null;
        }
        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.LoadingFadeOutUpdate, 0f);
        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.LoadingFadeOutComplete);
        load.allowSceneActivation = true;
    }
}
