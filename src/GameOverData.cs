/*
 * Holds why a game ended and, when the caller gives one, the Virus involved; otherwise virus is
 * null.
 */
using UnityEngine;

public class GameOverData
{
	public enum Reason
	{
		VirusPassed,
		TimeUp,
		OutOfAmmo
	}

	public GameOverData.Reason reason;

	public Virus virus;

	public GameOverData(GameOverData.Reason reason, Virus virus = null)
	{
		this.reason = reason;
		this.virus = virus;
	}
}
