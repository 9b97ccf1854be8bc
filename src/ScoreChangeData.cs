/*
 * Carries a score change: its source, the signed amount, and the position where it happened.
 */
using UnityEngine;

public class ScoreChangeData
{
	public enum Source
	{
		CondomDispenser,
		Enemy
	}

	public Source source;

	public int scoreDelta;

	public Vector3 position;

	public ScoreChangeData(Source source, int scoreDelta, Vector3 position)
	{
		this.source = source;
		this.scoreDelta = scoreDelta;
		this.position = position;
	}
}
