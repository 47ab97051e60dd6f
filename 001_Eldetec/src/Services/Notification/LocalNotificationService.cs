/*
 * Schedules local device notifications for moon and transit events and routes notification taps
 * back to the dashboard. ScheduleNotifications picks a category from its identifier string and
 * guards that category with its own busy flag. It then runs private builders that fetch events
 * from the weather or transit service, skip events whose local start is not in the future, and
 * serialize a JSON payload. A notification is scheduled only when no pending or delivered
 * notification in the same group carries an identical payload. ScheduleNotification turns each
 * event into a plugin request whose id comes from a static counter shared by all instances.
 */
using System.Text.Json;
using Eldetec.Models.Response;
using Eldetec.Resources.Strings;
using Eldetec.Services.Cache;
using Eldetec.Services.Navigation;
using Eldetec.Services.Transit;
using Eldetec.Services.Weather;
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Dashboard;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Plugin.LocalNotification;
using AndroidOption = Plugin.LocalNotification.AndroidOption;

namespace Eldetec.Services.Notification;

public class LocalNotificationService(
    ICacheService cache,
    IWeatherService weather,
    ITransitService transit,
    INavigationService navigation,
    Plugin.LocalNotification.INotificationService notificationService)
    : ILocalNotificationService
{
    private readonly ICacheService _cache = cache;
    private readonly IWeatherService _weather = weather;
    private readonly ITransitService _transit = transit;
    private readonly INavigationService _navigation = navigation;
    private readonly Plugin.LocalNotification.INotificationService _notificationService = notificationService;

    /// <summary>
    /// Each flag is true only while its category is being scheduled, so a call for that category
    /// arriving during an await of an earlier run returns without doing anything.
    /// </summary>
    private bool _isSchedulingCollectiveWeatherNotifications;
    private bool _isSchedulingPersonalWeatherNotifications;
    private bool _isSchedulingLongTermTransitsEventsNotifications;

    /// <summary>
    /// Static, so every instance of the service draws ids from the same sequence; it is only
    /// changed through Interlocked.Increment in ScheduleNotification.
    /// </summary>
    private static int _lastNotificationId = (int)(DateTime.UtcNow.Ticks >> 10);

    public Task<bool> AreNotificationsEnabled()
    {
        return _notificationService.AreNotificationsEnabled();
    }

    public Task<bool> RequestNotificationPermission()
    {
        return _notificationService.RequestNotificationPermission();
    }

    /// <summary>
    /// The group filter matches the groupKey strings the schedulers use, so passing
    /// "CollectiveWeatherNotifications" removes moon-in-sign and moon-phase notifications together.
    /// </summary>
    public async Task CancelAllNotifications(string? identifier = null)
    {
        if (string.IsNullOrEmpty(identifier))
        {
            // CancelAll drops notifications that are still pending, and ClearAll removes ones
            // already delivered; both run so nothing of any group remains.
            _notificationService.CancelAll();
            _notificationService.ClearAll();
        }
        else
        {
            // Both lists are read before anything is cancelled, and each is filtered separately
            // because pending ids go to Cancel while delivered ids go to Clear.
            var pendingNotifications = await _notificationService.GetPendingNotificationList();
            var readNotifications = await _notificationService.GetDeliveredNotificationList();

            _notificationService.Cancel(
                pendingNotifications
                    .Where(x => x.Group == identifier)
                    .Select(x => x.NotificationId)
                    .ToArray());

            _notificationService.Clear(
                readNotifications
                    .Where(x => x.Group == identifier)
                    .Select(x => x.NotificationId)
                    .ToArray());
        }
    }

    /// <summary>
    /// The deep-link data is stored on App before any navigation. A null argument leaves whatever
    /// App.DeepLinkJson already held.
    /// </summary>
    public Task ReceiveNotification(Dictionary<string, string>? additionalData = null)
    {
        if (additionalData != null)
        {
            Eldetec.App.DeepLinkJson = additionalData;
        }

        // Without a Shell there is nowhere to navigate, so the stored data is kept and the call
        // completes at once.
        if (Shell.Current is null)
        {
            return Task.CompletedTask;
        }

        // If the dashboard is already showing it is re-initialised in place, otherwise the
        // dashboard route is pushed; either way the returned task is the caller's to await.
        var dashboardPage = _navigation.IsCurrentPage<DashboardViewModel>();
        return dashboardPage is not null
            ? dashboardPage.InitAsync()
            : _navigation.GoToAsync(nameof(DashboardViewModel));
    }

    /// <summary>
    /// The identifier must equal one of the three group-key strings exactly; null or any other
    /// value schedules nothing.
    /// </summary>
    public async Task ScheduleNotifications(string? identifier = null)
    {
        if (identifier == "CollectiveWeatherNotifications")
        {
            if (!_isSchedulingCollectiveWeatherNotifications)
            {
                try
                {
                    // The flag is set inside the try so the finally resets it even when a fetch or
                    // schedule call throws, otherwise that category could never be scheduled
                    // again.
                    _isSchedulingCollectiveWeatherNotifications = true;
                    // Schedule notifications for Collective Weather
                    await ScheduleMoonInSignNotifications();
                    // Moon-in-sign and moon-phase notifications share the same group key, so they
                    // are scheduled one after the other under one flag.
                    await ScheduleMoonPhaseNotifications();
                }
                finally
                {
                    _isSchedulingCollectiveWeatherNotifications = false;
                }
            }
        }
        else if (identifier == "PersonalWeatherNotifications")
        {
            if (!_isSchedulingPersonalWeatherNotifications)
            {
                try
                {
                    _isSchedulingPersonalWeatherNotifications = true;
                    // Schedule notifications for Personal Weather
                    await ScheduleMoonInHouseNotifications();
                    await ScheduleMoonConjunctionNotifications();
                }
                finally
                {
                    _isSchedulingPersonalWeatherNotifications = false;
                }
            }
        }
        else if (identifier == "LongTermTransitsEventsNotifications")
        {
            if (!_isSchedulingLongTermTransitsEventsNotifications)
            {
                try
                {
                    _isSchedulingLongTermTransitsEventsNotifications = true;
                    await ScheduleTransitReminderNotifications();
                }
                finally
                {
                    _isSchedulingLongTermTransitsEventsNotifications = false;
                }
            }
        }
    }

    #region Private Methods

    // Schedule notifications for Collective Weather
    private async Task ScheduleMoonInSignNotifications()
    {
        var notifications = await _weather.GetCurrentMoodNotifications();
        foreach (var moonInSignNotification in notifications.Data)
        {
            var startTime = moonInSignNotification.StartDate.ToLocalTime();
            // startTime is the event start converted to local time; events starting now or earlier
            // are skipped because there is nothing left to schedule for them.
            if (startTime > DateTime.Now)
            {
                var title = $"The {moonInSignNotification.TransitingPlanet} is in {moonInSignNotification.TransitingSign}.";
                // The localized prefix is joined to the event title in lower case, e.g. a title
                // "Feel Grounded" becomes "…, feel grounded".
                var message = $"{Strings.For_the_next_two_days}, {moonInSignNotification.Title.ToLowerInvariant()}";
                var groupKey = "CollectiveWeatherNotifications";
                // The serialized dictionary is both the tap payload and the duplicate key.
                // Comparison is exact string equality, so changing any key, value or entry order
                // makes previously scheduled notifications look different and they get scheduled
                // again. Passing null options uses the serializer defaults.
                var returningData = JsonSerializer.Serialize(new Dictionary<string, string>
                {
                    { "Tab", "Daily" },
                    { "Panel", "MoonInSign" },
                    { "Title", moonInSignNotification.Title },
                    { "TransitSign", moonInSignNotification.TransitingSign },
                    { "TransitPlanet", moonInSignNotification.TransitingPlanet }
                }, (JsonSerializerOptions?)null);

                // Pending and delivered lists are fetched again for every future event rather than
                // once per run.
                var pendingNotifications = await _notificationService.GetPendingNotificationList();
                var readNotifications = await _notificationService.GetDeliveredNotificationList();

                // Check if the notification is already exist, then don't show it
                if (!pendingNotifications.Where(x => x.Group == groupKey).Any(x => x.ReturningData == returningData)
                    && !readNotifications.Where(x => x.Group == groupKey).Any(x => x.ReturningData == returningData))
                {
                    await ScheduleNotification(title, string.Empty, message, groupKey, returningData, startTime);
                }
            }
        }
    }

    // Schedule notifications for Personal Weather
    private async Task ScheduleMoonConjunctionNotifications()
    {
        var selfCareResponse = await _weather.GetCurrentSelfCareCheckinNotifications();
        foreach (var moonConjunctionNotification in selfCareResponse.Data)
        {
            var startTime = moonConjunctionNotification.StartDate.ToLocalTime();
            if (startTime > DateTime.Now)
            {
                // The title comes from the response, not the item, so every conjunction
                // notification in one run shares it; a null title becomes an empty string.
                var title = selfCareResponse.Title ?? "";
                var message = $"{Strings.For_the_next_day}, {moonConjunctionNotification.Title.ToLowerInvariant()}";
                var groupKey = "PersonalWeatherNotifications";
                var returningData = JsonSerializer.Serialize(new Dictionary<string, string>
                {
                    { "Tab", "Daily" },
                    { "Panel", "MoonConjunction" },
                    { "Title", moonConjunctionNotification.Title },
                    { "TransitPlanet", moonConjunctionNotification.TransitPlanet },
                    { "NatalPlanet", moonConjunctionNotification.NatalPlanet }
                }, (JsonSerializerOptions?)null);

                var pendingNotifications = await _notificationService.GetPendingNotificationList();
                var readNotifications = await _notificationService.GetDeliveredNotificationList();

                // Check if the notification is already exist, then don't show it
                if (!pendingNotifications.Where(x => x.Group == groupKey).Any(x => x.ReturningData == returningData)
                    && !readNotifications.Where(x => x.Group == groupKey).Any(x => x.ReturningData == returningData))
                {
                    await ScheduleNotification(title, string.Empty, message, groupKey, returningData, startTime);
                }
            }
        }
    }

    private Task ScheduleMoonInHouseNotifications()
    {
        return Task.CompletedTask;
    }

    private async Task ScheduleTransitReminderNotifications()
    {
        var notifications = await _transit.GetTransitsRemindersForNotifications();
        // Only reminders with IsShortTerm false become notifications here.
        var longtermNotifications = notifications.Where(x => !x.IsShortTerm).ToList();
        if (longtermNotifications is not null && longtermNotifications.Any())
        {
            foreach (var notification in longtermNotifications)
            {
                // The orb start date wins when present; e.g. an orb start of the 3rd and an exact
                // start of the 10th schedules the reminder for the 3rd in local time.
                var startTime = notification.OrbStartDate.HasValue
                    ? notification.OrbStartDate.Value.ToLocalTime()
                    : notification.StartDate.ToLocalTime();
                if (startTime > DateTime.Now)
                {
                    var groupKey = "LongTermTransitsEventsNotifications";
                    var title = Strings.Remember_The_Deeper_Story;
                    var subtitle = notification.Title;
                    var message = Strings.Long__slow_transits_like_these_reveal_the_universes_deeper_conversations_with_you__Tap_on_this_reminder_so_you_dont_forget_to_reflect_on_the_big_picture_;
                    // NatalPlanet and TransitPlanet are part of the payload, so two reminders with
                    // the same title but different planets are treated as distinct.
                    var returningData = JsonSerializer.Serialize(new Dictionary<string, string>
                    {
                        { "Tab", "Daily" },
                        { "Panel", "TransitReminders" },
                        { "Title", notification.Title },
                        { "NatalPlanet", notification.NatalPlanet },
                        { "TransitPlanet", notification.TransitingPlanet }
                    }, (JsonSerializerOptions?)null);

                    var pendingNotifications = await _notificationService.GetPendingNotificationList();
                    var readNotifications = await _notificationService.GetDeliveredNotificationList();

                    // Check if the notification is already exist, then don't show it
                    if (!pendingNotifications.Where(x => x.Group == groupKey).Any(x => x.ReturningData == returningData)
                        && !readNotifications.Where(x => x.Group == groupKey).Any(x => x.ReturningData == returningData))
                    {
                        await ScheduleNotification(title, subtitle, message, groupKey, returningData, startTime);
                    }
                }
            }
        }
    }

    // Schedule notifications for Collective Weather
    private async Task ScheduleMoonPhaseNotifications()
    {
        var notifications = await _weather.GetCurrentMoonPhaseNotifications();
        // Only New and Full moon phases produce notifications; all other phases are dropped before
        // the loop.
        var newMoonOrFullMoonNotifications = notifications.Where(x => x.MoonPhase is Utilities.Enums.MoonPhase.New or Utilities.Enums.MoonPhase.Full);
        foreach (var moonPhaseNotification in newMoonOrFullMoonNotifications)
        {
            var startTime = moonPhaseNotification.StartDate.ToLocalTime();
            if (startTime > DateTime.Now)
            {
                var title = $"{moonPhaseNotification.MoonPhase.GetDescription()} {Strings.Phase}";
                var subtitle = moonPhaseNotification.Title;
                var message = moonPhaseNotification.Content;
                var groupKey = "CollectiveWeatherNotifications";
                // The Date entry (local start as ddMMyyyy, e.g. 05032025) separates repeated
                // phases, so a full moon next month does not collide with this month's.
                var returningData = JsonSerializer.Serialize(new Dictionary<string, string>
                {
                    { "Tab", "Daily" },
                    { "Panel", "MoonPhase" },
                    { "Title", title },
                    { "MoonPhase", moonPhaseNotification.MoonPhase.GetDescription() },
                    { "Date", $"{startTime:ddMMyyyy}" }
                }, (JsonSerializerOptions?)null);

                var pendingNotifications = await _notificationService.GetPendingNotificationList();
                var readNotifications = await _notificationService.GetDeliveredNotificationList();

                // Check if the notification is already exist, then don't show it
                if (!pendingNotifications.Where(x => x.Group == groupKey).Any(x => x.ReturningData == returningData)
                    && !readNotifications.Where(x => x.Group == groupKey).Any(x => x.ReturningData == returningData))
                {
                    await ScheduleNotification(title, subtitle, message, groupKey, returningData, startTime);
                }
            }
        }
    }

    /// <summary>
    /// Every notification is built with a badge of 1, marked as an Android group summary with high
    /// priority, and scheduled for startTime through the plugin's Show.
    /// </summary>
    private Task ScheduleNotification(
        string title,
        string subtitle,
        string message,
        string group,
        string returningData,
        DateTime startTime)
    {
        // Ids start from the tick count shifted right by 10 (about 102 microseconds per unit),
        // truncated to int, and grow by one per notification, so none repeats in the process.
        var request = new NotificationRequest
        {
            NotificationId = Interlocked.Increment(ref _lastNotificationId),
            Title = title,
            Subtitle = subtitle,
            Description = message,
            Group = group,
            BadgeNumber = 1,
            ReturningData = returningData,
            Schedule = { NotifyTime = startTime },
            Android =
            {
                IconSmallName = { ResourceName = "ic_notification" },
                IsGroupSummary = true,
                Priority = AndroidOption.AndroidPriority.High
            }
        };
        return _notificationService.Show(request);
    }

    #endregion
}
