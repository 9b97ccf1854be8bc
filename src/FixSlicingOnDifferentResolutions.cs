/*
 * Once at Start, corrects scale for SD or SHD resolution: the object shrinks or grows, its sliced
 * sprites get the inverse factor, and then the component removes itself.
 */
using UnityEngine;

public class FixSlicingOnDifferentResolutions : MonoBehaviour
{
    void Start()
    {
        if (ResolutionSwitchController.IsSD)
        {
            ScaleSpritesBy(0.5f);
        }
        else if (ResolutionSwitchController.IsSHD)
        {
            ScaleSpritesBy(2);
        }
        
        Destroy(this);
    }

    private void ScaleSpritesBy(float scaleFactor)
    {
        // Scale myself...
        Vector3 localScale = transform.localScale;
        // With SD the root's scale of 1 becomes 2 while a sliced child's 1 becomes 0.5, so the
        // sliced sprite's net scale stays 1.
        localScale.x /= scaleFactor;
        localScale.y /= scaleFactor;
        transform.localScale = localScale;
        
        // And my sliced sprites...
        UISprite[] sprites = GetComponentsInChildren<UISprite>(true);
        foreach (UISprite sprite in sprites)
        {
            if (sprite.type == UISprite.Type.Sliced)
            {
                localScale = sprite.cachedTransform.localScale;
                localScale.x *= scaleFactor;
                localScale.y *= scaleFactor;
                sprite.cachedTransform.localScale = localScale; 
            }
        }
    }
}
