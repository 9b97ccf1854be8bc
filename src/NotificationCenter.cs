/// <summary>
/// Non-generic form of GenericNotification for NotificationType, used as the listener parameter
/// type.
/// </summary>
public class Notification : GenericNotification<NotificationType>
{
}

// Use to subscribe from different GameObject and receive notifications of NotificationType
public class NotificationCenter : GenericNotificationCenter<NotificationType, Notification>
{
}
