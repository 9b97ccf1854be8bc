/*
 * Menu button that either pages the virus info screen or posts a MenuTransition notification
 * carrying its configured transition. The score screen's continue button hides the time up screen
 * first; other transitions need LivesManager.CanPlay, else TriedPlayingWithoutLivesLeft is posted.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ButtonMenuTransitionEvent : MonoBehaviour
{
    public MenuManager.MenuTransition transition;
    
    /// <summary>
    /// WaitForSeconds uses scaled time, so the two-second wait does not advance while
    /// Time.timeScale is 0; afterwards MenuManager is told the time up state is over.
    /// </summary>
    IEnumerator DelayTimeUpScreen()
    {
        yield return new WaitForSeconds(2);
        
        MenuManager._instance.OnLeavingViewingTimeUpState();
    }

    protected virtual void OnClick()
    {
        // These checks come before the lives test, so paging the virus screens and continuing from
        // the score screen work even with no lives left.
        if (transition == MenuManager.MenuTransition.NextPageVirus)
        {
            VirusInfoScreen.Instance.NextPage();
        }
        else if (transition == MenuManager.MenuTransition.BackPageVirus)
        {
            VirusInfoScreen.Instance.BackPage();
        }
        else if (gameObject.name == "ButtonContinueScore")
        {   
            //hide the time up screen and move on to the next menu as indecated by the transition variable
            MenuManager._instance.timeUpScreen.Hide();
            GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.MenuTransition, transition);
        }
        else if(LivesManager.Instance.CanPlay)
        {
            GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.MenuTransition, transition);
            
        }
        else
        {
            GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.TriedPlayingWithoutLivesLeft);
            return;
        }
        
        
    }
}
