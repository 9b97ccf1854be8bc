/*
 * Fills a dialog with a level's score target and up to three objective widgets, and centers the
 * widgets when fewer than three are shown. SetObjectives must run first, because it stores the
 * level that every later method reads. The pause screen path shows progress at once. The game-over
 * path does two things at the same time. One coroutine chain animates the score, then each
 * objective through completion callbacks, then the marks and stars. A second coroutine judges the
 * result after one second, advances the "Level" unlock count in PlayerPrefs and the current level
 * index, may trigger a Vungle ad or MoPub banner, sets MenuManager's Finish flag and activates the
 * GameOverScreenTitle on this object.
 */
using UnityEngine;
using System.Collections;

public class ObjectivesDialog : ScreenBase
{
    public UILabel targetScore;
    public LevelObjectiveUI targetObjective;
    public LevelObjectiveUI[] objectives;
    public StarsSummary starsSummary;

    private GameOverScreenTitle _gameOverScreenTitle;
    private LevelMapping _level;
    /// <summary>
    /// Layout positions captured in Awake; OnEnable restores them because SetObjectives moves the
    /// widgets to center them.
    /// </summary>
    private Vector3[] _originalObjectivePositions;

    #region Unity methods

    protected override void Awake()
    {
        base.Awake();
        // Captured before any SetObjectives call can move the widgets, so these are the editor-set
        // slot positions.
        _originalObjectivePositions = new Vector3[objectives.Length];
        for (int i = 0; i < objectives.Length; ++i)
            _originalObjectivePositions[i] = objectives[i].transform.localPosition;
    }

    private void OnEnable()
    {
        // Set the objectives in their original position (they might have been changed by the Pause Screen "SetObjectives")
        for (int i = 0; i < objectives.Length; ++i)
            objectives[i].transform.localPosition = _originalObjectivePositions[i];
    }

    #endregion

    #region Public methods

    public void SetObjectives(LevelMapping level, bool showAmmoConstraint)
    {
        AVDebug.Assert(objectives.Length == 3, "Centering of objectives is assuming there will be max of 3 objectives");
        // Number of widgets that will be shown; LimitedAmmo objectives are subtracted when the
        // ammo constraint is hidden.
        int numObjectives = level.objectives.Length;
        // Hide the ammo constraint for in level purposes, especially for pause screen
        if (!showAmmoConstraint)
        {
            for (int i = 0; i < level.objectives.Length; ++i)
            {
                if (level.objectives[i].type == LevelObjective.ObjectiveType.LimitedAmmo)
                    --numObjectives;
            }
        }

        // Center the objectives
        if (numObjectives == 1)
        {
            // A single objective goes into slot 0 but sits at the middle slot's position.
            objectives[0].transform.localPosition = _originalObjectivePositions[1];
        }
        else if (numObjectives == 2)
        {
            // With two objectives each sits halfway between adjacent slots; slots at x -100, 0,
            // 100 give -50 and 50.
            float x = (_originalObjectivePositions[0].x + _originalObjectivePositions[1].x) / 2;
            objectives[0].transform.localPosition = new Vector3(x, _originalObjectivePositions[0].y, _originalObjectivePositions[0].z);
            x = (_originalObjectivePositions[1].x + _originalObjectivePositions[2].x) / 2;
            objectives[1].transform.localPosition = new Vector3(x, _originalObjectivePositions[1].y, _originalObjectivePositions[1].z);
        }

        _level = level;
        // Builds "prefix star1Threshold suffix", e.g. prefix + " 5000 " + suffix, from localized
        // strings.
        targetScore.text = Localization.instance.Get("scoreSummary.target.prefix") + " " + level.star1Threshold.ToString() + " " + Localization.instance.Get("scoreSummary.target.points");
        AVDebug.Assert(numObjectives <= objectives.Length, "We don't have enough UI elements to show the level objects set for this level " + level.levelName);
        // Advances only for objectives actually shown, so a skipped ammo objective leaves no empty
        // widget in between.
        int uiIndex = 0;
        for (int i = 0; i < level.objectives.Length; ++i)
        {
            if (!showAmmoConstraint && level.objectives[i].type == LevelObjective.ObjectiveType.LimitedAmmo)
                continue;
            objectives[uiIndex].gameObject.SetActive(true);
            objectives[uiIndex++].SetObjective(level.objectives[i]);
        }

        // Hide unused UIs
        for (int i = numObjectives; i < objectives.Length; ++i)
        {
            // Slots from numObjectives upward are hidden; the loop above re-activates the ones it
            // uses on later calls.
            objectives[i].gameObject.SetActive(false);
        }
    }

