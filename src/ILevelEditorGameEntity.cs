/// <summary>
/// Represents a game object that stores data fields specific to it that are serializable.
/// E.g. an enemy may store a field for its rotation speed.
/// </summary>
public interface ILevelEditorGameEntity
{
    /// <summary>
    /// Must stay stable, since encoded maps store this number.
    /// </summary>
    ushort GetTypeForEncoding(); // The number corresponding to this object in the encoded map
    LevelEditorGameEntityType GetGameEntityType();
}
