/*
 * Picks a random loot item by weight: GetRandomItem draws a number below the total weight and
 * walks the items, summing weights until the draw falls inside one, then either recurses into that
 * item's own LootTable or produces the item through GetItemForIndex. Subclasses change how a leaf
 * is produced by overriding GetItemForIndex. The debug methods adjust weights at runtime, and
 * ResetFromOriginal copies weights back from an unmodified table.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class is hierarchical. So, nodes of type LootTable can refer to either a leaf (normal item) or another LootTable. The decision of
/// which item to return is weighted by each child's weight relative to the other children of the same node.
/// </summary>
public class LootTable : MonoBehaviour
{
	[System.Serializable]
	public class LootItem
    {
        public Transform transform;
        public int weight;		// weight relative to other children of the parent
        public int poolCapacity;	// defines how many instances will be allocated by the pool, if we're using a pool
    }
    
    public List<LootItem> items = new List<LootItem>();     // direct children of this node
    /// <summary>
    /// When true, draws come from RandomSingleton; otherwise from UnityEngine.Random.
    /// </summary>
    public bool useRandomSingleton = true;

    
    public enum Operation
    {
        Add,
        Multiply
    }

    
    public Transform GetRandomItem()
    {
        int totalWeight = GetTotalWeight();
        int val;
        if (useRandomSingleton)
        {
            val = RandomSingleton.Instance.NextInt(0, totalWeight);
        }
        else
        {
            // The upper bound of the integer Random.Range is exclusive, so val lies in 0 to
            // totalWeight - 1.
            val = Random.Range(0, totalWeight);
        }

        // Example: weights 2, 5, 3 give a total of 10; a draw of 6 is not below 2 but is below 7,
        // so item 1 is chosen.
        int acc = 0;
        for (int i = 0; i < items.Count; i++)
        {
            acc += items[i].weight;
            if (val < acc)
            {
                return Evaluate(i);
            }
        }

        // With no items, or with all weights zero and a draw of 0 or more, no draw is below the
        // running sum and nothing is picked.
        return null;
    }
    
    
    private int GetTotalWeight()
    {
        int totalWeight = 0;
        foreach (LootItem item in items)
        {
            totalWeight += item.weight;
        }

        return totalWeight;
    }

    
    private Transform Evaluate(int index)
    {
        Transform currTransform = items[index].transform;
        // A nested table picks among its own children by its own weights, so an item's weight only
        // competes with its siblings.
        LootTable tree = currTransform.GetComponent<LootTable>();
        if (tree != null)
        {
            return tree.GetRandomItem();
        }
        
        return GetItemForIndex(index);
    }

    
    protected virtual Transform GetItemForIndex(int index)
    {
        return Instantiate(items[index].transform);
    }

    
    #region Debug
    public void AddItem()
    {
        LootItem newItem = new LootItem();
        items.Add(newItem);
    }

    
    public void DeleteItem(int index)
    {
        items.RemoveAt(index);
    }

    
    public void ModifyItem(Transform itemTransform, Operation op, float value)
    {
        LootItem affectedItem = null;
        foreach (LootItem item in items)
        {
            if (item.transform == itemTransform)
            {
                affectedItem = item;
                break;
            }
        }

        if (affectedItem != null)
        {
            switch (op)
            {
                case Operation.Add:
                    affectedItem.weight += (int) value;
                    break;
                case Operation.Multiply:
                    // The product is truncated toward zero, so weight 5 times 1.5 gives 7.5 and is
                    // stored as 7; Add likewise truncates its value.
                    affectedItem.weight = (int) (affectedItem.weight*value);
                    break;
            }
        }
        else
        {
            AVDebug.LogError("item " + itemTransform.name + " was not found for modifying LootTable " + name);
        }
    }
    #endregion Debug

    
    #region Save + Reset
    public void ResetFromOriginal(LootTable original)
    {
        // Items are matched by index, so this relies on the current list keeping the original's
        // order and only growing at its end.
        AVDebug.Assert(original.items.Count <= items.Count, 
            "The original loot table should have <= to this (" + name + ") because we can only modify or add to a loot table");
        for (int i = 0; i < items.Count; i++)
        {
            if (i < original.items.Count)
            {
                LootItem currItem = items[i];
                LootItem currOriginalItem = original.items[i];

                currItem.weight = currOriginalItem.weight;
                var originalLootTable = currOriginalItem.transform.GetComponent<LootTable>();
                if (originalLootTable != null)
                {
                    var currLootTable = currItem.transform.GetComponent<LootTable>();
                    // The item at the same index here must also carry a LootTable for this
                    // recursive reset.
                    currLootTable.ResetFromOriginal(originalLootTable);
                }
            }
            else
            {
                // Items past the original's count were added at runtime; they are removed in one
                // call and the loop stops because the list has shrunk.
                items.RemoveRange(i, items.Count - i);
                break;
            }
        }
    }

    #endregion Save + Reset
}
