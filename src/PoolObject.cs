/*
 * Sits on each pooled instance, tracks whether it is spawned, and hands it back to its owning
 * Pool. The broadcast from Pool.Spawn sets the flag through OnSpawnMsg, and Despawn returns the
 * object only while that flag is set. GetClone spawns another instance from the same pool and
 * gives it this object's parent and local transform.
 */
using System.Collections;
using UnityEngine;

public class PoolObject : MonoBehaviour
{
    public Pool pool;

    [HideInInspector]
    public bool isClone;
    private bool _isSpawned;

    private void OnDestroy()
    {
        if (_isSpawned)
        {
            AVDebug.LogWarning("This is a pool object (" + name + "). Should never have been destroyed manually. Use Despawn() instead of Destroy(). Ignore this if you have just stopped the Editor");

        }
    }

    public void Despawn()
    {
        if (_isSpawned)
        {
            pool.Despawn(this);
            // The flag is cleared after the hand-back, so a second call logs an error instead of
            // despawning twice.
            _isSpawned = false;
        }
        else
        {
            AVDebug.LogError("Trying to despawn an already despawned object " + name);
        }
    }

    public void Despawn(float delay)
    {
        // Waits in scaled game time through WaitForSeconds, then goes through the same spawned
        // check as Despawn().
        StartCoroutine(DespawnCoroutine(delay));
    }

    IEnumerator DespawnCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        Despawn();
    }

    private void OnSpawnMsg()
    {
        _isSpawned = true;
    }

    public PoolObject GetClone()
    {
        PoolObject clone = pool.Spawn(isForCloning : true);
        // An exhausted pool gives no clone; the caller goes on without one.
        if (clone == null)
        {
            return null;
        }

        //Copy the public properties of original
        clone.transform.parent = transform.parent;
        clone.transform.localPosition = transform.localPosition;
        clone.transform.localScale = transform.localScale;
        clone.transform.localRotation = transform.localRotation;

        return clone;
    }
}
