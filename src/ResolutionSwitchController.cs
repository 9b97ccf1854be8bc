/*
 * Chooses a quality level from the screen width at startup and records it in static SD, HD or SHD
 * flags. It also swaps the replacements of the reference atlas and fonts whenever an
 * ApplyAtlasBundle notification arrives.
 */
using UnityEngine;

public class ResolutionSwitchController : MonoBehaviour
{
    public UIAtlas[] referenceAtlases;
    public UIFont[] referenceFonts;

    public bool disableInEditor = true;

	public int HDResolutionCutOff = 800;
	public int SHDResolutionCutOff = 1500;

	static bool _isHD = false;
	static bool _isSD;
	static bool _isSHD;

	public static bool IsHD{get{return _isHD;}}
	public static bool IsSD{get{return _isSD;}}
	public static bool IsSHD{get{return _isSHD;}}

	void Awake()
	{
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnApplyAtlasBundle, NotificationType.ApplyAtlasBundle);

		// The listener is registered before this early return, so atlas swaps still work in the
		// editor while quality level and flags stay untouched.
		if (disableInEditor && Application.isEditor)
		{
			return;
		}

		int width = Screen.width;
		AVDebug.Log("Screen resolution is "+Screen.width+"x"+Screen.height);
		
		// With the default cut-offs, a width of 1600 gives level 2 (SHD), 1024 gives level 1 (HD)
		// and 720 gives level 0 (SD).
		if (width >= SHDResolutionCutOff)
		{
			QualitySettings.SetQualityLevel(2);
			AVDebug.Log("Setting texture to SHD");
			_isSHD = true;
		}
		else if (width >= HDResolutionCutOff)
		{
			QualitySettings.SetQualityLevel(1);
			AVDebug.Log ("Setting texture to HD");
			_isHD = true;
		} 
		else
		{
			QualitySettings.SetQualityLevel(0);
			AVDebug.Log ("Setting texture to SD");
			_isSD = true;
		}
	}

    private void OnDestroy()
    {
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnApplyAtlasBundle, NotificationType.ApplyAtlasBundle);
    }

    void OnApplyAtlasBundle(Notification note)
    {
        AtlasBundle bundle = (AtlasBundle)note.data;
        
        // Expects at least one reference atlas and three reference fonts, in the order button,
        // text, score.
        referenceAtlases[0].replacement = bundle.atlasPrefab;
        referenceFonts[0].replacement = bundle.buttonFontPrefab;
        referenceFonts[1].replacement = bundle.textFontPrefab;
        referenceFonts[2].replacement = bundle.scoreFontPrefab;
    }
}
