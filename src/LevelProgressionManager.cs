using UnityEngine;

/// <summary>
/// Base for what advances the selected kind of level each fixed step; GameUpdateManager calls the
/// active one.
/// </summary>
public abstract class LevelProgressionManager : MonoBehaviour
{
    public abstract void CustomFixedUpdate();
}
