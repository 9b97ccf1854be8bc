using UnityEngine;

/// <summary>
/// Holds the atlas pieces and their fonts
/// that are packaged into an asset bundle for us to download
/// </summary>
public class AtlasBundle {

	/// <summary>
	/// Texture2D Atlas sheet, background for our UIAtlas
	/// </summary>
	public Texture2D atlasSheet;

	/// <summary>
	/// This holds our sprite name/texture mappings
	/// </summary>
	public UIAtlas atlasPrefab;

	// 3 UIFonts that can be assigned and used
	public UIFont buttonFontPrefab, textFontPrefab, scoreFontPrefab;
}
