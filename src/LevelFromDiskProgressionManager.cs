/*
 * Progression manager for levels loaded from disk; its fixed-step tick does nothing.
 */
using UnityEngine;

public class LevelFromDiskProgressionManager : LevelProgressionManager
{
    public override void CustomFixedUpdate(){}
}
