// Stand-in for NGUI's UIButtonMessage: a click on the button sends the named message to the target (the button itself
// when none is set), with the button as the argument when the receiver takes one.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    void OnClick()
    {
        (target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
