using System;

/// <summary>
/// Enum defining the different viruses / sperms.
/// 
/// Also note: Level editing prefab objects currently contains these
/// as serialized items. If modifying these, need to modify those, too!
/// </summary>
public enum EnemyType
{
    /// <summary>
    /// VirusInfoScreen indexes its textures by this value and asserts that the names match.
    /// </summary>
    chlamydia, //These should be in the same order as in the gameplaymanager inspector!
    gonorrhea,
    herpes,
    hiv,
    hpv,
    syphilis,
    vaginalis,
    standardSperm,
    bronzeSperm,
    silverSperm,
    goldSperm,
    /// <summary>
    /// The "any" values are categories rather than single enemies, and VirusInfoScreen has no page
    /// for them.
    /// </summary>
    anyEnemy,
    anySperm,
    anyVirus
}
