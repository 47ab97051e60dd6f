// Stand-in for Plugin.LocalNotification's NotificationRequest, its schedule, the notification
// categories and the Android options (namespace Plugin.LocalNotification.AndroidOption).
using Plugin.LocalNotification.AndroidOption;

namespace Plugin.LocalNotification
{
    public class NotificationRequest
    {
        public int NotificationId { get; set; }
        public string Title { get; set; } = string.Empty;
        public string Subtitle { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public string Group { get; set; } = string.Empty;
        public int BadgeNumber { get; set; }
        public string ReturningData { get; set; } = string.Empty;
        public NotificationRequestSchedule Schedule { get; set; } = new();
        public AndroidOptions Android { get; set; } = new();
    }

    public class NotificationRequestSchedule
    {
        public DateTime? NotifyTime { get; set; }
    }

    public enum NotificationCategoryType
    {
        None,
        Status,
        Alarm,
        Reminder,
        Event,
        Error,
        Progress,
        Promo,
        Recommendation,
        Service
    }

    public class NotificationCategory
    {
        /// <summary>
        /// The category type is dropped here; the plugin's NotificationCategory keeps it in
        /// CategoryType.
        /// </summary>
        public NotificationCategory(NotificationCategoryType categoryType) { }
    }
}

namespace Plugin.LocalNotification.AndroidOption
{
    public enum AndroidImportance
    {
        Unspecified = -1000,
        None = 0,
        Min = 1,
        Low = 2,
        Default = 3,
        High = 4,
        Max = 5
    }

    public enum AndroidPriority
    {
        Min = -2,
        Low = -1,
        Default = 0,
        High = 1,
        Max = 2
    }

    public class AndroidIcon
    {
        public string ResourceName { get; set; } = string.Empty;
    }

    public class AndroidOptions
    {
        public AndroidIcon IconSmallName { get; set; } = new();
        public bool IsGroupSummary { get; set; }
        public AndroidPriority Priority { get; set; } = AndroidPriority.Default;
    }

    public class NotificationChannelRequest
    {
        public AndroidImportance Importance { get; set; } = AndroidImportance.Default;
    }
}

namespace Plugin.LocalNotification.EventArgs
{
    public delegate void NotificationActionTappedEventHandler(NotificationActionEventArgs e);

    public class NotificationActionEventArgs : System.EventArgs
    {
        public bool IsDismissed { get; init; }
        public bool IsTapped { get; init; }
        public NotificationRequest Request { get; init; } = new();
    }
}
