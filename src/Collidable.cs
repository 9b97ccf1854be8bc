/*
 * Supplies collision bounds from the object's BoxCollider, cached so that every GetBounds call
 * within one RecordingManager tick returns the same value.
 */
using UnityEngine;

public class Collidable : CompareXMonoBehaviour
{
    private Bounds _bounds;
    private int _lastRectTickCalculation;
    private BoxCollider _boxCollider;

    protected virtual void Awake()
    {
        _boxCollider = GetComponent<BoxCollider>();
        AVDebug.Assert(_boxCollider != null, "We need a box collider on this " + name + " in order to be able to extract bounds for collisions");
    }

    public Bounds GetBounds()
    {
        // The cache field starts at 0, so a first call while Ticks is 0 returns a default Bounds
        // instead of reading the collider.
        if (RecordingManager.Ticks != _lastRectTickCalculation)
        {
            _bounds = _boxCollider.bounds;
            _lastRectTickCalculation = RecordingManager.Ticks;
        }
        return _bounds;
    }
}
