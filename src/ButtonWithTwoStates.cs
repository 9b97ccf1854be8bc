/*
 * Swaps between the BackgroundNormal and BackgroundPressed child objects as the button is pressed,
 * plays the button sound on click, and can be locked in the pressed look with its collider turned
 * off.
 */
using UnityEngine;

public class ButtonWithTwoStates : MonoBehaviour
{
    private GameObject normal;
    private GameObject pressed;
    private BoxCollider _collider;

    private void Awake()
    {        
        _collider = GetComponent<BoxCollider>();
        normal = transform.Find("BackgroundNormal").gameObject;
        pressed = transform.Find("BackgroundPressed").gameObject;
        AVDebug.Assert(normal != null, "BackgroundNormal not found as a child in " + name);
        AVDebug.Assert(pressed != null, "BackgroundPressed not found as a child in " + name);
    } 
    
    private void OnPress(bool isPressed)
    {
        normal.SetActive(!isPressed);
        pressed.SetActive(isPressed);
    }

    void OnClick()
    {
        SoundManager.Play(SoundEvent.button);
    }

    /// <summary>
    /// Leaves the button looking pressed with its collider off, so it receives no clicks until
    /// ActivateButton restores both.
    /// </summary>
    public void DeactivateButton()
    {
        normal.SetActive(false);
        pressed.SetActive(true);
        _collider.enabled = false;
    }

    public void ActivateButton()
    {
        normal.SetActive(true);
        pressed.SetActive(false);
        _collider.enabled = true;
    }
}
