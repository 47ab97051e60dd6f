/*
 * Connects the MAUI application's startup and lifecycle to push and local notifications, incoming
 * app links and flags kept in the cache service. The constructor stores the injected services,
 * subscribes the remote and local notification tap handlers, initializes the push and app-link
 * SDKs and shows the splash. OnStart and OnResume read and write cache flags and call
 * ScheduleLocalNotifications, which opts push in or out and schedules or cancels each notification
 * category from cached booleans. Incoming links reach OnAppLinksReceived, which caches a pending
 * relationship id or offer code and acts on it at once only when a login token is cached and a
 * dashboard page exists. Tapped notifications become string dictionaries handed to the local
 * notification service on the main thread.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.DependencyInjection;
using Eldetec.Models.Configuration;
using Eldetec.Services.Cache;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Microsoft.Maui.ApplicationModel;
using Plugin.LocalNotification;
using Plugin.LocalNotification.EventArgs;
using System.Text.Json;
using System.Web;

namespace Eldetec;

public partial class App : Application
{
    private readonly AppConfig _appConfig;
    private readonly ICacheService _cache;
    private readonly Services.Profile.IProfileService _profile;
    private readonly Services.Analytics.IAnalyticsService _analytics;
    private readonly INavigationService _navigation;
    private readonly Services.Notification.ILocalNotificationService _localNotification;

    /// <summary>
    /// Set to the App being built in the constructor and null before then.
    /// </summary>
    public static App Instance { get; private set; }

    public static IServiceProvider ServiceProvider { get; set; }

    public static Dictionary<string, string> DeepLinkJson { get; set; }

    /// <summary>
    /// The notification service is used only to subscribe its tap event and is not kept in a field.
    /// </summary>
    public App(AppConfig appConfig, ICacheService cache,
        Services.Profile.IProfileService profile,
        Services.Analytics.IAnalyticsService analytics,
        INavigationService navigation,
        INotificationService notification,
        Services.Notification.ILocalNotificationService localNotification)
    {
        InitializeComponent();
        Instance = this;

        _appConfig = appConfig;
        _cache = cache;
        _profile = profile;
        _analytics = analytics;
        _navigation = navigation;
        _localNotification = localNotification;

        //Notifications from remote server: one signal
        OneSignalSDK.DotNet.OneSignal.Notifications.Clicked += Notifications_Clicked;

        //Local notifications
        notification.NotificationActionTapped += NotificationActionTapped;

        // Crash reports are sent without prompting the user.
        Crashes.NotifyUserConfirmation(UserConfirmation.AlwaysSend);

        OneSignalSDK.DotNet.OneSignal.Initialize(_appConfig.OneSignalConfig.ApiKey);

        // Registers OnDeferredLinkFound as the callback for links the app-link SDK resolves after
        // install, using the key and endpoint from configuration.
        LormeMex.Maui.LormeMex.Instance.SetApiKey(appConfig.AppLinkConfig.ApiKey, OnDeferredLinkFound, appConfig.AppLinkConfig.ApiUrl);

        _navigation.SetSplash();
    }

    private void OnDeferredLinkFound(LormeMex.Maui.Link link)
    {
        // Deferred links reuse the direct link handler; new Uri throws when LongUrl is null or not
        // an absolute URI.
        OnAppLinksReceived(new Uri(link.LongUrl));
    }

    protected override async void OnResume()
    {
        // Work below runs only when the system permission differs from the stored value, for
        // example true now against a stored false after the user enabled notifications in system
        // settings.
        var appAllowsNotifications = await _localNotification.AreNotificationsEnabled();
        var previousState = await _cache.GetObjectAsync<bool>("PreviousNotificationSettingState");

        if (appAllowsNotifications != previousState)
        {
            await _cache.InsertObjectAsync("PreviousNotificationSettingState", appAllowsNotifications);

            var page = _navigation.IsLastPage<ViewModels.UserProfile.NotificationSettingsViewModel>();
            // Refreshes the settings page only when it is the last page, so its toggles match the
            // new state; neither this call nor the rescheduling below is awaited, so OnResume
            // returns before they finish.
            if(page != null)
                page.InitAsync().ConfigureAwait(false);

            ScheduleLocalNotifications().ConfigureAwait(false);
        }
    }

    protected override async void OnStart()
    {
        // One secret string carries both platform keys and turns on both Analytics and Crashes.
        AppCenter.Start($"android={_appConfig.AppCenterConfig.AndroidApiKey};ios={_appConfig.AppCenterConfig.iOSApiKey}",
            typeof(Analytics), typeof(Crashes));


        // While the stored flag reads false, the block below stores true and cancels scheduled
        // notifications with a null category.
        var isFirstUse = await _cache.GetObjectAsync<bool>("OnFirstUse");

        // Drops the cached account settings entry on each start.
        await _cache.InvalidateAsync<Models.Data.AccountSettingsModel>("AccountSettingsState");

        if (!isFirstUse)
        {
            await _cache.InsertObjectAsync("OnFirstUse", true);

            await _localNotification.CancelAllNotifications(null);
        }

        // Both tasks start without being awaited and run concurrently.
        GetTargetAppVersion().ConfigureAwait(false);
        ScheduleLocalNotifications().ConfigureAwait(false);
    }

    /// <summary>
    /// Handles two link shapes: a path starting with /Relationships/request, or any link whose path
    /// and query contain "?code=". For /promo/name?code= X1 the offer code becomes "X1" and the
    /// influencer code "name", the last path segment; a link such as ?ref=1&amp;code=X1 matches
    /// neither branch.
    /// </summary>
    public async void OnAppLinksReceived(Uri uri)
    {
        if (uri?.AbsolutePath?.StartsWith("/Relationships/request") == true)
        {
            var queryParams = HttpUtility.ParseQueryString(uri.Query, System.Text.Encoding.UTF8);
            string? relationshipId = queryParams?.GetValues("relationshipId")?.FirstOrDefault()?.Trim();

            // Stored even when null and before the login check, so it remains in the cache when
            // the immediate check below is skipped.
            await _cache.InsertObjectAsync("PendingConnectionRequestId", relationshipId);

            var dashboard = _navigation.AnyPage<ViewModels.Dashboard.DashboardViewModel>();
            var accessToken = await _cache.GetObjectAsync<Models.Response.UserLoginResponse>("AccessToken");
            // Both a cached access token and a dashboard anywhere in the navigation stack are
            // needed to act now.
            if (!string.IsNullOrEmpty(accessToken?.AccessToken) && dashboard != null)
            {
                await dashboard.CheckPendingConnectionRequestAsync();
            }
        }
        else if (uri?.PathAndQuery?.Contains("?code=") == true)
        {
            var queryParams = HttpUtility.ParseQueryString(uri.Query, System.Text.Encoding.UTF8);
            string? offerCode = queryParams?.GetValues("code")?.FirstOrDefault()?.Trim();

            if (!string.IsNullOrEmpty(offerCode))
            {
                await _cache.InsertObjectAsync("OfferCode", offerCode);

                await _cache.InsertObjectAsync("InfluencerCode", uri.Segments.LastOrDefault());

                var accessToken = await _cache.GetObjectAsync<Models.Response.UserLoginResponse>("AccessToken");
                var dashboard = _navigation.AnyPage<ViewModels.Dashboard.DashboardViewModel>();
                if (!string.IsNullOrEmpty(accessToken?.AccessToken) && dashboard != null)
                {
                    await dashboard.RedeemOfferCodeAsync();
                }
            }
        }
    }

    private void NotificationActionTapped(NotificationActionEventArgs e)
    {
        // Dismissals are only logged; taps are logged and forwarded.
        if (e.IsDismissed == true)
        {
            _analytics.LogEvent("notification_dismissed");
        }
        else if (e.IsTapped == true)
        {
            _analytics.LogEvent("notification_opened");

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // ReturningData must be a JSON object whose values are all strings, otherwise
                // JsonSerializer throws inside this main-thread callback.
                var keyValuePairs = JsonSerializer.Deserialize<Dictionary<string, string>>(e.Request.ReturningData);

                await _localNotification.ReceiveNotification(keyValuePairs);
            });
        }
    }

    /// <summary>
    /// Remote push taps are marshalled to the main thread in the same way as local taps.
    /// </summary>
    private void Notifications_Clicked(object? sender, OneSignalSDK.DotNet.Core.Notifications.NotificationClickedEventArgs e)
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            // Every extra-data value becomes a string so tapped remote and local notifications
            // feed ReceiveNotification the same dictionary shape; a push without extra data
            // passes null, which ReceiveNotification takes as no payload.
            var keyValuePairs = e.Notification.AdditionalData?.ToDictionary(k => k.Key, k => k.Value?.ToString() ?? string.Empty);

            await _localNotification.ReceiveNotification(keyValuePairs);
        });
    }

    private async Task ScheduleLocalNotifications()
    {
        // With system permission, push is opted in and each of the three cached category flags
        // schedules or cancels its own category; without it, push is opted out and cancellation is
        // called with a null category.
        var appAllowsNotifications = await _localNotification.AreNotificationsEnabled();

        if (appAllowsNotifications)
        {
            OneSignalSDK.DotNet.OneSignal.User.PushSubscription.OptIn();

            var collectiveWeatherNotifications = await _cache.GetObjectAsync<bool>("CollectiveWeatherNotifications");
            if (collectiveWeatherNotifications)
            {
                await _localNotification.ScheduleNotifications("CollectiveWeatherNotifications");
            }
            else
            {
                await _localNotification.CancelAllNotifications("CollectiveWeatherNotifications");
            }

            var personalWeatherNotifications = await _cache.GetObjectAsync<bool>("PersonalWeatherNotifications");
            if (personalWeatherNotifications)
            {
                await _localNotification.ScheduleNotifications("PersonalWeatherNotifications");
            }
            else
            {
                await _localNotification.CancelAllNotifications("PersonalWeatherNotifications");
            }

            var longTermTransits = await _cache.GetObjectAsync<bool>("LongTermTransitsEventsNotifications");
            if (longTermTransits)
            {
                await _localNotification.ScheduleNotifications("LongTermTransitsEventsNotifications");
            }
            else
            {
                await _localNotification.CancelAllNotifications("LongTermTransitsEventsNotifications");
            }
        }
        else
        {
            OneSignalSDK.DotNet.OneSignal.User.PushSubscription.OptOut();

            await _localNotification.CancelAllNotifications(null);
        }
    }

    private async Task GetTargetAppVersion()
    {
        // A negative result marks the installed version as off: -1 stores IsVersionOff true and
        // opens the update page after a 500 ms pause, while 0 or more stores false and does
        // nothing else.
        var versionCheck = await _profile.CheckForAppVersion();

        await _cache.InsertObjectAsync("IsVersionOff", versionCheck < 0);

        if (versionCheck < 0)
        {
            await Task.Delay(500);

            await _navigation.GoToAsync(nameof(ViewModels.Shared.AppUpdateViewModel), true);
        }
    }
}
