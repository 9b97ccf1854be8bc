/*
 * Base class for spawn managers that holds the live lists of enemies, pickups and the two kinds of
 * obstacle, and ticks each listed entity by broadcasting CustomFixedUpdate to it. Subclasses spawn
 * entities, add them to these lists and parent them under an anchor with the helpers here.
 * UpdateGameEntities then ticks the active entries and drops the ones whose GameObject is no
 * longer active in the hierarchy, which is how despawned pooled objects leave the lists. The lists
 * are public so the update manager can test collisions against them.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class GameEntitySpawnManager : MonoBehaviour
{
    /// <summary>
    /// Local X under the anchor at which subclasses place newly spawned entities.
    /// </summary>
    protected const int SPAWN_X_POS = -396;

    public Transform  anchorSperms;     
    public Transform  anchorViruses;

    public abstract void CustomFixedUpdate();

    [HideInInspector]
    public List<Enemy> enemies = new List<Enemy>();
    [HideInInspector]
    public List<Obstacle> condomObstacles = new List<Obstacle>();
    [HideInInspector]
    public List<Obstacle> dispenserObstacles = new List<Obstacle>();
    protected List<Transform> _pickups = new List<Transform>();
    public Transform anchorSpermForAfterGameOver;
    /// <summary>
    /// Virus entities go under anchorViruses and everything else under anchorSperms. Scale is
    /// restored after reparenting because setting parent keeps the world transform. The old local Z
    /// comes back through out, and the caller must set localPosition itself.
    /// </summary>
    protected void PositionInAppropriateAnchor(Transform gameEntity, out float originalZ)
    {
        Vector3 originalScale = gameEntity.localScale;
        originalZ = gameEntity.localPosition.z;                   //parenting the game entity changes its Z, so we save it for
                                                                  //positioning it again after it's been parented.
        Transform anchor = gameEntity.GetComponent<Virus>() != null ? anchorViruses : anchorSperms;
        gameEntity.parent = anchor;
        gameEntity.localScale = originalScale;
    }
    /// <summary>
    /// Same as PositionInAppropriateAnchor, except that non-virus entities go under
    /// anchorSpermForAfterGameOver.
    /// </summary>
    protected void PositionInAppropriateAnchorAfterGameOver(Transform gameEntity, out float originalZ)
    {
        Vector3 originalScale = gameEntity.localScale;
        originalZ = gameEntity.localPosition.z;                   //parenting the game entity changes its Z, so we save it for
                                                                  //positioning it again after it's been parented.
        Transform anchor = gameEntity.GetComponent<Virus>() != null ? anchorViruses : anchorSpermForAfterGameOver;
        gameEntity.parent = anchor;
        gameEntity.localScale = originalScale;
    }

    protected void UpdateGameEntities()
    {
        UpdateEnemies();
        UpdatePickups();
        UpdateObstacles();
    }
    void UpdateEnemies()
    {
        // Walks backwards so RemoveAt never skips an element: with three entries, removing index 2
        // still leaves indices 1 and 0 to visit.
        for (int i = enemies.Count - 1; i >= 0; i--)
        {
            Enemy e = enemies[i];
            if (e.gameObject.activeInHierarchy)
            {
                e.BroadcastMessage("CustomFixedUpdate");
            }
            else
            {
                enemies.RemoveAt(i);
            }
        }
    }
    void UpdatePickups()
    {
        for (int i = _pickups.Count - 1; i >= 0; i--)
        {
            Transform p = _pickups[i];
            if (p.gameObject.activeInHierarchy)
            {
                p.gameObject.BroadcastMessage("CustomFixedUpdate");
            }
            else
            {
                _pickups.RemoveAt(i);
            }
        }
    }
    void UpdateObstacles()
    {
        for (int i = condomObstacles.Count - 1; i >= 0; i--)
        {
            Obstacle obs = condomObstacles[i];
            // Null entries are skipped and stay in the list; only inactive ones are removed.
            if (obs != null)
            {
                if (obs.gameObject.activeInHierarchy)
                {
                    obs.gameObject.BroadcastMessage("CustomFixedUpdate");
                }
                else
                {
                    condomObstacles.RemoveAt(i);
                }
            }
        }
        for (int i = dispenserObstacles.Count - 1; i >= 0; i--)
        {
            Obstacle obs = dispenserObstacles[i];
            if (obs != null)
            {
                if (obs.gameObject.activeInHierarchy)
                {
                    obs.gameObject.BroadcastMessage("CustomFixedUpdate");
                }
                else
                {
                    dispenserObstacles.RemoveAt(i);
                }
            }
        }
    }
}
