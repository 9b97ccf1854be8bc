using UnityEngine;

/// <summary>
/// Enum defining the different types of things that can be placed in the editor.
/// Console toolset can also validate a config file using this. E.g. no enemies in a timed level, or
/// exactly one home projectile in an untimed level.
/// </summary>
public enum LevelEditorGameEntityType
{
    /// <summary>
    /// A level's validity is checked by counting entities of each type.
    /// </summary>
    Enemy, // Any enemy
    Pickup, // Any projectile pickup thingies
    Obstacle // Walls
}
