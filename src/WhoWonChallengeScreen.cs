/*
 * Screen version of a challenge result row. It fills the same widgets through the base SetData and
 * keeps the data so the share button can address the other player. It hides its ScreenBase on OK
 * or after sharing.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(ScreenBase))]
public class WhoWonChallengeScreen : ChallengeResultItem
{
    private ChallengeResultUIData _data;
    private ScreenBase _screenBase;

    void Awake()
    {
        _screenBase = GetComponent<ScreenBase>();
    }

    void OnOkButtonMsg()
    {
        _screenBase.Hide();
    }

    void OnShareButtonMsg()
    {
        // The feed post is addressed to the other player's Facebook id; the texts come from
        // localization, and the actions entry is a JSON-like string holding the play button.
        Dictionary<string, string> feedParams = new Dictionary<string, string>() 
        { 
            {"to", _data.otherFacebookId},
            {"link", "https://apps.facebook.com/rubitgame"},
            {"name", Localization.instance.Get("facebook.shareChallengeWon.linkName")},
            {"picture", "https://game.example/RubIt/facebookShareWonChallenge.png"},
            {"caption", Localization.instance.Get("facebook.shareChallengeWon.imageCaption")},
            {"description", Localization.instance.Get("facebook.shareChallengeWon.description")},
            {"actions", "[ { 'name': '" + Localization.instance.Get("facebook.shareChallengeWon.play") + "', 'link': 'https://apps.facebook.com/rubitgame'} ]"}
        };

        FacebookAndroid.showDialog("stream.publish", feedParams);
        _screenBase.Hide();
    }

    public override void SetData(ChallengeResultUIData data)
    {
        // Stored before the base fills the UI, so sharing has the other player's id.
        _data = data;
        base.SetData(data);
    }
}
