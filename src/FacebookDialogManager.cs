using UnityEngine;

/// <summary>
/// Required beside HighScoreList; nothing calls into it.
/// </summary>
public class FacebookDialogManager : MonoBehaviour
{
}
