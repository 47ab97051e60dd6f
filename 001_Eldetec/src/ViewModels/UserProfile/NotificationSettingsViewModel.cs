/*
 * Drives the notification preferences screen. The constructor builds three toggle rows, and
 * InitAsync then works out premium status from the cached profile and the subscription service and
 * restores each toggle from cached flags. A tap on a row flips it and updates the matching cache
 * key. It then schedules or cancels local notifications under that same key, sends the whole
 * preferences object to the profile service and caches the returned profile. The rows and
 * _notificationPreferences are kept in step as shared state, and rows are found by comparing
 * titles with resource strings, so those titles must stay identical. If the OS has notifications
 * disabled, state is reset to off and taps request permission instead.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using RGPopup.Maui.Services;
using Eldetec.Services.Alert;
using Eldetec.Services.Analytics;
using Eldetec.Services.Subscription;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Eldetec.Services.Profile;
using Eldetec.Models.Data;
using Eldetec.Resources.Strings;
using Eldetec.Utilities.Constants;
using Eldetec.Utilities.Enums;
using Eldetec.ViewModels.UserProfile.Cells;
using Microsoft.Maui.ApplicationModel;
using Eldetec.Pages.Popup;
using Eldetec.Services.Share;
using Eldetec.Utilities.Helpers;
using static Eldetec.Resources.Strings.Strings;

namespace Eldetec.ViewModels.UserProfile;

public partial class NotificationSettingsViewModel : BaseViewModel
{
    readonly IShareService _share;
    readonly IProfileService _profile;
    readonly IAnalyticsService _analytics;
    readonly ISubscriptionService _subscription;

    private ObservableCollection<NotificationCellViewModel> notifications = [];
    public ObservableCollection<NotificationCellViewModel> Notifications
    {
        get => notifications;
        set
        {
            if (object.Equals(notifications, value)) return;
            notifications = value;
            OnPropertyChanged();
        }
    }

    bool isPremium;
    public bool IsPremium
    {
        get => isPremium;
        set
        {
            if (isPremium == value) return;
            isPremium = value;
            OnPropertyChanged();
        }
    }

    private string appVersion;
    public string AppVersion
    {
        get => appVersion;
        set
        {
            if (string.Equals(appVersion, value, StringComparison.Ordinal))
                return;
            appVersion = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// True only when the cached profile flags sneak peek and no subscription is active; it also
    /// grants IsPremium.
    /// </summary>
    private bool isInSneakPeekMode;
    public bool IsInSneakPeekMode
    {
        get => isInSneakPeekMode;
        set
        {
            if (isInSneakPeekMode == value) return;
            isInSneakPeekMode = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Mirrors the toggle rows and is the object sent to the server;
    /// CheckLocalNotificationRegistrationAsync fills it, and it is replaced with a fresh default
    /// instance when notifications are disabled.
    /// </summary>
    private Models.Data.NotificationPreferencesModel _notificationPreferences = new();
    /// <summary>
    /// Read from cache at init and overwritten by the server response after each toggle.
    /// </summary>
    private EldetecUserModel _userProfile;

    public NotificationSettingsViewModel(
        ICacheService cache,
        IDialogService dialog,
        ILoadingService loading,
        ILoggingService logging,
        IPlatformService platform,
        INavigationService navigation,
        ILocalNotificationService localNotification,
        IAppInfo appInfo,
        IShareService share,
        IProfileService profile,
        IAnalyticsService analytics,
        ISubscriptionService subscription
        ) : base(cache, dialog, loading, logging, platform, navigation, localNotification)
    {
        _share = share;
        _profile = profile;
        _analytics = analytics;
        _subscription = subscription;

        // Produces the form v.<version> (<build>) from the platform app info.
        AppVersion = $"v.{appInfo.VersionString} ({appInfo.BuildString})";

        // These titles are the keys later matched in NotificationSelectedAsync and
        // CheckLocalNotificationRegistrationAsync; every row starts unselected until the cached
        // flags are read.
        Notifications.Add(new NotificationCellViewModel(Collective_Weather, e_g___the_Moon_is_in_Aries_or_the_Sun_in_Pisces_for_everybody, "\uF745", false));
        Notifications.Add(new NotificationCellViewModel(Personal_Weather, e_g__The_Moon_is_conjunct_your_natal_Venus, "\uF6C3", false));
        Notifications.Add(new NotificationCellViewModel(Long_Term_Transit_Events, Transit_Event_Reminders, "✨", false));
    }

    public override async Task InitAsync()
    {
        await GetFromApiAsync(async () =>
        {
            _platform.SetStatusBarStyle(AppConstants.Black);
            _userProfile = await _cache.GetObjectAsync<EldetecUserModel>("UserProfile");

            var isSubscribersActive = await _subscription.IsAppSubscriptionActive();
            // Order matters: IsPremium reads IsInSneakPeekMode, so this must be set first. Cached
            // sneak peek true with no active subscription gives IsInSneakPeekMode true and
            // IsPremium true; an active subscription gives IsInSneakPeekMode false and IsPremium
            // true; a null profile counts as no sneak peek.
            IsInSneakPeekMode = _userProfile?.IsInSneakPeekMode is true && isSubscribersActive is false;
            IsPremium = IsInSneakPeekMode || isSubscribersActive;

            // The one-time permission prompt runs before the toggles are restored, and IsPremium
            // must already be set because it gates the long-term transit row.
            await CheckLocalNotificationStatusAsync();
            await CheckLocalNotificationRegistrationAsync();
        });
    }

    #region Commands

    [RelayCommand]
    private async Task NotificationSelectedAsync(NotificationCellViewModel item)
    {
        // Permission is checked on every tap, so with OS notifications off a tap only asks for
        // permission and leaves all toggle state unchanged.
        var hasLocalNotifications = await _localNotification.AreNotificationsEnabled();

        if (hasLocalNotifications)
        {
            await GetFromApiAsync(async () =>
            {
                if (item.Title == Strings.Collective_Weather)
                {
                    item.IsSelected = !item.IsSelected;
                    // Only the collective row is tied to the OneSignal push subscription; the
                    // other rows rely on local notifications alone.
                    if (item.IsSelected)
                    {
                        OneSignalSDK.DotNet.OneSignal.User.PushSubscription.OptIn();
                    }
                    else
                    {
                        OneSignalSDK.DotNet.OneSignal.User.PushSubscription.OptOut();
                    }
                    _notificationPreferences.CollectiveNotification = item.IsSelected;
                    await ChangeNotificationStatusAsync(item.IsSelected, "CollectiveWeatherNotifications");
                }
                else if (item.Title == Strings.Personal_Weather)
                {
                    item.IsSelected = !item.IsSelected;
                    _notificationPreferences.PersonalNotification = item.IsSelected;
                    await ChangeNotificationStatusAsync(item.IsSelected, "PersonalWeatherNotifications");

                }
                else if (item.Title == Long_Term_Transit_Events)
                {
                    // This return leaves only the lambda: for non-premium users the profile update
                    // is skipped, but the analytics event below is still logged.
                    if (!IsPremium) return;
                    item.IsSelected = !item.IsSelected;
                    _notificationPreferences.LongTermTransitNotification = item.IsSelected;
                    await ChangeNotificationStatusAsync(item.IsSelected, "LongTermTransitsEventsNotifications");
                }
                // The full preferences object is sent, not just the changed flag, so every field
                // must already reflect the current state loaded at init.
                // The server's returned profile replaces the cached one so later screens read the
                // updated preferences.
                _userProfile = await _profile.UpdateNotificationPreferencesAsync(_notificationPreferences);
                await _cache.InsertObjectAsync("UserProfile", _userProfile);
            }, showLoadingSpinner: false);
            // Runs after the update attempt and reports all three current preference flags, not
            // just the one that was tapped.
            _analytics.LogEvent("notification_settings_changed", new Dictionary<string, string>
            {
                { "CollectiveWeatherNotifications", AnalyticsHelper.GetReadableBoolean( _notificationPreferences.CollectiveNotification ) },
                { "PersonalWeatherNotifications", AnalyticsHelper.GetReadableBoolean( _notificationPreferences.PersonalNotification ) },
                { "LongTermTransitsEventsNotifications", AnalyticsHelper.GetReadableBoolean( _notificationPreferences.LongTermTransitNotification ) },
            });
        }
        else
        {
            await _localNotification.RequestNotificationPermission();
        }
    }

    [RelayCommand]
    private void Share()
    {
        // The app name is uppercased for the share title; the other texts come from localized
        // resources.
        _share.Share(Strings.Eldetec.ToUpper(), Astrology_for_Self_Discovery, We_all_have_blind_spots__ELDETEC_is_an_astrology_based_guide_for_self_discovery_, "https://store.example/app/astrology-guide");
    }

	/// <summary>
	/// Dismisses the topmost popup before opening the system notification settings page for the
	/// app.
	/// </summary>
	private async Task LaunchSettings()
	{
		await PopupNavigation.Instance.PopAsync();
		await Launcher.OpenAsync("app-settings:root=NOTIFICATIONS_ID");
	}

	/// <summary>
	/// Restores toggle state from per-key cached booleans when notifications are allowed; the
	/// null-forgiving lookups rely on the constructor having added rows with these exact titles.
	/// </summary>
	private async Task CheckLocalNotificationRegistrationAsync()
    {
        await GetFromApiAsync(async () =>
        {
            var hasLocalNotifications = await _localNotification.AreNotificationsEnabled();
            if (hasLocalNotifications)
            {
                var isCollectiveEnabled = await _cache.GetObjectAsync<bool>("CollectiveWeatherNotifications");
                Notifications.FirstOrDefault(x => x.Title == Strings.Collective_Weather)!.IsSelected = isCollectiveEnabled;
                _notificationPreferences.CollectiveNotification = isCollectiveEnabled;

                var isPersonalEnabled = await _cache.GetObjectAsync<bool>("PersonalWeatherNotifications");
                Notifications.FirstOrDefault(x => x.Title == Strings.Personal_Weather)!.IsSelected = isPersonalEnabled;
                _notificationPreferences.PersonalNotification = isPersonalEnabled;

                // Non-premium users have the long-term transit flag forced off in both preferences
                // and cache, and any notifications scheduled under that key are cancelled, so
                // nothing from that category stays pending.
                if (IsPremium)
                {
                    var isLongTermTransitsEnabled = await _cache.GetObjectAsync<bool>("LongTermTransitsEventsNotifications");
                    Notifications.FirstOrDefault(x => x.Title == Long_Term_Transit_Events)!.IsSelected = isLongTermTransitsEnabled;
                    _notificationPreferences.LongTermTransitNotification = isLongTermTransitsEnabled;
                }
                else
                {
                    _notificationPreferences.LongTermTransitNotification = false;
                    await _cache.InsertObjectAsync("LongTermTransitsEventsNotifications", false);

                    await _localNotification.CancelAllNotifications("LongTermTransitsEventsNotifications");
                }
            }
            else
            {
                // With permission off, everything is reset: default preferences, OneSignal push
                // opt-out, every row unselected and all local notifications cancelled. ToList is
                // needed because ForEach is a List method.
                _notificationPreferences = new NotificationPreferencesModel();
                OneSignalSDK.DotNet.OneSignal.User.PushSubscription.OptOut();
                Notifications.ToList().ForEach(x => x.IsSelected = false);
                await _localNotification.CancelAllNotifications();
            }
        }, true, null, false, true);
    }

    /// <summary>
    /// The identifier doubles as the cache key and the local notification group. Enabling writes
    /// the flag before scheduling, while disabling cancels before writing false.
    /// </summary>
    private async Task ChangeNotificationStatusAsync(bool toggleStatus, string identifier)
    {
        if (toggleStatus)
        {
            await _cache.InsertObjectAsync(identifier, true);
            await _localNotification.ScheduleNotifications(identifier);
        }
        else
        {
            await _localNotification.CancelAllNotifications(identifier);
            await _cache.InsertObjectAsync(identifier, false);

        }
    }
    /// <summary>
    /// Requests permission only on the first visit; the flag is written after the request whatever
    /// the user answered, so the prompt does not appear again.
    /// </summary>
    private async Task CheckLocalNotificationStatusAsync()
    {
        var hasSeenPushPopup = await _cache.GetObjectAsync<bool>("HasSeenPushPopup");

        if (!hasSeenPushPopup)
        {
            await _localNotification.RequestNotificationPermission();
            await _cache.InsertObjectAsync("HasSeenPushPopup", true);
        }
    }

    #endregion
}
