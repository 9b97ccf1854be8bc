/*
 * Keeps a pooled object attached to a target transform at an offset given in the target's local
 * space, copying the target's rotation and keeping the object on its parent's plane. SetTarget
 * arms it; once the target's GameObject is deactivated, the next CustomFixedUpdate despawns this
 * object through its PoolObject, and disabling clears the target.
 */
using UnityEngine;

public class FollowTarget : MonoBehaviour
{
    public bool fixYPosition = true;

    Transform _target;
    GameObject _targetGameObject;
    Vector3 _offset;
    PoolObject _poolObject;

    void Awake()
    {
        _poolObject = GetComponent<PoolObject>();
    }

    public void SetTarget(Transform target, Vector3 offset)
    {
        enabled = true;
        _target = target;
        _targetGameObject = target.gameObject;
        _offset = offset;
    }

    void OnDisable()
    {
        enabled = false;
        _target = null;
        _targetGameObject = null;
    }
    void CustomFixedUpdate()
    {
        if (_target == null)
        {
            return;
        }

        if (!_targetGameObject.activeSelf)
        {
            _poolObject.Despawn();
        }
        else
        {
            transform.rotation = _target.rotation;
            Vector3 worldPosition = _target.TransformPoint(_offset);
            // Needs a parent transform; local Z is then forced to 0 so the follower stays flat on
            // the parent's plane.
            Vector3 localPosition = transform.parent.InverseTransformPoint(worldPosition);
            localPosition.z = 0;

            // When fixYPosition is false the follower keeps its own current local Y and tracks
            // only the target's X.
            if(!fixYPosition)
            {
                localPosition.y = transform.localPosition.y;
            }

            transform.localPosition = localPosition;
        }
    }
}
