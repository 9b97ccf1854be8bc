/*
 * Briefly shows a met objective with its mark, sound and an actual/target count, then hides itself
 * two seconds after being shown.
 */
using UnityEngine;

public class ObjectiveMetNotification : ScreenBase
{
	public LevelObjectiveUI objectiveUI;

	public void ShowObjectiveMet(LevelObjective levelObjective)
	{
		objectiveUI.SetObjective(levelObjective);
		objectiveUI.SetComplete(true);

		string prefix = string.Empty;
		string suffix = "/" + objectiveUI.Target;
		objectiveUI.SetProgressValue(objectiveUI.Actual, prefix, suffix);
	}

	public override void Show()
	{
		base.Show();
		Invoke("Hide", 2.0f);
	}
}
