/*
 * Holds per-level settings and spawns the level-end marker. While enabled it listens for time-left
 * updates, and at the first one at or below timeLeftWhenToSpawnLevelEnd it instantiates
 * levelEndPrefab under levelEndAnchor at levelEndSpawnX and stops listening. ApplyStageEffects
 * passes a stage number to each StageEffect found among its children.
 */
using UnityEngine;

public class Level : MonoBehaviour
{
    public LootTable enemiesLootTable;
    public int seed = 1;

    public int timeToNextStage = 10;

    public Transform levelEndPrefab;
    public Transform levelEndAnchor;
    public float timeLeftWhenToSpawnLevelEnd = 20;
    public float levelEndSpawnX = -2000;

    public bool timed = true;
    public int levelTime = 90;

    StageEffect[] _effects;

    void Awake()
    {
        // Gathered once at Awake, so only children active at that moment are included and effects
        // added later are not.
        _effects = GetComponentsInChildren<StageEffect>();
    }
    void OnEnable()
    {
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnTimeLeftUpdate, NotificationType.TimeLeftUpdate);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnGameOver, NotificationType.GameOver);
    }

    void OnDisable()
    {
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnTimeLeftUpdate, NotificationType.TimeLeftUpdate);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnGameOver, NotificationType.GameOver);
    }
    /// <summary>
    /// Stops any later level-end spawn once the game is over; the GameOver listener itself stays
    /// until OnDisable.
    /// </summary>
    void OnGameOver(Notification note)
    {
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnTimeLeftUpdate, NotificationType.TimeLeftUpdate);
    }
    void OnTimeLeftUpdate(Notification note)
    {
        // The payload must be a boxed float. With the default threshold of 20, an update of 21
        // does nothing and an update of 20 spawns the end exactly once.
        float timeLeft = (float)note.data;
        if (timeLeft <= timeLeftWhenToSpawnLevelEnd)
        {
            Transform levelEnd = Instantiate(levelEndPrefab);
            levelEnd.parent = levelEndAnchor;
            // Copies the prefab's scale after parenting, since reparenting keeps the world scale
            // instead.
            levelEnd.localScale = levelEndPrefab.localScale;
            levelEnd.localPosition = new Vector3(levelEndSpawnX, 0);
            GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnTimeLeftUpdate, NotificationType.TimeLeftUpdate);
        }
    }

    public void ApplyStageEffects(int stage)
    {
        foreach(StageEffect effect in _effects)
        {
            effect.Apply(stage);
        }
    }
}
