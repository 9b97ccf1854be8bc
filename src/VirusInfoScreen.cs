/*
 * Pages through an encyclopedia of textures, one per EnemyType value by array index, showing the
 * texture full-screen with the localized "virus.<name>.info" text. NextPage and BackPage step the
 * index with wraparound. SetVirus jumps directly to a virus and asserts that the texture name
 * matches the enum name. Update rescales the background every frame, in edit mode too, to the
 * screen size times UIRoot's pixel size adjustment. Start publishes the instance through the
 * static Instance.
 */
using UnityEngine;

/// <summary>
/// Controls the virus encyclopeadia screen.
/// </summary>
[ExecuteInEditMode]
public class VirusInfoScreen : MonoBehaviour
{
    public static VirusInfoScreen Instance;
    public UITexture background; // the background
    public UILabel label; // the label that contains text in the description part
    public Texture2D[] textures; //contains all the virus textures, should be in the same order as in the enum EnemyType
    public float scaleY;

	private int currentVirus;
	
	void Start()
	{
		Instance = this;
	}

	public void NextPage()
	{
		currentVirus++;
		// Wraps past the last texture to 0; with 7 textures, index 6 goes to 0.
		if ( currentVirus >= textures.Length )
			currentVirus = 0;

		Texture2D t = textures[currentVirus];
		background.mainTexture = t;
		// Casting the index to EnemyType yields the member name, so 0 gives
		// "virus.chlamydia.info"; an index with no member gives its digits instead.
		label.text = Localization.instance.Get("virus." + (EnemyType)currentVirus + ".info");
		background.transform.localScale = new Vector3(Screen.width * UIRoot.Instance.GetPixelSizeAdjustment(Screen.height), Screen.height * UIRoot.Instance.GetPixelSizeAdjustment(Screen.height), background.transform.localScale.z);
		Debug.Log(Screen.height+" "+Screen.dpi);		
	}
	public void BackPage()
	{
		currentVirus--;
		// Wraps below 0 to the last texture.
		if ( currentVirus < 0 )
			currentVirus = textures.Length - 1;
		
		Texture2D t = textures[currentVirus];
		background.mainTexture = t;
		label.text = Localization.instance.Get("virus." + (EnemyType)currentVirus + ".info");
		background.transform.localScale = new Vector3(Screen.width * UIRoot.Instance.GetPixelSizeAdjustment(Screen.height), Screen.height * UIRoot.Instance.GetPixelSizeAdjustment(Screen.height), background.transform.localScale.z);
		Debug.Log(Screen.height+" "+Screen.dpi);
	}
	
	public void SetVirus(EnemyType virus)
	{
		currentVirus = (int)virus;
		Texture2D t = textures[(int)virus];
		background.mainTexture = t;
		background.transform.localScale = new Vector3(Screen.width * UIRoot.Instance.GetPixelSizeAdjustment(Screen.height), Screen.height * UIRoot.Instance.GetPixelSizeAdjustment(Screen.height), background.transform.localScale.z);
		AVDebug.Assert(virus.ToString() == t.name, "The textures in the info screen need to be in the same order as in the VirusType enum. Also name needs to be exact for this assert to stop annoying you :). Found " + t.name + " but virus is " + virus.ToString());
		label.text = Localization.instance.Get("virus." + virus.ToString() + ".info");

	}
	
	private void Update()
	{
		background.transform.localScale = new 
			Vector3(Screen.width * UIRoot.Instance.GetPixelSizeAdjustment(Screen.height),
			        Screen.height * UIRoot.Instance.GetPixelSizeAdjustment(Screen.height), background.transform.localScale.z);
	}
}
