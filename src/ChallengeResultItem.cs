/*
 * Fills one challenge result row. It compares the two scores to choose a won, lost or draw message
 * and which crown shows, writes both scores, and requests both avatars asynchronously.
 */
using UnityEngine;

public class ChallengeResultItem : MonoBehaviour
{
    public UILabel whoWonLabel;
    public UILabel playerScoreLabel;
    public UILabel otherScoreLabel;
    public UISprite playerCrown;
    public UISprite otherCrown;
    public UITexture playerAvatar;
    public UITexture otherAvatar;

    public virtual void SetData(ChallengeResultUIData data)
    {
        string key;
        // A higher player score shows the player's crown, a lower one shows the other's crown, and
        // equal scores hide both crowns.
        if (data.playerScore > data.otherScore)
        {
            key = "whoWonChallenge.wonText";
            playerCrown.enabled = true;
            otherCrown.enabled = false;
        }
        else if (data.playerScore < data.otherScore)
        {
            key = "whoWonChallenge.lostText";
            playerCrown.enabled = false;
            otherCrown.enabled = true;
        }
        else
        {
            key = "whoWonChallenge.noWinnerText";
            playerCrown.enabled = false;
            otherCrown.enabled = false;
        }

        // Pads to at least three digits, so 42 shows as 042.
        playerScoreLabel.text = data.playerScore.ToString(",000");
        otherScoreLabel.text = data.otherScore.ToString(",000");
        // The chosen text is formatted with the other player's name.
        whoWonLabel.text = string.Format(Localization.instance.Get(key), data.otherName);

        // The local avatar uses the signed-in user's id; each texture is assigned when its
        // callback runs, even if the fetch failed.
        SocialManager.Instance.GetFacebookProfilePicture(SocialManager.Instance.userID, SocialManager.ProfilePicSettings.square,
            delegate(bool isSuccessful, Texture2D texture) {
                playerAvatar.mainTexture = texture;
            });

        SocialManager.Instance.GetFacebookProfilePicture(data.otherFacebookId, SocialManager.ProfilePicSettings.square,
            delegate(bool isSuccessful, Texture2D texture) {
                otherAvatar.mainTexture = texture;
            });
    }
}
