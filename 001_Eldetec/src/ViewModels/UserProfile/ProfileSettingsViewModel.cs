/*
 * Backs the profile settings menu. The constructor fills six rows, and a tap on a row is routed by
 * comparing its title with the same resource strings. Depending on the row, this leads to in-app
 * navigation, an external browser page or a confirmed logout. Any exception during that routing is
 * logged and shown as an error toast rather than propagated. Separate commands open the gift
 * subscription screen, an offer-code popup and the system share sheet, and analytics events are
 * logged for the contact and share taps.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Eldetec.Services.Alert;
using Eldetec.Services.Analytics;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Eldetec.Services.Share;
using Eldetec.Resources.Strings;
using Eldetec.Utilities.Constants;
using Eldetec.Utilities.Enums;
using Eldetec.Utilities.Helpers;
using Eldetec.ViewModels.UserProfile.Cells;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;
using Plugin.InAppBilling;
using RGPopup.Maui.Services;
using Eldetec.Pages.Popup;
using Eldetec.ViewModels.Connections;
using Eldetec.ViewModels.Shared;
using Microsoft.Maui.Devices;

namespace Eldetec.ViewModels.UserProfile;

public partial class ProfileSettingsViewModel : BaseViewModel
{
    readonly IBrowser _browser;
    readonly ILauncher _launcher;
    readonly IAlertService _alert;
    readonly IShareService _share;
    readonly IInAppBilling _inAppBilling;
    readonly IAnalyticsService _analytics;

    private ObservableCollection<SettingCellViewModel> settings = [];
    public ObservableCollection<SettingCellViewModel> Settings
    {
        get => settings;
        set
        {
            if (object.Equals(settings, value)) return;
            settings = value;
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

    bool isGiftEnabled;
    public bool IsGiftEnabled
    {
        get => isGiftEnabled;
        set
        {
            if (isGiftEnabled == value) return;
            isGiftEnabled = value;
            OnPropertyChanged();
        }
    }

    public ProfileSettingsViewModel(
        ICacheService cache,
        IDialogService dialog,
        ILoadingService loading,
        ILoggingService logging,
        IPlatformService platform,
        INavigationService navigation,
        ILocalNotificationService localNotification,
        IInAppBilling inAppBilling,
        IBrowser browser,
        IAppInfo appInfo,
        ILauncher launcher,
        IAlertService alert,
        IShareService share,
        IAnalyticsService analytics
        ) : base(cache, dialog, loading, logging, platform, navigation, localNotification)
    {
        _alert = alert;
        _share = share;
        _browser = browser;
        _launcher = launcher;
        _analytics = analytics;
        _inAppBilling = inAppBilling;

        // Produces the same v.<version> (<build>) form as the notification settings screen.
        AppVersion = $"v.{appInfo.VersionString} ({appInfo.BuildString})";

        // Titles here must match the comparisons in SettingSelectedAsync; only the log out row
        // passes false, which hides its disclosure indicator.
        Settings.Add(new SettingCellViewModel(Strings.AccountSettings, "\uF007"));
        Settings.Add(new SettingCellViewModel(Strings.Notification, "\uF0A2"));
        Settings.Add(new SettingCellViewModel(Strings.PrivacyAndData, "\uF023"));
		Settings.Add(new SettingCellViewModel(Strings.TermsAndConditions, "\uF03A"));
		Settings.Add(new SettingCellViewModel(Strings.ContactUs, "\uF095"));
		Settings.Add(new SettingCellViewModel(Strings.LogOut, "\uF08B", false));
    }

    public override async Task InitAsync()
    {
        // Only sets the status bar style; this screen loads no data on entry.
        _platform.SetStatusBarStyle(AppConstants.Black);
    }

    #region Commands
    [RelayCommand]
    private async Task SettingSelectedAsync(SettingCellViewModel item)
    {
        try
        {
            // A title matching none of the branches does nothing.
            if (item.Title == Strings.AccountSettings)
            {
                await _navigation.GoToAsync(nameof(AccountSettingsViewModel));
            }
            else if (item.Title == Strings.Notification)
            {
                await _navigation.GoToAsync(nameof(NotificationSettingsViewModel));
            }
            else if (item.Title == Strings.PrivacyAndData)
            {
                // The privacy and terms pages open in the external browser rather than inside the
                // app.
                await _browser.OpenAsync("https://www.astro-app.example/privacy-policy", BrowserLaunchMode.External);
            }
            else if (item.Title == Strings.TermsAndConditions)
            {
                await _browser.OpenAsync("https://www.astro-app.example/terms-and-conditions", BrowserLaunchMode.External);
            }
            else if (item.Title == Strings.ContactUs)
            {
                _analytics.LogEvent("contact_us_tapped");
                await _navigation.GoToAsync(nameof(SupportViewModel));
            }
            else if (item.Title == Strings.LogOut)
            {
                // Logout runs only after the user confirms in the alert; choosing cancel leaves
                // the session as it is.
                var isPressedLogout = await _alert.ShowConfirmationAsync("Are you sure you want to logout?", Strings.Confirm, Strings.LogOut, Strings.Cancel);
                if (!isPressedLogout)
                    return;
                await LogUserOutAsync(true);
            }
        }
        catch (Exception e)
        {
            // Failures from navigation, the browser or logout are caught here, so a failed tap
            // shows a long error toast instead of escaping the command.
            _logging.Log(e);
            _dialog.ShowToast(e.GetReadableErrorMessage(), ToastType.Error, ToastLength.Long);
        }
    }

    [RelayCommand]
    private async Task GiftAsync()
    {
        // Passes this view model's name as the Screen query parameter to the gift subscription
        // route.
        await _navigation.GoToAsync($"{nameof(GiftSubscriptionViewModel)}?Screen={nameof(ProfileSettingsViewModel)}");
    }

    [RelayCommand]
    private async Task RedeemCode()
    {
        // Shown through the popup navigation stack rather than the navigation service used for
        // pages.
        await PopupNavigation.Instance.PushAsync(new OfferCodePopup());
    }

    [RelayCommand]
    private void Share()
    {
        // The tap is logged before the share sheet opens, so the event is recorded whether or not
        // the user completes the share.
        _analytics.LogEvent("share_eldetec_button_tapped");
        _share.Share(Strings.Eldetec.ToUpper(), Strings.Astrology_for_Self_Discovery, Strings.We_all_have_blind_spots__ELDETEC_is_an_astrology_based_guide_for_self_discovery_, "https://store.example/app/astrology-guide");
    }

    #endregion
}
