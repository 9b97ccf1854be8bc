/*
 * Keeps the score label current and shows a floating text with the points at the spot where an
 * enemy-sourced score change happened. GameStart fetches the bonus pool and refreshes the label;
 * AddToScore spawns the pooled text, and UpdateScoreLabel redraws the label from GameDataManager's
 * score.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour
{
    public UILabel label;

    public Transform bonusesAnchor;

    public PoolObject hitPointsBonusPrefab;

    private Pool _hitPointsBonusPool;

    void Awake()
    {
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnGameStart, NotificationType.GameStart);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnAddToScore, NotificationType.AddToScore);
        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnUpdateScoreLabel, NotificationType.UpdateScoreLabel);
    }

    void OnDestroy()
    {
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnGameStart, NotificationType.GameStart);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnAddToScore, NotificationType.AddToScore);
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnUpdateScoreLabel, NotificationType.UpdateScoreLabel);
    }

    private void OnGameStart(Notification note)
    {
        // The pool stays null until the first GameStart, so enemy score changes before then show
        // no bonus.
        _hitPointsBonusPool = Pool.Get(hitPointsBonusPrefab);
        UpdateLabel();
    }

    private void OnAddToScore(Notification note)
    {
        var data = (ScoreChangeData)note.data;
        if (data.source == ScoreChangeData.Source.Enemy)
        {
            if (_hitPointsBonusPool != null)
            {
                var bonus = _hitPointsBonusPool.Spawn().GetComponent<TextAnnouncement>();
                var bonusTransform = bonus.transform;
                // Parents under the anchor, then sets the world position and zeroes local z so the
                // text sits in the anchor's plane.
                bonusTransform.parent = bonusesAnchor;
                bonus.SetText(data.scoreDelta.ToString());
                bonusTransform.position = data.position;
                Vector3 pushBack = bonusTransform.localPosition;
                pushBack.z = 0;
                bonusTransform.localPosition = pushBack;
            }
        }
    }

    private void OnUpdateScoreLabel(Notification note)
    {
        UpdateLabel();
    }

    private void UpdateLabel()
    {
        // Pads to five digits, so 42 shows as "00042"; scores over five digits print in full.
        label.text = GameDataManager.Instance.Score.ToString("00000");
    }
}
