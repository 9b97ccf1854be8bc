using UnityEngine;

/// <summary>
/// The play screen's score bar: each time the play screen comes on it places its star targets at
/// the current level's star thresholds, the third star at the bar's right end.
/// </summary>
public class ScoreBar : MonoBehaviour
{
    public StarTarget[] starTargets;
    public float width = 300;

    void OnEnable()
    {
        LevelMapping level = LevelsManager.Instance.CurrentLevel;
        int[] thresholds = { level.star1Threshold, level.star2Threshold, level.star3Threshold };
        for (int i = 0; i < starTargets.Length; i++)
        {
            starTargets[i].SetPosition(thresholds[i], level.star3Threshold, width);
        }
    }
}
