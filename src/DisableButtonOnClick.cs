/*
 * Blocks repeated clicks by turning the collider off for one second after each click.
 */
using UnityEngine;

using System.Collections;

public class DisableButtonOnClick : MonoBehaviour
{
    private void OnClick()
    {
        if (gameObject.activeInHierarchy)
        {
            GetComponent<Collider>().enabled = false;
            StartCoroutine(ReEnableColliderCoroutine());
        }
    }

    /// <summary>
    /// If the object is deactivated mid-wait, the coroutine stops, so the collider is re-enabled
    /// here.
    /// </summary>
    private void OnDisable()
    {
        GetComponent<Collider>().enabled = true;
    }

    IEnumerator ReEnableColliderCoroutine()
    {
        // Real time keeps the one-second lockout ending even while Time.timeScale is 0.
        float triggerTime = Time.realtimeSinceStartup + 1f;
        while(Time.realtimeSinceStartup < triggerTime)
        {
            yield return null;
        }
        GetComponent<Collider>().enabled = true;
    }
}
