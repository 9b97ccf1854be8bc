using System;

/// <summary>
/// Serializable fields map by name, so renaming one breaks reading data saved under the old name.
/// </summary>
[Serializable]
public struct VersionInfo
{
    /// <summary>
    /// A float version compares numerically, so a value like 1.10 is read as 1.1 and ranks below
    /// 1.2.
    /// </summary>
    public float version;
    public bool forceUpdate;
    public string whatsNew;
}
