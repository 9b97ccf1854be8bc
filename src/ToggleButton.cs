/*
 * Base for on/off buttons: SetEnabledState shows exactly one of the two sprites, the enabled one
 * when passed true.
 */
using UnityEngine;

public class ToggleButton : MonoBehaviour
{
    public GameObject enabledSprite;
    public GameObject disabledSprite;

    protected void SetEnabledState(bool isEnabled)
    {
        enabledSprite.SetActive(isEnabled);
        disabledSprite.SetActive(!isEnabled);
    }
}
