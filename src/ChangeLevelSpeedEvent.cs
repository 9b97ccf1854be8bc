/*
 * Plain serializable record of three floats, with no logic of its own.
 */
using System;

[Serializable]
public class ChangeLevelSpeedEvent
{
	public float speedFactor;
	public float transitionTime;
	public float resetAfterTime;
}
