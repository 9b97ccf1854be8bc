using UnityEngine;

//Reads the coordinates of a sprite in the UIAtlas, apply them to quad;
//thus showing a cropped texture in the atlas as an individual texture
public class ReadTextureCoordinatesFromNGUI : MonoBehaviour
{
    public UIAtlas atlas;
    public string spriteName;

    // Use this for initialization
    void Start()
    {
        Init();
    }

    private const float SPERM_SCALE_FACTOR = 0.75f;
    /// <summary>
    /// Static, so a factor set by any instance persists for all later instances.
    /// </summary>
    static float scaleFactor = SPERM_SCALE_FACTOR;
    public void Init()
    {
        // Each resolution step halves the factor: SD 1.5, HD 0.75, SHD 0.375.
        if(ResolutionSwitchController.IsSD)
        {
            scaleFactor = 1.5f;
        }
        else if(ResolutionSwitchController.IsSHD)
        {
            scaleFactor = 0.375f;
        }
        else
        {
            //HD.  Already set in static variable declaration at top
        }

        // TexCoords makes the inner rect 0–1 UVs for the material offset and scale.
        atlas.coordinates = UIAtlas.Coordinates.TexCoords;
        UIAtlas.Sprite spriteData = atlas.GetSprite(spriteName);

        Material mat = GetComponent<Renderer>().material;
        mat.mainTexture = atlas.texture;
        mat.mainTextureOffset = new Vector2(spriteData.inner.x, spriteData.inner.y);
        mat.mainTextureScale = new Vector2(spriteData.inner.width, spriteData.inner.height);

        // Back to pixels, so scale uses pixel size. For example, an inner width of 64 × 0.75 gives
        // 48.
        atlas.coordinates = UIAtlas.Coordinates.Pixels;
        transform.localScale = new Vector3(spriteData.inner.width * scaleFactor, spriteData.inner.height * scaleFactor);
    }
}
