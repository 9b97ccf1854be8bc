/*
 * On start, waits for unused assets to be unloaded, then starts a Facebook log-in through the
 * helper.
 */
using System.Collections;
using UnityEngine;

public class LoadFacebookInOtherScene : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(UnloadResourceE());
    }

    public IEnumerator UnloadResourceE()
    {
        yield return Resources.UnloadUnusedAssets();
        FacebookHelper.Instance.LogIn();
    }
}
