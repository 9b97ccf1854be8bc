/*
 * Gathers game-wide constants: screen size, social and server URLs, support contact, music volume
 * and the wave limit. It also holds the GUILayout options that DebugViewManager uses to size its
 * debug buttons.
 */
using UnityEngine;

public class GameConstants
{
    public const int GAME_WIDTH = 1024;
    public const int GAME_HEIGHT = 768;
    public const string LIKE_PAGE_ID = "YOUR_FACEBOOK_PAGE_ID";
    public const string PAGE_TO_LIKE = "https://www.facebook.com/examplepage";
    public const string PLAY_GAME_URL = "https://apps.facebook.com/examplegame";
    public const string FACEBOOK_POST_IMAGE = "https://game.studio.example/RubIt/facebookShareWonChallenge.png";
    public const string SECRET_KEY = "YOUR_SECRET_KEY";

    const float DEBUG_BUTTON_WIDTH = 200;
    const float DEBUG_BUTTON_HEIGHT = 20;

    /// <summary>
    /// Builds a new GUILayoutOption on each read from the fixed width above; the height property
    /// below works the same way.
    /// </summary>
    public static GUILayoutOption DebugButtonWidth
    {
        get
        {
            return GUILayout.Width(DEBUG_BUTTON_WIDTH);
        }
    }

    public static GUILayoutOption DebugButtonHeight
    {
        get
        {
            return GUILayout.Height(DEBUG_BUTTON_HEIGHT);
        }
    }

    public const string SUPPORT_EMAIL_FOR_IOS_CRASH_LOG = "support@studio.example";
    public const string SERVER_BASE_URL = "https://game.studio.example/iCTS/";
    public const string APP_STORE_URL = "";
    public const string GAME_NAME = "Icelandic CTS";

    public const float MUSIC_VOLUME = 0.6f;

    public const int MAX_WAVES_PER_LEVEL = 5;
}
