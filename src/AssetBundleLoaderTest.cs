using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Inspector test harness. Each button loads one level's background bundle and puts its texture on
/// the cube.
/// </summary>
public class AssetBundleLoaderTest : MonoBehaviour
{
	/// <summary>
	/// This version is independent of BUNDLES_VERSION.
	/// </summary>
	const int version = 2;

	public GameObject cube;

	List<Object> loadedObjects = new List<Object>();

	IEnumerator DownloadAndCache (int level)
	{
		string url = AssetBundleUtils.GetAssetBundlesURL() + "/Level" + level + "_Backgrounds.unity3d";
		AVDebug.Log("Loading asset bundle  from " + url);

		// Wait for the Caching system to be ready
		while (!Caching.ready)
			yield return null;

		// Load the AssetBundle file from Cache if it exists with the same version or download and store it in the cache
		using (WWW www = WWW.LoadFromCacheOrDownload(url, version))
		{
			while (!www.isDone)
			{
				yield return null;
			}

			// Throwing ends this coroutine, so the previous texture stays applied.
			if (www.error != null)
				throw new System.Exception("WWW download had an error:" + www.error);

			// Earlier textures are destroyed before the new one is loaded.
			foreach (Object loadedObj in loadedObjects)
			{
				AVDebug.Log("Destroying " + loadedObj);
				DestroyImmediate(loadedObj, true);
			}

			loadedObjects.Clear();

			AssetBundle bundle = www.assetBundle;

			AssetBundleRequest request = bundle.LoadAsync("texture", typeof(Texture2D));
			yield return request;

			Texture2D load_tex = request.asset as Texture2D;
			loadedObjects.Add(load_tex);
			cube.GetComponent<Renderer>().material.mainTexture = load_tex;
	
			bundle.Unload(false);
			www.Dispose();
		}
	}

	void OnGUI()
	{
		if (GUILayout.Button("Bundle 1"))
		{
			StartCoroutine(DownloadAndCache(1));
		}
		if (GUILayout.Button("Bundle 2"))
		{
			StartCoroutine(DownloadAndCache(2));
		}
	}
}
