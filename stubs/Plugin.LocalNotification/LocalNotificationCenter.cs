// Stand-in for Plugin.LocalNotification's LocalNotificationCenter.Current / INotificationService: the
// device's notification tray. Shown requests wait as pending until their time, then count as
// delivered. The host and tests set the OS permission and tap notifications here.
using Plugin.LocalNotification.AndroidOption;
using Plugin.LocalNotification.EventArgs;

namespace Plugin.LocalNotification;

/// <summary>
/// Keeps shown requests in two in-memory lists, pending and delivered, both guarded by the pending
/// list's lock. A request moves from pending to delivered only when either list is read after its
/// NotifyTime has passed; a request with no NotifyTime is due at once. Show replaces any request
/// with the same id and refuses while NotificationsEnabled is off. Tap and Dismiss remove the
/// request from both lists and then raise NotificationActionTapped.
/// </summary>
public interface INotificationService
{
    event NotificationActionTappedEventHandler NotificationActionTapped;
    Task<bool> AreNotificationsEnabled();
    Task<bool> RequestNotificationPermission();
    Task<bool> Show(NotificationRequest request);
    bool Cancel(params int[] notificationIdList);
    bool CancelAll();
    bool Clear(params int[] notificationIdList);
    bool ClearAll();
    Task<IList<NotificationRequest>> GetPendingNotificationList();
    Task<IList<NotificationRequest>> GetDeliveredNotificationList();
}

public static class LocalNotificationCenter
{
    public static NotificationCenter Current { get; } = new();

    /// <summary>The OS permission to post notifications. Off until the user grants it (Android 13 and later).</summary>
    public static bool NotificationsEnabled { get; set; }

    /// <summary>What the user answers when the app asks for the permission.</summary>
    public static bool GrantsPermissionWhenAsked { get; set; } = true;
}

public class NotificationCenter : INotificationService
{
    private readonly List<NotificationRequest> _pending = [];
    private readonly List<NotificationRequest> _delivered = [];

    public event NotificationActionTappedEventHandler? NotificationActionTapped;

    public List<NotificationCategory> Categories { get; } = [];
    public List<NotificationChannelRequest> Channels { get; } = [];

    public Task<bool> AreNotificationsEnabled() => Task.FromResult(LocalNotificationCenter.NotificationsEnabled);

    public Task<bool> RequestNotificationPermission()
    {
        if (!LocalNotificationCenter.NotificationsEnabled)
        {
            LocalNotificationCenter.NotificationsEnabled = LocalNotificationCenter.GrantsPermissionWhenAsked;
            Console.WriteLine($"[notifications] permission asked; granted: {LocalNotificationCenter.NotificationsEnabled}");
        }
        return Task.FromResult(LocalNotificationCenter.NotificationsEnabled);
    }

    public Task<bool> Show(NotificationRequest request)
    {
        if (!LocalNotificationCenter.NotificationsEnabled)
            return Task.FromResult(false);
        lock (_pending)
        {
            _pending.RemoveAll(r => r.NotificationId == request.NotificationId);
            _delivered.RemoveAll(r => r.NotificationId == request.NotificationId);
            _pending.Add(request);
        }
        Console.WriteLine($"[notifications] scheduled #{request.NotificationId} '{request.Title}' at {request.Schedule.NotifyTime?.ToString("yyyy-MM-dd HH:mm") ?? "now"}");
        return Task.FromResult(true);
    }

    public bool Cancel(params int[] notificationIdList)
    {
        lock (_pending) _pending.RemoveAll(r => notificationIdList.Contains(r.NotificationId));
        return true;
    }

    public bool CancelAll()
    {
        lock (_pending) _pending.Clear();
        return true;
    }

    public bool Clear(params int[] notificationIdList)
    {
        lock (_pending) _delivered.RemoveAll(r => notificationIdList.Contains(r.NotificationId));
        return true;
    }

    public bool ClearAll()
    {
        lock (_pending) _delivered.Clear();
        return true;
    }

    public Task<IList<NotificationRequest>> GetPendingNotificationList()
    {
        lock (_pending)
        {
            Deliver();
            return Task.FromResult<IList<NotificationRequest>>([.. _pending]);
        }
    }

    public Task<IList<NotificationRequest>> GetDeliveredNotificationList()
    {
        lock (_pending)
        {
            Deliver();
            return Task.FromResult<IList<NotificationRequest>>([.. _delivered]);
        }
    }

    /// <summary>The user taps a delivered notification: it leaves the tray and NotificationActionTapped is raised.</summary>
    public void Tap(NotificationRequest request) => Act(request, new NotificationActionEventArgs { IsTapped = true, Request = request });

    /// <summary>The user swipes a delivered notification away.</summary>
    public void Dismiss(NotificationRequest request) => Act(request, new NotificationActionEventArgs { IsDismissed = true, Request = request });

    /// <summary>The app's process ends: its handlers go, the tray and the permission stay.</summary>
    public void DetachHandlers() => NotificationActionTapped = null;

    private void Act(NotificationRequest request, NotificationActionEventArgs args)
    {
        lock (_pending)
        {
            _pending.RemoveAll(r => r.NotificationId == request.NotificationId);
            _delivered.RemoveAll(r => r.NotificationId == request.NotificationId);
        }
        NotificationActionTapped?.Invoke(args);
    }

    private void Deliver()
    {
        var due = _pending.Where(r => (r.Schedule.NotifyTime ?? DateTime.MinValue) <= DateTime.Now).ToList();
        _pending.RemoveAll(due.Contains);
        _delivered.AddRange(due);
    }
}