    public void SetupForPreLevelObjectivesSummary()
    {
        // Replace the actual score with the target score
        for (int i = 0; i < _level.objectives.Length; ++i)
        {
            // Shows each widget's Target in place of its current value; the UI is indexed by level
            // objective index.
            objectives[i].SetTargetValue(objectives[i].Target);
        }
    }

    /// <summary>
    /// Waits one second so the result is judged while the game-over animations are already playing.
    /// </summary>
    IEnumerator ResultSave(){
         yield return new WaitForSeconds(1f);
        CurrentResult();
         yield return new WaitForSeconds(4f);
        
     }
    
     /// <summary>
     /// A win needs score at least star1Threshold and every objective's Actual exactly equal to its
     /// target. Every branch sets MenuManager's Finish flag to the outcome and activates the
     /// GameOverScreenTitle component on this object; the return value is true only on a win.
     /// </summary>
     public bool CurrentResult(){

          
         int score = GameDataManager.Instance.Score;
         int objectivesMet = 0;
         if (score >= _level.star1Threshold)
         {
             for (int i = 0; i < _level.objectives.Length; i++)
             {
                 int act = _level.objectives[i].Actual;
                 int target = _level.objectives[i].target;
                 Debug.Log("Obljective "+i+" "+act + "/" + target);
                 if (act == target)
                 {
                     objectivesMet++;
                 }
             }

             if (objectivesMet == _level.objectives.Length)
             {
                
                 // GetInt gives 0 when the key is unset. The count only rises when the current
                 // level is the newest unlocked one, e.g. index 2 with Level 3 becomes 4; the
                 // increment stops once the count exceeds 10.
                 int unlockedLevels = PlayerPrefs.GetInt("Level");
                 if (LevelsManager.Instance.CurrentLevelIndex + 1 == unlockedLevels)
                 {
                     if (unlockedLevels <= 10) { unlockedLevels++; }
                     PlayerPrefs.SetInt("Level", unlockedLevels);


                     if (unlockedLevels == 1 || unlockedLevels == 3 || unlockedLevels == 6 || unlockedLevels == 9)
                     {
                         Vungle.playAd(false, string.Empty); 
                     }
                     if (unlockedLevels == 2 || unlockedLevels == 5 || unlockedLevels == 7 || unlockedLevels==10 )
                     {
                         MoPub.showBanner(true);
                       
                     }

                 }

                 Debug.Log(PlayerPrefs.GetInt("Level"));
                 int getLevel = PlayerPrefs.GetInt("Level");
                 // Moves to the next level when it is unlocked and stays within index 10, e.g.
                 // index 2 with Level 4 becomes index 3.
                 if (LevelsManager.Instance.CurrentLevelIndex <= (getLevel - 1) && (LevelsManager.Instance.CurrentLevelIndex+1)<=10)
                 {
                     LevelsManager.Instance.CurrentLevelIndex++;
                 }
                 Debug.Log("WIN");

                 MenuManager._instance.Finish = true;
                 GetComponent<GameOverScreenTitle>().OnActive();

                 return true;
               
             }
             else
             {
                 Debug.Log("Loose");
                 MenuManager._instance.Finish = false;
                 GetComponent<GameOverScreenTitle>().OnActive();
                 return false;
             }


         }
         else
         {
             Debug.Log("Loose");
             MenuManager._instance.Finish = false;
             GetComponent<GameOverScreenTitle>().OnActive();
             return false;
         }
         
           
         

     }
     /// <summary>
     /// Decides the win from the UI check marks instead of values: it continues only if the target
     /// mark and the mark of every widget up to the objective count are active, otherwise it
     /// returns without changes.
     /// </summary>
     public void UpdateResult(){
         Debug.Log("UpdateResult " + _level.objectives.Length);
         if (targetObjective.objectiveMarkMet.gameObject.activeSelf)
         {

             for (int i = 0; i < _level.objectives.Length; i++)
             {

                 if (objectives[i].objectiveMarkMet.gameObject.activeSelf)
                 {
                     Debug.Log("active " + i);
                 }
                 else
                 {
                     return;
                 }

             }
         }
         else{
             return;
         }
         
                 // Same unlock step as CurrentResult, but with no cap on the increment and with
                 // different ad and banner counts.
                 int unlockedLevels = PlayerPrefs.GetInt("Level");
                 if (LevelsManager.Instance.CurrentLevelIndex + 1 == unlockedLevels)
                 {
                     unlockedLevels++;
                     PlayerPrefs.SetInt("Level", unlockedLevels);
                     if (unlockedLevels == 1 || unlockedLevels == 3 || unlockedLevels == 6 || unlockedLevels == 8 || unlockedLevels==9)
                     {
                         Vungle.playAd(false, string.Empty); 
                     }
                     if (unlockedLevels == 2 || unlockedLevels == 5 || unlockedLevels == 4 || unlockedLevels==7 || unlockedLevels==10 )
                     {
                         MoPub.showBanner(true);
                       
                     }

                 }

                 Debug.Log(PlayerPrefs.GetInt("Level"));
                 int getLevel = PlayerPrefs.GetInt("Level");
                 // Index stays below 10 here, so the largest reachable index is 10.
                 if (LevelsManager.Instance.CurrentLevelIndex <= (getLevel - 1) && LevelsManager.Instance.CurrentLevelIndex<10)
                 {
                     LevelsManager.Instance.CurrentLevelIndex++;
                 }
     }
    #region PauseScreen specific methods

