/*
 * Downloads and applies skins, each made of three asset bundle parts: backgrounds, a
 * resolution-specific atlas and scenery. DownloadSkin queues skin ids, and one queue coroutine
 * fetches them in order, each part into Unity's bundle cache, posting progress, failure or
 * completion notifications. ApplyCachedSkin later loads the three parts from the cache in the same
 * order and hands each bundle to a named coroutine. That coroutine loads the part's assets and
 * posts them for other components. A single persistent instance tracks the loaded assets, so the
 * next skin's backgrounds step can destroy the previous ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkinDownloadManager : MonoBehaviour
{
    /// <summary>
    /// Number of parts per skin; it splits download progress into equal thirds.
    /// </summary>
    const int NUM_OF_SUB_PARTS = 3;
    /// <summary>
    /// Cache version passed to LoadFromCacheOrDownload; a bundle cached under a different version
    /// is downloaded again.
    /// </summary>
    public const int BUNDLES_VERSION = 3;

    static SkinDownloadManager _instance;
    /// <summary>
    /// Optional screen shown during applies after launch; a null value is allowed.
    /// </summary>
    public ScreenBase applyingSkinProgressIndicator;
    public Transform sceneryAnchor;

    /// <summary>
    /// Count of parts finished for the current skin, failed ones included; it feeds the progress
    /// fraction.
    /// </summary>
    int _subPartsDownloadedSoFar;
    /// <summary>
    /// Set while a skin downloads and checked by DownloadSkin before it starts the queue coroutine.
    /// A failed part clears it, so the remaining parts of that skin are skipped.
    /// </summary>
    bool _downloadInProgress;
    List<UnityEngine.Object> _loadedObjects = new List<UnityEngine.Object>();
    List<string> _queuedSkinsForDownload = new List<string>();
    /// <summary>
    /// True until the first skin is applied; that first apply skips the progress indicator and its
    /// delay.
    /// </summary>
    bool _isSkinBeingAppliedAtLaunch = true;

    public static SkinDownloadManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(SkinDownloadManager)) as SkinDownloadManager;

                if (_instance == null)
                {
                    AVDebug.LogError(string.Format("No gameObject with {0} component exists. Make sure to create a gameObject with {0} component", new System.Diagnostics.StackFrame().GetMethod().DeclaringType));
                }
            }
            return _instance;
        }
    }

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            AVDebug.LogWarning(string.Format("{0} Instance already exists on another gameObject. Destroying this gameObject {1}", GetType().Name, gameObject.name));
            Destroy(gameObject);

            return;
        }
        else
        {
            _instance = this;
        }

        DontDestroyOnLoad(gameObject);
    }

    public void DownloadSkin(string skinId)
    {
        // The skin is queued even while a download runs, so the running queue coroutine picks it
        // up.
        _queuedSkinsForDownload.Add(skinId);

        if (!_downloadInProgress)
        {
            StartCoroutine(ProcessQueueCoroutine());
        }
    }

    IEnumerator ProcessQueueCoroutine()
    {
        while (_queuedSkinsForDownload.Count > 0)
        {
            // Takes from the front, so skins download in the order requested; a duplicate id is
            // downloaded again.
            string skinId = _queuedSkinsForDownload[0];

            _queuedSkinsForDownload.RemoveAt(0);

            // Waits for one skin to finish before taking the next.
            yield return StartCoroutine(DownloadSkinCoroutine(skinId));
        }
    }

    IEnumerator DownloadSkinCoroutine(string skinId)
    {
        // Resetting the counter restarts progress at 0 for this skin.
        _subPartsDownloadedSoFar = 0;
        _downloadInProgress = true;

        yield return StartCoroutine(DownloadAndCacheCoroutine(skinId, "Backgrounds"));

        // Each later part runs only if no earlier part failed; a failure has already posted
        // SkinDownloadFailed.
        if (_downloadInProgress)
        {
            yield return StartCoroutine(DownloadAndCacheCoroutine(skinId, GetAtlasNameAccordingToResolution()));
        }

        if (_downloadInProgress)
        {
            yield return StartCoroutine(DownloadAndCacheCoroutine(skinId, "Scenery"));
        }

        if (_downloadInProgress)
        {
            // Completion is posted only when all three parts downloaded without error.
            GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.SkinDownloadCompleted, skinId);
            _downloadInProgress = false;
        }

    }




    IEnumerator DownloadAndCacheCoroutine(string skinId, string subPart)
    {
        string url = GetSubPartURL(skinId, subPart);
        AVDebug.Log("Loading asset bundle from " + url);

        // Waits frame by frame until the caching system is ready before asking it for the bundle.
        while (!Caching.ready)
        {
            yield return null;
        }

        using (WWW www = WWW.LoadFromCacheOrDownload(url, BUNDLES_VERSION))
        {
            while (!www.isDone)
            {
                // Example: with one part done and the current request at 50%, progress is 1/3 +
                // 0.5/3 = 0.5 for the whole skin.
                float skinDownloadProgress = (_subPartsDownloadedSoFar / (float)NUM_OF_SUB_PARTS) + (www.progress / (float)NUM_OF_SUB_PARTS);
                GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.SkinDownloadProgress, new object[]{skinId, skinDownloadProgress});
                
                yield return null;
            }

            if (www.error != null)
            {
                AVDebug.LogError("WWW download had an error:" + www.error);
                _downloadInProgress = false;
                GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.SkinDownloadFailed, skinId);    
            }
            else
            {
                AVDebug.Log("Asset bundle downloaded " + url);
            }

            // Counted even on failure; after a failure the remaining parts are skipped, so the
            // count is no longer used.
            _subPartsDownloadedSoFar++;
            
            www.Dispose();
        }
    }

    /// <summary>
    /// Example: skin "winter" with part "Scenery" gives winter_Scenery.unity3d under the URL from
    /// AssetBundleUtils.GetAssetBundlesURL. The "default" skin instead comes from StreamingAssets
    /// under the build-target folder, so it ships inside the app.
    /// </summary>
    public static string GetSubPartURL(string skinId, string subPart)
    {
        string bundleName = skinId + "_" + subPart + ".unity3d";

        if (skinId == "default")
        {
            return Application.streamingAssetsPath + "/" + AssetBundleUtils.GetBuildTargetPrefix() + "/" + bundleName;
        }
        else
        {
            return AssetBundleUtils.GetAssetBundlesURL() + "/" + bundleName;    
        }



    }

    public void ApplyCachedSkin(string skinId)
    {
        AVDebug.Log("Applying skin " + skinId);
        StartCoroutine(ApplyCachedSkinCoroutine(skinId));
    }

    IEnumerator ApplyCachedSkinCoroutine(string skinId)
    {
        // Later applies show the indicator and wait half a second before loading; the apply at
        // launch does neither.
        if (!_isSkinBeingAppliedAtLaunch)
        {
            if (applyingSkinProgressIndicator != null)
            {
                applyingSkinProgressIndicator.Show();
            }

            //Need to wait a bit cause show animation is non interruptable
            yield return new WaitForSeconds(0.5f);
        }

        // Parts apply in a fixed order. Backgrounds go first because ApplyBackgroundsCoroutine
        // destroys the assets loaded by the previous skin. Progress is posted in thirds after each
        // part.
        yield return StartCoroutine(ApplyCachedSkinSubPartCoroutine(skinId, "Backgrounds", "ApplyBackgroundsCoroutine"));
        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.ApplyingSkinProgress, 0.33f);
        yield return StartCoroutine(ApplyCachedSkinSubPartCoroutine(skinId, GetAtlasNameAccordingToResolution(), "ApplyAtlasCoroutine"));
        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.ApplyingSkinProgress, 0.66f);
        yield return StartCoroutine(ApplyCachedSkinSubPartCoroutine(skinId, "Scenery", "ApplySceneryCoroutine"));
        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.ApplyingSkinProgress, 1f);


        if (!_isSkinBeingAppliedAtLaunch)
        {
            if (applyingSkinProgressIndicator != null)
            {
                applyingSkinProgressIndicator.Hide();
            }
        }
        else
        {
            // From here on, applies use the indicator and its delay.
            _isSkinBeingAppliedAtLaunch = false;
        }


        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.SkinApplied);

        // Runs after the swap so that old-skin assets nothing references any more can be released.
        GC.Collect();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Unlike the download path, a failed load here only logs; the apply continues with the next
    /// part and still ends with SkinApplied.
    /// </summary>
    IEnumerator ApplyCachedSkinSubPartCoroutine(string skinId, string subPart, string onCompleteCoroutineName)
    {
        string url = GetSubPartURL(skinId, subPart);
        AVDebug.Log("Loading cached asset bundle from " + url);

        while (!Caching.ready)
        {
            yield return null;
        }

        using (WWW www = WWW.LoadFromCacheOrDownload(url, BUNDLES_VERSION))
        {
            yield return www;

            if (www.error != null)
            {
                AVDebug.LogError("WWW cached download for " + url + " had an error:" + www.error);
            }
            else
            {
                AVDebug.Log("Successfully downloaded asset bundle from " + url);
                // Starts the part's coroutine by name with the WWW as its argument, so the names
                // passed in must match the methods below exactly. The WWW stays open until that
                // coroutine finishes.
                yield return StartCoroutine(onCompleteCoroutineName, www);
            }
           

            www.Dispose();
        }
    }

    IEnumerator ApplyBackgroundsCoroutine(WWW www)
    {
        // Runs first in every apply, so it destroys all assets of the previous skin, not just its
        // backgrounds; the true argument allows assets to be destroyed.
        foreach (UnityEngine.Object loadedObj in _loadedObjects)
        {
            AVDebug.Log("Destroying " + loadedObj);
            DestroyImmediate(loadedObj, true);
        }

        _loadedObjects.Clear();

        AssetBundle bundle = www.assetBundle;
        // Expects exactly three textures in the bundle, named texture0 to texture2.
        Texture2D[] textures = new Texture2D[3];

        for (int i = 0; i < 3; i++)
        {
            AssetBundleRequest request = bundle.LoadAsync("texture" + i, typeof(Texture2D));
            yield return request;

            Texture2D texture = request.asset as Texture2D;
            AVDebug.Log("texture " + texture.name + " width " + texture.width);

            textures[i] = texture;
            _loadedObjects.Add(texture);
        }

        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.ApplySkinBackgrounds, textures);

        // Passing false unloads the bundle but keeps the loaded textures alive, which is why they
        // are tracked in _loadedObjects.
        bundle.Unload(false);
    }

    IEnumerator ApplyAtlasCoroutine(WWW www)
    {
        AssetBundle bundle = www.assetBundle;
        // Asset names carry the same suffix as the bundle, for example GameAtlasHD and
        // ButtonFontHD on an HD device.
        string resolutionSuffix = GetSuffixAccordingToResolution();
        AtlasBundle atlasBundle = new AtlasBundle();

        // The same name is loaded twice: once as the Texture2D sheet and once as the GameObject
        // prefab that holds the UIAtlas.
        AssetBundleRequest request = bundle.LoadAsync("GameAtlas" + resolutionSuffix, typeof(Texture2D));
        yield return request;
        atlasBundle.atlasSheet = request.asset as Texture2D;
        _loadedObjects.Add(atlasBundle.atlasSheet);

        request = bundle.LoadAsync("GameAtlas" + resolutionSuffix, typeof(GameObject));
        yield return request;
        atlasBundle.atlasPrefab = (request.asset as GameObject).GetComponent<UIAtlas>();
        _loadedObjects.Add(atlasBundle.atlasPrefab);

        request = bundle.LoadAsync("ButtonFont" + resolutionSuffix, typeof(GameObject));
        yield return request;
        atlasBundle.buttonFontPrefab = (request.asset as GameObject).GetComponent<UIFont>();
        _loadedObjects.Add(atlasBundle.buttonFontPrefab);

        request = bundle.LoadAsync("ScoreFont" + resolutionSuffix, typeof(GameObject));
        yield return request;
        atlasBundle.scoreFontPrefab = (request.asset as GameObject).GetComponent<UIFont>();
        _loadedObjects.Add(atlasBundle.scoreFontPrefab);       

        request = bundle.LoadAsync("TextFont" + resolutionSuffix, typeof(GameObject));
        yield return request;
        atlasBundle.textFontPrefab = (request.asset as GameObject).GetComponent<UIFont>();
        _loadedObjects.Add(atlasBundle.textFontPrefab);

        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.ApplyAtlasBundle, atlasBundle);

        bundle.Unload(false);
    }

    IEnumerator ApplySceneryCoroutine(WWW www)
    {
        AssetBundle bundle = www.assetBundle;
        AssetBundleRequest request = bundle.LoadAsync("Scenery", typeof(GameObject));
        GameObject sceneryPrefab = request.asset as GameObject; 
        _loadedObjects.Add(sceneryPrefab);

        // Replaces any existing object named Scenery with a new instance that keeps the name, so
        // the next apply finds and replaces it.
        Destroy(GameObject.Find("Scenery"));
        GameObject scenery = Instantiate(sceneryPrefab); 
        scenery.name = "Scenery";
        scenery.SetActive(true);

        bundle.Unload(false);           

        yield return request;
    }

    /// <summary>
    /// Atlas bundles are named by the resolution suffix alone, so the part name is SD, HD or SHD.
    /// </summary>
    public  static string GetAtlasNameAccordingToResolution()
    {
        return GetSuffixAccordingToResolution();
    }

    public  static string GetSuffixAccordingToResolution()
    {
        // SHD is checked before HD, so it wins if both flags are set.
        if (ResolutionSwitchController.IsSHD)
            return "SHD";

        if (ResolutionSwitchController.IsHD)
            return "HD";

        return "SD";
    }
}
