/*
 * Clicking shows the credits screen assigned in the inspector.
 */
using UnityEngine;

public class CreditsButton : MonoBehaviour
{
    public ScreenBase creditsScreen;

    private void OnClick()
    {
        creditsScreen.Show();
    }
}
