/*
 * Row for a life someone sent: pressing it accepts the life through FacebookHelper, using the
 * accept labels.
 */
using UnityEngine;

public class LifeGivenItem : LifeBankItem
{
    protected override void DoAction()
    {
        // OnComplete finalizes or restores the row once the accept finishes.
        FacebookHelper.Instance.AcceptLife(_data, OnComplete);
    }

    protected override string GetTextKey()
    {
        return "lifeGiven.text";
    }

    protected override string GetButtonActionCompletedKey()
    {
        return "lifeBank.accepted";
    }

    protected override string GetButtonActionKey()
    {
        return "lifeBank.accept";
    }

    protected override string GetButtonActionInProgressKey()
    {
        return "lifeBank.accepting";
    }
}
