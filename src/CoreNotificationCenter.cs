/// <summary>
/// Binds the generic notification types to CoreNotificationType for core-wide events.
/// </summary>
public class CoreNotification : GenericNotification<CoreNotificationType>
{}

public class CoreNotificationCenter : GenericNotificationCenter<CoreNotificationType, CoreNotification>
{}
