/*
 * Fills one leaderboard row from a Score: full name, "#rank" text, padded score, a medal sprite
 * for ranks 1 to 3, and a background and label colors chosen by whether the row belongs to the
 * local user. The profile picture loads asynchronously and is applied only if the row still holds
 * the same Score. OnDisable puts back the anonymous picture and clears that Score, so a reused row
 * starts blank and a late callback for the old player is ignored.
 */
using UnityEngine;

public class ScoreAvatar : MonoBehaviour
{
    public UILabel playerName;
    public UILabel rank;
    public UILabel score;
    public UITexture avatar;
    public UISprite background;
    public ReadTextureCoordinatesFromNGUI sperm;

    public Color myNameColor;
    public Color myInfoColor;
    public Color theirNameColor;
    public Color theirInfoColor;

    public Texture2D anonymousAvatar;

    private Score _scoreData;

    private void OnDisable()
    {
        avatar.mainTexture = anonymousAvatar;
        _scoreData = null;
    }

    public void SetData(Score data)
    {
        _scoreData = data;

        playerName.text = data.user.name + " " + data.user.surname;
        // Ranks of zero or below show no rank text.
        if (data.rank > 0)
        {
            rank.text = "#" + data.rank.ToString();
        }
        else
        {
            rank.text = string.Empty;
        }
        // The custom format always shows at least four digits: 5 becomes "0,005" and 12345 becomes
        // "12,345".
        score.text = data.score.ToString("0,000");

        // Ranks 1 to 3 get gold, silver and bronze sprites; every other rank, including 0, gets
        // the standard one.
        switch (data.rank)
        {
            case 1: sperm.spriteName = "sperm gold";
                break;
            case 2: sperm.spriteName = "sperm silver";
                break;
            case 3: sperm.spriteName = "sperm bronze";
                break;
            default: sperm.spriteName = "standard sperm";
                break;
        }
        sperm.Init();
        

        if (IsLocalPlayer)
        {
            background.spriteName = "ScoresPlayerBg";
            SetLabelColors(myNameColor, myInfoColor);
        }
        else
        {
            background.spriteName = "ScoresOthersBg";
            SetLabelColors(theirNameColor, theirInfoColor);
        }

        // The callback may arrive after the row is destroyed or reused for another player, hence
        // the checks on avatar and on the row's data before assigning.
        SocialManager.Instance.GetFacebookProfilePicture(data.user.id, SocialManager.ProfilePicSettings.square, (isSuccessful, textureObject) =>
        {
            if (isSuccessful && avatar != null && _scoreData == data)
            {
                avatar.mainTexture = textureObject;
            }
        });
    }

    private void SetLabelColors(Color nameColor, Color infoColor)
    {
        playerName.color = nameColor;
        rank.color = score.color = infoColor;
    }

    public bool IsLocalPlayer
    {
        // Requires SetData first, since _scoreData is null before it and again after OnDisable.
        get { return _scoreData.user.id == SocialManager.Instance.userID; }
    }
}
