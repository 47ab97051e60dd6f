/*
 * Holds the login sequence shared by authentication view models. It logs in and fetches the user
 * profile. It then syncs the three notification flags between the local cache and the server,
 * stores the profile, and picks the next route. Navigation is left to the caller through
 * navigationAction, which gets a route name and an optional single query key and value.
 */
using Eldetec.Models.Data;
using Eldetec.Services.Alert;
using Eldetec.Services.Authentication;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Eldetec.Services.Profile;

namespace Eldetec.ViewModels.Authentication;

public abstract class AuthenticationViewModelBase : BaseViewModel
{
    /// <summary>
    /// These are protected so derived login screens can use the same services.
    /// </summary>
    protected readonly IAuthenticationService _authentication;
    protected readonly IProfileService _profile;
    protected readonly IAlertService _alert;

    protected AuthenticationViewModelBase(
        ICacheService cache,
        IDialogService dialog,
        ILoadingService loading,
        ILoggingService logging,
        IPlatformService platform,
        INavigationService navigation,
        ILocalNotificationService localNotification,
        IAlertService alert,
        IProfileService profile,
        IAuthenticationService authentication)
        : base(cache, dialog, loading, logging, platform, navigation, localNotification)
    {
        _alert = alert;
        _profile = profile;
        _authentication = authentication;
    }

    /// <summary>
    /// This throws a plain Exception when login gives no response or no access token, so callers
    /// must catch it. navigationAction may be null, and then nothing navigates.
    /// </summary>
    protected async Task LoginProcessAsync(string email, string password, Func<string, Tuple<string, string>, Task> navigationAction)
    {
        var response = await _authentication.LoginAsync(email, password);
        if (response == null || string.IsNullOrEmpty(response.AccessToken))
            throw new Exception();

        // Fetch profile and notification preferences
        var userProfile = await _profile.GetUserProfileAsync();
        // Server preferences win when they exist and overwrite the cached flags. When there are
        // none, the cached flags are sent to the server instead, and the profile returned by that
        // update replaces userProfile.
        if (userProfile.NotificationPreferences == null)
        {
            // Fetch notification settings
            var collectiveWeatherNotifications = await _cache.GetObjectAsync<bool>("CollectiveWeatherNotifications");
            var personalWeatherNotifications = await _cache.GetObjectAsync<bool>("PersonalWeatherNotifications");
            var longTermTransitsEventsNotifications = await _cache.GetObjectAsync<bool>("LongTermTransitsEventsNotifications");

            // NOTE: On first login user doesn't have notification preferences, so we get the current preferences and set it to server.
            await GetFromApiAsync(async () => userProfile = await _profile.UpdateNotificationPreferencesAsync(new NotificationPreferencesModel(collectiveWeatherNotifications, personalWeatherNotifications, longTermTransitsEventsNotifications)), false, null, false, true);
        }
        else
        {
            await _cache.InsertObjectAsync("CollectiveWeatherNotifications", userProfile.NotificationPreferences.CollectiveNotification);
            await _cache.InsertObjectAsync("PersonalWeatherNotifications", userProfile.NotificationPreferences.PersonalNotification);
            await _cache.InsertObjectAsync("LongTermTransitsEventsNotifications", userProfile.NotificationPreferences.LongTermTransitNotification);
        }

        // The profile is cached after the sync, so the stored copy carries whatever preferences
        // the update returned.
        await _cache.InsertObjectAsync("UserProfile", userProfile);

        // The profile counts as complete only with a first name, a home town and a birth date that
        // is neither null nor DateTime.MinValue. A complete profile goes straight to the
        // dashboard.
        if (!string.IsNullOrEmpty(userProfile?.FirstName) && userProfile?.BirthDate != DateTime.MinValue && userProfile?.BirthDate != null && !string.IsNullOrEmpty(userProfile?.HomeTown))
        {
            navigationAction?.Invoke("DashboardViewModel", null);
        }
        else
        {
            // For an incomplete profile, the cached intro progress decides the route. A chosen
            // level above zero resumes birth registration, and otherwise the flow starts at the
            // profile photo step.
            var currentSteps = await _cache.GetObjectAsync<CurrentIntroStep>(nameof(CurrentIntroStep));
            if (currentSteps != null && currentSteps != null && currentSteps.SelectedAstrologyLevel != null &&
                currentSteps.SelectedAstrologyLevel > 0)
            {
                // A level of 2 is passed as ("astrologyLevel", "2").
                var astrologyLevel = (int)(currentSteps?.SelectedAstrologyLevel);
                navigationAction?.Invoke("BirthRegistrationViewModel", new Tuple<string, string>("astrologyLevel", astrologyLevel.ToString()));
            }
            else
            {
                navigationAction?.Invoke("ProfilePhotoRegistrationViewModel", null);
            }
        }
    }
}
