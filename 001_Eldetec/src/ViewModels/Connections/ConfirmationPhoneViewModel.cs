/*
 * Backs the popup shown after a phone number is confirmed. BackAsync closes the popup first, then
 * leaves the confirmation flow by one of the same two routes that ConfirmPhoneViewModel's close
 * uses, chosen by Screen. It resets the status bar to black last.
 */
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Eldetec.Utilities.Constants;
using RGPopup.Maui.Services;

namespace Eldetec.ViewModels.Connections;

public class ConfirmationPhoneViewModel : BaseViewModel
{
    /// <summary>
    /// Holds the origin screen name passed on from the confirm page; only a match with the account
    /// settings route changes the navigation.
    /// </summary>
    private string _screen;

    public string Screen
    {
        get => _screen;
        set
        {
            if (string.Equals(_screen, value, StringComparison.Ordinal))
            {
                return;
            }

            _screen = value;
            OnPropertyChanged(nameof(Screen));
        }
    }

    public ConfirmationPhoneViewModel(
        ICacheService cache,
        IDialogService dialog,
        ILoadingService loading,
        ILoggingService logging,
        IPlatformService platform,
        INavigationService navigation,
        ILocalNotificationService localNotification) : base(
        cache,
        dialog,
        loading,
        logging,
        platform,
        navigation,
        localNotification)
    {
    }

    public override async Task BackAsync()
    {
        // The popup is dismissed before the relative routes are applied, so navigation acts on the
        // page stack beneath it.
        await PopupNavigation.Instance.PopAsync(true);

        if (Screen is "EditAccountSettingsViewModel")
        {
            await _navigation.GoToAsync("../../..", false);

            await _navigation.GoToAsync("EditAccountSettingsViewModel", false);
        }
        else
        {
            await _navigation.GoToAsync("../..", false);
        }
        
        _platform.SetStatusBarStyle(AppConstants.Black, false);
    }
}
