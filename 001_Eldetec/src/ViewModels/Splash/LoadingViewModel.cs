/*
 * Decides where the app goes after the splash screen. InitAsync styles the status bar and then
 * runs LoadDefaultViewAsync, which reads the cached login response and intro step, fetches the
 * profile, reconciles notification preferences between server and cache, and registers the user
 * with analytics and push. MainPage is replaced with a new AppShell on every path. Complete
 * profiles then open the dashboard, and incomplete ones are routed into the registration pages of
 * the login flow.
 */
using Eldetec.Models.Response;
using Eldetec.Services.Analytics;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Eldetec.Services.Profile;
using Eldetec.Utilities.Constants;
using Eldetec.Utilities.Enums;
using Eldetec.Utilities.Extensions;

namespace Eldetec.ViewModels.Splash;

public class LoadingViewModel : BaseViewModel
{
    private readonly IProfileService _profile;
    private readonly IAnalyticsService _analytics;

    public LoadingViewModel(ICacheService cache, IDialogService dialog, ILoadingService loading, ILoggingService logging, IPlatformService platform, INavigationService navigation, ILocalNotificationService localNotification, IProfileService profile, IAnalyticsService analytics)
        : base(cache, dialog, loading, logging, platform, navigation, localNotification)
    {
        _profile = profile;
        _analytics = analytics;
    }

    public async override Task InitAsync()
    {
        _platform.SetStatusBarStyle(AppConstants.Transparent, true);
        await LoadDefaultViewAsync();
    }

    private async Task LoadDefaultViewAsync()
    {
        var userLoginResponse = await _cache.GetObjectAsync<UserLoginResponse>("AccessToken");
        var introStep = await _cache.GetObjectAsync<Models.Data.CurrentIntroStep>("CurrentIntroStep");

        // A missing cached entry or an empty AccessToken means there is no session, so the shell
        // is shown with no further navigation.
        if (userLoginResponse == null || string.IsNullOrEmpty(userLoginResponse.AccessToken))
        {
            Application.Current!.MainPage = new AppShell();
        }
        else
        {
            Models.Data.EldetecUserModel profile = null;
            // profile is assigned only inside the callback. If it is still null afterwards, the
            // user gets the plain shell and nothing else runs.
            await GetFromApiAsync(async () =>
            {
                profile = await _profile.GetUserProfileAsync();
            });

            if (profile == null)
            {
                Application.Current!.MainPage = new AppShell();
                return;
            }

            // Errors here are not toasted. When the server has no preferences, the locally cached
            // flags are uploaded, and the returned profile replaces profile and is cached as
            // UserProfile. Otherwise the server's flags overwrite the cached ones. Because profile
            // can be reassigned here, the checks below use ?.
            await GetFromApiAsync(async () =>
            {
                if (profile.NotificationPreferences == null)
                {
                    var collectiveWeatherNotifications = await _cache.GetObjectAsync<bool>("CollectiveWeatherNotifications");
                    var personalWeatherNotifications = await _cache.GetObjectAsync<bool>("PersonalWeatherNotifications");
                    var longTermTransitsEventsNotification = await _cache.GetObjectAsync<bool>("LongTermTransitsEventsNotifications");
                    profile = await _profile.UpdateNotificationPreferencesAsync(new Models.Data.NotificationPreferencesModel(collectiveWeatherNotifications, personalWeatherNotifications, longTermTransitsEventsNotification));
                    await _cache.InsertObjectAsync("UserProfile", profile);
                }
                else
                {
                    await _cache.InsertObjectAsync("CollectiveWeatherNotifications", profile.NotificationPreferences.CollectiveNotification);
                    await _cache.InsertObjectAsync("PersonalWeatherNotifications", profile.NotificationPreferences.PersonalNotification);
                    await _cache.InsertObjectAsync("LongTermTransitsEventsNotifications", profile.NotificationPreferences.LongTermTransitNotification);
                }
            }, showToastOnError: false);

            if (!string.IsNullOrEmpty(profile?.Email))
            {
                _analytics.SetUserId(profile.Email);
                // The push login passes the email as the external id and the result of
                // ToSha256Hash on that same email as the second argument.
                OneSignalSDK.DotNet.OneSignal.Login(profile.Email, profile.Email.ToSha256Hash());
            }

            // The new shell is installed before any GoToAsync call, so the routes below resolve
            // against it.
            Application.Current!.MainPage = new AppShell();

            // The profile counts as incomplete when the first name or home town is empty, or when
            // the birth date is null or DateTime.MinValue.
            if (string.IsNullOrEmpty(profile?.FirstName) || profile?.BirthDate == DateTime.MinValue || profile?.BirthDate == null || string.IsNullOrEmpty(profile?.HomeTown))
            {
                // A stored astrology level above None lets the user resume at birth info entry;
                // otherwise registration starts from the profile photo step.
                if (introStep is not null and { SelectedAstrologyLevel: > AstrologyLevel.None })
                {
                    await this.GoToBirthInfoEntry(introStep.SelectedAstrologyLevel);
                }
                else
                {
                    await this.GoToProfilePhotoRegistration();
                }
            }
            else
            {
                // HasSeenPaywall is reset to false on each start with a complete profile, before
                // the dashboard opens.
                await _cache.InsertObjectAsync("HasSeenPaywall", false);
                await this.GoToMain();
            }
        }
    }

    private Task GoToMain()
    {
        return _navigation.GoToAsync("DashboardViewModel", true);
    }

    private Task GoToLoginFlow()
    {
        // The // prefix makes this an absolute Shell route, so the login flow replaces the current
        // navigation stack instead of being pushed onto it.
        return _navigation.GoToAsync("//LoginFlow", animate: false);
    }

    private async Task GoToProfilePhotoRegistration()
    {
        await this.GoToLoginFlow();
        await _navigation.GoToAsync("ProfilePhotoRegistrationViewModel", animate: false);
    }

    private async Task GoToBirthInfoEntry(AstrologyLevel astrologyLevel)
    {
        await this.GoToLoginFlow();
        await _navigation.GoToAsync("ProfilePhotoRegistrationViewModel", animate: false);
        // The photo page and then the birth page are pushed in order, so the birth page sits above
        // the photo page. The enum is interpolated by its member name into the astrologyLevel
        // query parameter.
        await _navigation.GoToAsync($"BirthRegistrationViewModel?astrologyLevel={astrologyLevel}", animate: false);
    }
}
