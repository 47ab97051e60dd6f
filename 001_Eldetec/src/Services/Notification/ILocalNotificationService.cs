/*
 * Declares local notification handling: checking and requesting permission, handling a received
 * notification's data, and scheduling or cancelling notifications, each optionally by identifier.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Eldetec.Services.Notification
{
    public interface ILocalNotificationService
    {
        Task<bool> AreNotificationsEnabled();

        Task<bool> RequestNotificationPermission();

        Task ReceiveNotification(Dictionary<string, string> additionalData = null);

        Task ScheduleNotifications(string identifier = null);

        Task CancelAllNotifications(string identifier = null);
    }
}