    /// <summary>
    /// Pause-screen refresh, with no animation: score against star1Threshold, then each non-ammo
    /// objective's Actual/Target.
    /// </summary>
    public void UpdateObjectivesStateForPauseScreen()
    {
        int actualProgress = GameDataManager.Instance.Score;
        int targetProgress = _level.star1Threshold;
        string scorePrefix = Localization.instance.Get("scoreSummary.target.prefix");
        string scoreSuffix = Localization.instance.Get("scoreSummary.target.points");
        targetObjective.SetProgressValue(targetProgress, scorePrefix, scoreSuffix);
        if (actualProgress >= targetProgress)
            targetObjective.SetComplete(false);
        else
            targetObjective.SetNotComplete(false);

        int objectiveIndex = 0;
        for (int i = 0; i < _level.objectives.Length; ++i)
        {
            if (_level.objectives[i].type == LevelObjective.ObjectiveType.LimitedAmmo)
                continue;
            // Skips LimitedAmmo the same way as SetObjectives(level, false), so widgets line up
            // with that layout.
            LevelObjectiveUI currentObjectiveUI = objectives[objectiveIndex++];
            string prefix = string.Empty;
            // Shows progress as e.g. "3" with suffix "/5".
            string suffix = "/" + currentObjectiveUI.Target;
            currentObjectiveUI.SetProgressValue(currentObjectiveUI.Actual, prefix, suffix);
            currentObjectiveUI.UpdateStateForPauseScreen();
        }
    }

    #endregion

    #region GameOver specific methods

    /// <summary>
    /// Both coroutines run in parallel; the result is saved independently of the animation chain.
    /// </summary>
    public void UpdateObjectivesStateForGameOverScreen()
    {
        StartCoroutine(UpdateObjectivesStateForGameOverScreenCoroutine());
        StartCoroutine(ResultSave());
    }

    private IEnumerator UpdateObjectivesStateForGameOverScreenCoroutine()
    {
        // After 0.5 s the score counts up; its completion callback starts the objective chain at
        // index 0.
        yield return new WaitForSeconds(0.5f);
        int score = GameDataManager.Instance.Score;
        string scorePrefix = Localization.instance.Get("scoreSummary.score.prefix");
        string scoreSuffix = string.Empty;
        targetObjective.AnimateValue(score, scorePrefix, scoreSuffix, () => IntroduceNextObjective(0));
    }

    /// <summary>
    /// Chains the animations by recursion: each widget's completion callback introduces i + 1, and
    /// a LimitedAmmo objective moves on at once. Past the last index, the check marks are shown.
    /// </summary>
    void IntroduceNextObjective(int i)
    {
        if (i < _level.objectives.Length)
        {
            if (_level.objectives[i].type == LevelObjective.ObjectiveType.LimitedAmmo)
            {
                // Skip the animation
                IntroduceNextObjective(i + 1);
            }
            else
            {
                LevelObjectiveUI currentObjective = objectives[i];
                string prefix = string.Empty;
                string suffix = "/" + currentObjective.Target;
                currentObjective.AnimateValue(currentObjective.Actual, prefix, suffix, () => IntroduceNextObjective(i + 1));
            }
        }
        else
        {
            StartCoroutine(ShowMarkingsCoroutine());
        }
    }

    /// <summary>
    /// Timeline: 0.3 s, score mark, 0.5 s, then one mark every 0.5 s, 0.5 s, stars; two objectives
    /// take 0.3 + 0.5 + 1.0 + 0.5 = 2.3 s.
    /// </summary>
    private IEnumerator ShowMarkingsCoroutine()
    {
        yield return new WaitForSeconds(0.3f);
        int score = GameDataManager.Instance.Score;
        if (score >= _level.star1Threshold)
            targetObjective.SetComplete(true);
        else
            targetObjective.SetNotComplete(true);

        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < _level.objectives.Length; ++i)
        {
            LevelObjectiveUI objective = objectives[i];
            objective.UpdateStateForGameOverScreen();
            yield return new WaitForSeconds(0.5f);
        }

        yield return new WaitForSeconds(0.5f);
        starsSummary.AnimateStars();
    }

    #endregion

    #endregion
}
