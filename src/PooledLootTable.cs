using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The pools list is kept parallel to items by index, with null where an item has no PoolObject, so
/// GetItemForIndex can look up a pool by the same index.
/// </summary>
public class PooledLootTable : LootTable
{
    public List<Pool> pools = new List<Pool>();
    
    
    void Awake()
    {
        foreach (LootItem item in items)
        {
            PoolObject poolObject = item.transform.GetComponent<PoolObject>();
            if (poolObject != null)
            {
                Pool pool = Pool.Create(poolObject, item.poolCapacity);
                pools.Add(pool);
            }
            else
            {
                pools.Add(null);
            }
        }
    }

    /// <summary>
    /// The item's pool is looked up again each time, because applying a skin rebuilds the pools;
    /// an item without a PoolObject would throw here. An exhausted pool drops nothing (null).
    /// </summary>
    protected override Transform GetItemForIndex(int index)
    {
        pools[index] = Pool.Create(items[index].transform.GetComponent<PoolObject>(), items[index].poolCapacity);
        PoolObject instance = pools[index].Spawn(false, null);
        return instance == null ? null : instance.transform;
    }
}
