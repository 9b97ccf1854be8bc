/// <summary>
/// An Enemy that, after base handling, posts TransitToGameOver with reason VirusPassed when it goes
/// through, and posts VirusSpawned on each spawn.
/// </summary>
public class Virus : Enemy
{
    protected override void GoneThrough() {
        base.GoneThrough();

		GameOverData data = new GameOverData(GameOverData.Reason.VirusPassed, this);
		GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.TransitToGameOver, data);
    }

	protected override void OnSpawnMsg()
	{
		base.OnSpawnMsg();

		GenericNotificationCenter<NotificationType, Notification>.Post(NotificationType.VirusSpawned, this);
	}
}
