using System;

/// <summary>
/// One level of the level list, set in the inspector: the file it loads, its time, the score of
/// each star and its objectives.
/// </summary>
[Serializable]
public class LevelMapping
{
    /// <summary>
    /// The name of the level file in Resources, "Level 1" for the first level.
    /// </summary>
    public string levelName;
    /// <summary>
    /// Seconds on the timer when enemies start spawning.
    /// </summary>
    public int levelTime = 60;
    /// <summary>
    /// Star 1 is also the score needed to finish the level.
    /// </summary>
    public int star1Threshold;
    public int star2Threshold;
    public int star3Threshold;
    public LevelObjective[] objectives;

    /// <summary>
    /// The target of the level's LimitedAmmo objective, or CondomDispenser.INFINITE_AMMO (-1)
    /// without one.
    /// </summary>
    public int Ammo
    {
        get
        {
            foreach (LevelObjective objective in objectives)
            {
                if (objective.type == LevelObjective.ObjectiveType.LimitedAmmo)
                {
                    return objective.target;
                }
            }
            return CondomDispenser.INFINITE_AMMO;
        }
    }

    public bool IsWithLimittedAmmo()
    {
        return Ammo != CondomDispenser.INFINITE_AMMO;
    }

    /// <summary>
    /// True for a won level: the score reaches star 1 and every objective is met.
    /// </summary>
    public bool AreAllObjectivesMet()
    {
        if (GameDataManager.Instance.Score < star1Threshold)
        {
            return false;
        }
        foreach (LevelObjective objective in objectives)
        {
            if (!objective.IsMet)
            {
                return false;
            }
        }
        return true;
    }
}
