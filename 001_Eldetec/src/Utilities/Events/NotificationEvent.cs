/*
 * Event arguments that carry a title and message text for a notification.
 */
namespace Eldetec.Utilities.Events;

public class NotificationEvent : EventArgs
{
    public string Title { get; set; }
    public string Message { get; set; }
}
