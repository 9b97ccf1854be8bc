using System;
using System.IO;
using UnityEngine;

/// <summary>
/// 
/// Various utility functions for objects that are used inconsistently between the Editor and in Game.
/// 
/// </summary>
public class AssetBundleUtils
{
	#region Bundle Path Generators
	
    // Should keep this in sync with Editor/AssetBundleManager.cs
	public static string GetAssetBundlesURL()
    {
        return ASSET_BUNDLES_BASE_URL + GetBuildTargetPrefix();
    }

    private const string ASSET_BUNDLES_BASE_URL = "https://bundles.example/iCTS/AssetBundles/";

    // Should keep this in sync with Editor/AssetBundleManager.cs
    public static string GetLocalAssetBundlesDestPath() {
        var path = Application.dataPath;
        // Cuts dataPath at its last "Asset", so "/Game/Assets" becomes "/Game/AssetBundles/", a
        // folder beside Assets.
        return path.Substring(0, path.LastIndexOf("Asset")) + "AssetBundles/";
    }

    /// <summary>
    /// Always Android, so GetAssetBundlesURL ends in "AssetBundles/Android".
    /// </summary>
    public static string GetBuildTargetPrefix() {
        return "Android";
    }
	
	#endregion
}
