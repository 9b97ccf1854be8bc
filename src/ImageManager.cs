using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using Debug=System.Diagnostics.Debug;

public class ImageManager : MonoBehaviour
{
	private static ImageManager _instance;
	private Hashtable _loadedImages = new Hashtable();

	public static ImageManager Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(ImageManager)) as ImageManager;
				
				if(_instance == null)
				{
					AVDebug.LogError(string.Format("No gameObject with {0} component exists. Make sure to create a gameObject with {0} component", new StackFrame().GetMethod().DeclaringType));
				}
			}
			return _instance;
		}
	}

	void Awake()
	{
		//If another instance already exists on another gameobject, we delete this
		//This protects us in case the user started the app without passing through the 
		//Splashscreen or skipped the splashscreen by pressing the continue button
		//before the loading of assetbundles was complete
		if(_instance != null && _instance != this)
		{
			AVDebug.LogWarning(string.Format("{0} Instance already exists on another gameObject. Destroying this gameObject {1}", GetType().Name, gameObject.name));
			Destroy(gameObject);
			return;
		}

		_instance = this;

		//Tell Unity not to destroy this gameobject when loading new scene
		DontDestroyOnLoad(gameObject);
	}

	public static void ClearImagesInMemory()
	{
		Instance._loadedImages = new Hashtable();
	}

	IEnumerator LoadImageFromCache(string textureName, Action<Texture2D> onComplete)
	{
		string directoryPath = Application.persistentDataPath + "/imageCache";
		string imagePath = System.IO.Path.GetFullPath(string.Format("{0}/{1}.png", directoryPath, textureName));
		WWW w = new WWW("file://" + imagePath);
		yield return w;

		onComplete(w.texture);
	}

	public static void GetImage(string url, Action<bool, Texture2D> onComplete)
	{
		string[] segments = url.Split('/');
		string name = segments[segments.Length - 1].Split('.')[0];
		GetImage(url, name, onComplete);
	}

	//url only needs to be filled in, in case you need to download the image
	public static void GetImage(string url, string textureName, Action<bool, Texture2D> onComplete)
	{
		if(textureName == null)
		{
			onComplete(false, null);
			return;
		}

		if(Instance._loadedImages.ContainsKey(textureName))
		{
			AVDebug.Log("Already got loaded image in memory: " + textureName);
			onComplete(true, (Texture2D)Instance._loadedImages[textureName]);
		}
		else if(File.Exists(string.Format("{0}/imageCache/{1}.png", Application.persistentDataPath, textureName))) //Load image from HD
		{
			AVDebug.Log("Caching image from disk: " + textureName);
			if(onComplete != null)
			{
				Instance.StartCoroutine(Instance.LoadImageFromCache(textureName,
					delegate(Texture2D loadedTexture)
					{
						onComplete(true, loadedTexture);
						//Save image in memory for faster future access
						if(!Instance._loadedImages.ContainsKey(textureName))
						{
							Instance._loadedImages.Add(textureName, loadedTexture);
						}
					}));
			}
		}
		else //Download image
		{
			AVDebug.Log("Downloading image from url: " + url);
			Instance.StartCoroutine(Instance.DownloadImage(url, textureName,
				delegate(bool success, Texture2D downloadedTexture)
				{
					if(onComplete != null)
					{
						onComplete(success, downloadedTexture);
					}
				}));
		}
	}

	IEnumerator DownloadImage(string url, string textureName, Action<bool, Texture2D> onComplete)
	{
		WWW w = new WWW(url);
		yield return w;

		// Each read of w.texture makes a new texture, so it is read once.
		Texture2D texture = w.texture;
		if (texture != null && !texture.IsBogus())
		{
			AVDebug.Log("Downloaded " + url);
			Instance.SaveImage (texture, textureName);
			if(onComplete != null)
			{
				onComplete(true, texture);
			}
		}
		else
		{
			AVDebug.Log("Download failed for " + url);
			if(onComplete != null)
			{
				onComplete(false, null);
			}
		}
	}

	private bool SaveImage (Texture2D texture, string textureName)
	{
		//Save image in memory for faster future access
		if(Instance._loadedImages.ContainsKey(textureName))
		{
			return true;
		}
		Instance._loadedImages.Add(textureName, texture);
#if !UNITY_WEBPLAYER
		string directoryPath = Application.persistentDataPath + "/imageCache";
		string path = string.Format("{0}/{1}.png", directoryPath, textureName, ".png");

		//Create cache if it doesnt exist
		if (File.Exists(path)) {
			return false;
		}

		if (!System.IO.Directory.Exists(directoryPath)) {
			System.IO.Directory.CreateDirectory(directoryPath);
		}

		//Save to HD
		var bytes = texture.EncodeToPNG();
		var file = new System.IO.FileStream(string.Format("{0}/{1}.png", directoryPath, textureName, ".png"), System.IO.FileMode.Create, System.IO.FileAccess.Write);
		file.Write(bytes, 0, bytes.Length);
		file.Flush();
		file.Close();
#endif

		return true;
	}

}
