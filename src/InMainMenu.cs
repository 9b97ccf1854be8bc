/*
 * On click, spends one life and flags the menu manager to exit to the main menu.
 */
using UnityEngine;

public class InMainMenu : MonoBehaviour
{
    void Start()
    {
		
    }
	
    private void OnClick()
    {
        LivesManager.Instance.ConsumeLife();
        MenuManager._instance.ExitToMainMenu = true;
    }
}
