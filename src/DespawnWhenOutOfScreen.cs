/*
 * Each frame, returns the object to its pool once its local x passes the game width.
 */
using UnityEngine;

public class DespawnWhenOutOfScreen : MonoBehaviour
{
    private PoolObject _poolObject;

    void Awake()
    {
        _poolObject = GetComponent<PoolObject>();
    }

    void Update()
    {
        if (transform.localPosition.x > GameConstants.GAME_WIDTH)
        {
            _poolObject.Despawn();
        }
    }
}
