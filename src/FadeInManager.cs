/*
 * Turns on the UI root, background and listed objects on wake, then after 0.2 seconds asks the
 * skin download manager to apply the saved skin. When the SkinApplied notification arrives, a
 * half-second tween lowers the fader material's black tint alpha from 0.5 to 0, and the tween's
 * completion destroys both this object and the fader.
 */
using System.Collections;
using UnityEngine;

/// <summary>
///  Enables the scene objects and fades the scene in once the current skin has been applied
/// </summary>
public class FadeInManager : MonoBehaviour
{
	public GameObject uiRoot;
	public GameObject backgroundManager;

	public GameObject[] objectsToEnable;
	
	public static FadeInManager Instance;
	public Renderer sceneFaderRenderer;
	public bool runFromMainScene;
	
	void Awake ()
	{
		GenericNotificationCenter<NotificationType, Notification>.AddListener( OnSkinApplied, NotificationType.SkinApplied);

		uiRoot.SetActive(true);
		backgroundManager.SetActive(true);

		foreach (var t in objectsToEnable) {
			t.SetActive(true);	
		}

		StartCoroutine(LoadCurrentSkinCoroutine());
		Instance = this;
	}

	void OnDestroy()
	{
		GenericNotificationCenter<NotificationType, Notification>.RemoveListener( OnSkinApplied, NotificationType.SkinApplied);
	}

	private IEnumerator LoadCurrentSkinCoroutine()
	{
		yield return new WaitForSeconds(0.2f);
		// Falls back to the "default" skin when no CurrentSkin preference has been saved.
		string currentSkin = PlayerPrefs.GetString("CurrentSkin", "default");
		SkinDownloadManager.Instance.ApplyCachedSkin(currentSkin);
	}

	private void OnSkinApplied(Notification note)
	{
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.5f, "to", 0, "time", 0.5f, "onupdate", "OniTweenFadeInUpdate",
		                                       "onupdatetarget", gameObject, "oncomplete", "OniTweenFadeInComplete",
		                                       "oncompletetarget", gameObject));
	}

	void OniTweenFadeInUpdate(float newValue)
	{
		sceneFaderRenderer.material.SetColor("_TintColor", new Color(0, 0, 0, newValue));
	}

	void OniTweenFadeInComplete()
	{
		// Destroying this object runs OnDestroy, which removes the SkinApplied listener.
		Destroy(gameObject);
		Destroy(sceneFaderRenderer.gameObject);		
	}

}
