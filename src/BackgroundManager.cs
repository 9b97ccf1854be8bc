using UnityEngine;

/// <summary>
/// Puts the three background textures of the applied skin on the background.
/// </summary>
public class BackgroundManager : MonoBehaviour
{
	public UITexture[] backgrounds;

	/// <summary>
	/// FadeInManager enables this object before the skin is applied, so the textures of the launch
	/// apply are never missed.
	/// </summary>
	void Awake()
	{
		GenericNotificationCenter<NotificationType, Notification>.AddListener(OnApplySkinBackgrounds, NotificationType.ApplySkinBackgrounds);
	}

	void OnDestroy()
	{
		GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnApplySkinBackgrounds, NotificationType.ApplySkinBackgrounds);
	}

	private void OnApplySkinBackgrounds(Notification note)
	{
		// The skin's texture0 to texture2, in that order.
		Texture2D[] textures = (Texture2D[])note.data;

		for (int i = 0; i < backgrounds.Length; i++)
		{
			backgrounds[i].mainTexture = textures[i];
		}
	}
}
