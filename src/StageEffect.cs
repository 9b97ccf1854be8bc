using UnityEngine;

/// <summary>
/// A change to a level's loot table when the level reaches a stage; it lives under its Level,
/// which applies every effect at each stage.
/// </summary>
public class StageEffect : MonoBehaviour
{
    public int atStage = 1;
    public LootTable lootTable;
    public Transform item;
    public LootTable.Operation operation = LootTable.Operation.Add;
    public float value;

    public void Apply(int stage)
    {
        if (stage == atStage)
        {
            lootTable.ModifyItem(item, operation, value);
        }
    }
}
