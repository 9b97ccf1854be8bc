/*
 * Keeps reusable instances for each prefab, so objects are reactivated instead of instantiated
 * during play. Create returns the pool registered for a prefab in the static dictionary, or builds
 * and registers one, then tops it up. Spawn moves the first inactive instance to the active list
 * and activates it; Despawn reverses this and reparents the instance under the pool's anchor, a
 * child of a shared "Pools" object. On GameStart, a pool with nothing active rebuilds its inactive
 * instances; ClearAllPools empties every pool and the registry.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pool
{
    public List<PoolObject> inactiveObjects;
    public List<PoolObject> activeObjects;

    private PoolObject _prefab;
    Transform _anchor; //holder of inactive objects
    private string _poolName;

    /// <summary>
    /// Private so that pools come only from Create, which checks the registry first; the assert
    /// keeps one pool per prefab.
    /// </summary>
    private Pool(PoolObject prefab, int quantity)
    {
        AVDebug.Assert(!_pools.ContainsKey(prefab), "A Pool for " + prefab.name + " was already created. We should create a pool only once for a specific prefab (assuming each prefab name is unique).");

        _prefab = prefab;
        inactiveObjects = new List<PoolObject>(quantity);
        activeObjects = new List<PoolObject>(quantity);

        // Reuses the scene's "Pools" holder if one exists, so all pool anchors share one root.
        GameObject poolHolderGO = GameObject.Find("Pools");
		if(poolHolderGO == null)
		{
	        poolHolderGO = new GameObject("Pools");
		}
        Transform poolHolder = poolHolderGO.transform;

        _poolName = prefab.name + "Pool";
        AVDebug.Log("Created pool" + _poolName );
        AVDebug.Log("Condom name " + _poolName );

        // The anchor is looked up by name first, so a prefab named "Bullet" reuses an existing
        // "BulletPool" child instead of adding a second one.
        _anchor = poolHolder.Find(_poolName);
        if (_anchor == null)
        {
            _anchor = new GameObject(_poolName).transform;
            _anchor.parent = poolHolder;
        }

        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnGameStart, NotificationType.GameStart);
    }

    //We pool more than 1 pool at a time. Keeps references to the pools in a static dictionary that will persist through scenes change.
    private static System.Collections.Generic.Dictionary<PoolObject, Pool> _pools = new Dictionary<PoolObject, Pool>();

    /// <summary>
    /// Create Factory 
    /// </summary>
    public static Pool Create(PoolObject prefab, int quantity)
    {
        Pool pool = Pool.Get(prefab);
        if (pool == null)
        {
            pool = new Pool(prefab, quantity);
            _pools.Add(prefab, pool);
        }

        // Runs for existing pools too, and only adds instances past the current total: 10 existing
        // with quantity 15 adds 5, while quantity 8 adds none.
        pool.Populate(prefab, quantity);

        return pool;
    }

    // Returns the existing pool for the prefab, or null if none was created
    public static Pool Get(PoolObject prefab)
    {
        if (_pools.ContainsKey(prefab))
        {
            return _pools[prefab];
        }

        else
        {
            return null;
        }
    }

    public static void ClearAllPools()
    {
        foreach (Pool pool in _pools.Values)
        {
            // Clear only empties the lists and unsubscribes; it destroys no GameObjects.
            pool.Clear();
        }
        _pools.Clear();
    }

    ~Pool()
    {
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnGameStart, NotificationType.GameStart);
    }

    private void OnGameStart(Notification note)
    {
        // The rebuild runs only when no instance is spawned; otherwise the pool is left as it is.
        if (activeObjects.Count > 0)
        {
            AVDebug.LogWarning("Skipping resetting pool " + _poolName);
            return;
        }

        AVDebug.Log("Resetting pool " + _poolName);
        // The count is taken before destroying so Populate can rebuild the same number; with both
        // lists empty, numbering restarts at 0.
        int itemCount = inactiveObjects.Count;
        foreach (PoolObject poolObjectToDestroy in inactiveObjects)
        {
            GameObject.Destroy(poolObjectToDestroy.gameObject);
        }
        inactiveObjects.Clear();
        Populate(_prefab, itemCount);
    }

    /// <summary>
    /// Initialise pool with Clone objects
    /// </summary>
    private void Populate(PoolObject prefab, int quantity)
    {
        int currentItemCount = inactiveObjects.Count + activeObjects.Count;
        // Numbering continues from the current total, so names stay distinct within the pool: with
        // 3 items and quantity 5, the new clones get the suffixes _3 and _4.
        for (int i = currentItemCount; i < quantity; i++)
        {
            PoolObject newObj = GameObject.Instantiate(prefab);
            newObj.pool = this;
            newObj.name = newObj.name + "_" + i;

            newObj.transform.parent = _anchor;
            newObj.gameObject.SetActive(false);

            inactiveObjects.Add(newObj);
        }
    }

     //To be called after objects are created and activated / Encore de l'init des objets
    /// <summary>
    /// Spawn pool object manually
    /// </summary>
    public PoolObject Spawn(System.Action<PoolObject> initialiser)
    {
        return Spawn(false, initialiser);
    }

	public PoolObject Spawn(bool isForCloning = false, System.Action<PoolObject> initialiser = null)
	{
        // An empty inactive list gives null instead of growing the pool; GetClone checks for this.
        if (inactiveObjects.Count == 0) return null;

		AVDebug.Assert(inactiveObjects.Count > 0, "No available objects to spawn from " + _poolName + ". Consider increasing the initial amount of pool items. Currently set to " + activeObjects.Count);

		//Copy the first from the inactive objects and add to the active objects
		PoolObject obj = inactiveObjects[0];
		AVDebug.Assert(!activeObjects.Contains(obj), obj.name + " is already spawned. Inconsistent behaviour. Obj was both in inactive and active lists");
        inactiveObjects.RemoveAt(0);

		obj.isClone = isForCloning;
        obj.gameObject.SetActive(true);

		activeObjects.Add(obj);

		if (initialiser != null)
		{
			initialiser(obj);
		}

		// Reaches PoolObject.OnSpawnMsg, which marks the object as spawned; it runs after the
		// initialiser, which therefore sees an active object that is not yet flagged.
		obj.BroadcastMessage("OnSpawnMsg", SendMessageOptions.DontRequireReceiver);

		return obj;
    }

    public void Despawn(PoolObject obj)
    {
        AVDebug.Assert(!inactiveObjects.Contains(obj), obj.name + " is already despawned. Make sure that Despawn is not being called unnecessarily");

        activeObjects.Remove(obj);

        obj.gameObject.SetActive(false);

        inactiveObjects.Add(obj);

        // Save parameters befor parenting in case the object has been dethroned
        Transform t = obj.transform;
        // Local scale and position are captured before reparenting and written back, so the object
        // keeps the same local values under the anchor as under its previous parent.
        Vector3 s = t.localScale;
        Vector3 p = t.localPosition;
        t.parent = _anchor;
        t.localScale = s;
        t.localPosition = p;

    }

    private void Clear()
    {
        AVDebug.Log("Clearing pool " + _poolName);

        inactiveObjects.Clear();
        activeObjects.Clear();   //they will be destroyed in Scene change
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnGameStart, NotificationType.GameStart);
    }

}
