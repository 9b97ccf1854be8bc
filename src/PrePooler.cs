using UnityEngine;

public class PrePooler : MonoBehaviour {

    public PrePoolInfo[] prePools;

    [System.Serializable]
    public class PrePoolInfo
    {
        public PoolObject prefab;
        public int quantity;
    }

	// Use this for initialization
    void Awake()
    {
        PrePool();

        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnApplySkin, NotificationType.ApplySkin);
	}

    void OnDestroy()
    {
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnApplySkin, NotificationType.ApplySkin);
    }

    /// <summary>
    /// Order matters. The old root must be gone before pools are recreated, or Find would reuse
    /// stale anchors and objects.
    /// </summary>
    private void OnApplySkin(Notification note)
    {
        //Destroy pool manually. Can't wait until next scene load because new Pools need to be created
        DestroyImmediate(GameObject.Find("Pools"));
        Pool.ClearAllPools();
        PrePool();
    }

    private void PrePool()
    {
        // Create tops up existing pools, so repeated calls with the same quantities add no
        // objects.
        foreach (PrePoolInfo prePoolInfo in prePools)
        {
            Pool.Create(prePoolInfo.prefab, prePoolInfo.quantity);
        }
    }
	
}
