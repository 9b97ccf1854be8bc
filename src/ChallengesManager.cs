/*
 * Holds the one challenge being played: accepting a challenge stores it and asks for its level,
 * the score screen after game over submits the score and posts who won, and exiting to the main
 * menu drops it. Only one challenge is held at a time, and the assert on accept flags one that was
 * never cleared.
 */
using UnityEngine;


public class ChallengesManager : MonoBehaviour
{
    #region Serialized Fields
    public Level challengeLevel;
    #endregion Serialized Fields

    #region Private Fields
    private ChallengeRequestUIData _currentChallenge;
    #endregion Private Fields

    #region Properties
    /// <summary>
    /// Null whenever no challenge is in progress, including after its scores were shown or the
    /// player exited to the main menu.
    /// </summary>
    public ChallengeRequestUIData CurrentChallenge
    {
        get
        {
            return _currentChallenge;
        }
    }  
    #endregion Properties
    
    void Awake()
    {
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnAcceptChallenge, NotificationType.AcceptChallenge);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnShowingScoresAfterGameOver, NotificationType.ShowingScoresAfterGameOver);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnExitToMainMenu, NotificationType.MenuTransition);
    }

    private void OnDestroy()
    {
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnAcceptChallenge, NotificationType.AcceptChallenge);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnShowingScoresAfterGameOver, NotificationType.ShowingScoresAfterGameOver);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnExitToMainMenu, NotificationType.MenuTransition);
    }

    private void OnAcceptChallenge(Notification note)
    {
        AVDebug.Assert(_currentChallenge == null, "The previous challenge wasn't reset");

        // note.data must be a ChallengeRequestUIData, since the cast throws otherwise; its levelId
        // is posted next to start that level.
        _currentChallenge = (ChallengeRequestUIData)note.data;

        //start new level
        GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.SelectNextLevel, _currentChallenge.levelId);
    }

    void OnShowingScoresAfterGameOver(Notification note)
    {
        // Ordinary games, with no challenge stored, pass through this handler without any effect.
        if (_currentChallenge != null)
        {          
            FacebookHelper.Instance.SubmitChallengeScore(_currentChallenge.challengeId);
            
            GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.ShowWhoWonChallenge, _currentChallenge);
            
            // Cleared after posting, so a second score screen for the same game submits nothing
            // and the next AcceptChallenge assert passes.
            _currentChallenge = null;
        }
    }

    void OnExitToMainMenu(Notification note)
    {
        var transition = (MenuManager.MenuTransition)note.data;

        // MenuTransition also carries other transitions; only ExitToMainMenu abandons the
        // challenge, and in that case no score is submitted for it.
        if (transition == MenuManager.MenuTransition.ExitToMainMenu)
        {
            _currentChallenge = null;
        }
    }
    
}
