using UnityEngine;

/// <summary>
/// The stars of the level summary: one for each star threshold the score reached, when all the
/// level's objectives were met.
/// </summary>
public class StarsSummary : MonoBehaviour
{
    public StarAchieved[] stars;

    private LevelMapping _level;

    void OnEnable()
    {
        // Kept from when the summary opens, because a win moves the current level on before the
        // stars animate.
        _level = LevelsManager.Instance.CurrentLevel;
    }

    public void AnimateStars()
    {
        if (!_level.AreAllObjectivesMet())
        {
            return;
        }

        int score = GameDataManager.Instance.Score;
        int[] thresholds = { _level.star1Threshold, _level.star2Threshold, _level.star3Threshold };
        for (int i = 0; i < stars.Length && i < thresholds.Length; i++)
        {
            if (score >= thresholds[i])
            {
                stars[i].Animate(i);
            }
        }
    }
}
