/// <summary>
/// Row for a friend's request for a life: pressing it sends one through FacebookHelper, showing the
/// send labels while the action runs and after it.
/// </summary>
public class LifeRequestItem : LifeBankItem
{   
    protected override void DoAction()
    {
        FacebookHelper.Instance.SendLife(_data, OnComplete);
    }

    protected override string GetTextKey()
    {
        return "lifeRequest.text";
    }

    protected override string GetButtonActionCompletedKey()
    {
        return "lifeBank.sent";
    }

    protected override string GetButtonActionKey()
    {
        return "lifeBank.send";
    }

    protected override string GetButtonActionInProgressKey()
    {
        return "lifeBank.sending";
    }
}
