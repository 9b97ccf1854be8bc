#if !LEVEL_EDITOR

using UnityEngine;

using JsonFx.Json;


public class LevelEditor : MonoBehaviour
{
    public Enemy[] enemyPrefabs;
    public Pickup[] pickupPrefabs;
    public Obstacle[] obstaclePrefabs;

    public Transform enemiesAnchor;
    public Color[] enemyGizmoColors;

    public GUIStyle guiStyle;
    public CondomDispenser condomDispenser;
    public LevelFromDiskGameEntitySpawnManager gameEntitySpawnManager;
    
    void Awake()
    {
        AVDebug.LogError("Make sure to set LEVEL_EDITOR in the Scripting Define Symbols");
        Debug.Break();
    }
}
#endif
