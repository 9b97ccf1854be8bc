/*
 * Base row for the life list. Subclasses supply the text keys and the action; pressing the button
 * disables the row and shows an in-progress label, and the action reports back through OnComplete.
 */
using UnityEngine;


public abstract class LifeBankItem : MonoBehaviour
{
    public UILabel label;
    public UITexture avatar;
    public UILabel buttonLabel;

    protected RequestInfo _data;

    void OnDisable()
    {
        // Rows do not outlive the list being hidden; ListBase rebuilds them on the next enable.
        Destroy(gameObject);
    }

    void OnButtonMsg()
    {
        UIUtils.EnableWidgets(gameObject, false);
        buttonLabel.text = Localization.instance.Get(GetButtonActionInProgressKey());
        
        DoAction();
    }

    public void SetData(RequestInfo data)
    {
        _data = data;
        label.text = string.Format(Localization.instance.Get(GetTextKey()), data.senderName);

        // The avatar is set only if the fetch succeeds.
        SocialManager.Instance.GetFacebookProfilePicture(data.senderID, SocialManager.ProfilePicSettings.square,
            delegate(bool isSuccessful, Texture2D textureObject) {
                if (isSuccessful)
                {
                    avatar.mainTexture = textureObject;
                }
            });
    }

    /// <summary>
    /// On success the row stays disabled and shows the completed label; on failure it is re-enabled
    /// and the action label is restored.
    /// </summary>
    protected void OnComplete(bool isSuccessful)
    {
        if (isSuccessful)
        {
            buttonLabel.text = Localization.instance.Get(GetButtonActionCompletedKey());
        }
        else
        {
            UIUtils.EnableWidgets(gameObject, true);
            buttonLabel.text = Localization.instance.Get(GetButtonActionKey());
        }
    }

    protected abstract string GetTextKey();
    protected abstract string GetButtonActionCompletedKey();
    protected abstract string GetButtonActionKey();
    protected abstract string GetButtonActionInProgressKey();
    protected abstract void DoAction();
}
