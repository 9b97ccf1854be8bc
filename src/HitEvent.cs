using UnityEngine;

// what projectile was fired and what did it collide with. 
// Collisions with multiple Enemies will give multiple HitEvent Notifications
public struct HitEvent
{
    public GameObject hitObject;
    public CondomBase projectile;
}
