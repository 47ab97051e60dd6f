/*
 * Collects the old, new and confirmation passwords in a popup and checks them locally before
 * sending a change request through the authentication service. The three bound properties notify
 * the view only when the text differs under ordinal comparison. ChangePasswordAsync runs its
 * checks in a fixed order and stops at the first failure with an error toast. When every check
 * passes, it hands an async body to the base class's GetFromApiAsync. After a successful change,
 * that body logs in again with the cached profile's email and the new password, and in both
 * outcomes it ends by popping the popup.
 */
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Eldetec.Models.Data;
using Eldetec.Models.Request;
using Eldetec.Resources.Strings;
using Eldetec.Services.Authentication;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Eldetec.Utilities.Enums;
using RGPopup.Maui.Services;

namespace Eldetec.ViewModels.Popup;

public partial class ChangePasswordPopupViewModel(
    ICacheService cache,
    IDialogService dialog,
    ILoadingService loading,
    ILoggingService logging,
    IPlatformService platform,
    INavigationService navigation,
    ILocalNotificationService localNotification,
    IAuthenticationService authentication) : BaseViewModel(
    cache,
    dialog,
    loading,
    logging,
    platform,
    navigation,
    localNotification)
{
    /// <summary>
    /// Used twice in one successful run: first to change the password, then to log in again with
    /// the new one.
    /// </summary>
    readonly IAuthenticationService _authentication = authentication;
    string oldPassword;
    string newPassword;
    string confirmPassword;

    public string OldPassword
    {
        get => oldPassword;
        set
        {
            // The comparison is ordinal, so a change in case alone, such as "abc" to "ABC", still
            // counts as a new value and notifies the view.
            if (string.Equals(oldPassword, value, StringComparison.Ordinal))
            {
                return;
            }

            oldPassword = value;
            OnPropertyChanged(nameof(OldPassword));
        }
    }

    public string NewPassword
    {
        get => newPassword;
        set
        {
            if (string.Equals(newPassword, value, StringComparison.Ordinal))
            {
                return;
            }

            newPassword = value;
            OnPropertyChanged(nameof(NewPassword));
        }
    }

    public string ConfirmPassword
    {
        get => confirmPassword;
        set
        {
            if (string.Equals(confirmPassword, value, StringComparison.Ordinal))
            {
                return;
            }

            confirmPassword = value;
            OnPropertyChanged(nameof(ConfirmPassword));
        }
    }

    [RelayCommand]
    private Task CloseAsync()
    {
        return PopupNavigation.Instance.PopAsync();
    }

    [RelayCommand]
    private Task ChangePasswordAsync()
    {
        // The checks run in this order, and each one returns a completed task at the first
        // failure, so one attempt shows at most one toast. IsNullOrEmpty lets a password made only
        // of spaces pass.
        if (string.IsNullOrEmpty(OldPassword))
        {
            _dialog.ShowToast(Strings.OldPasswordEmptyToastMessage, ToastType.Error, ToastLength.Long);

            return Task.CompletedTask;
        }

        if (string.IsNullOrEmpty(NewPassword))
        {
            _dialog.ShowToast(Strings.NewPasswordEmptyToastMessage, ToastType.Error, ToastLength.Long);

            return Task.CompletedTask;
        }

        // Length counts UTF-16 characters, so a 7-character password stops here and an 8-character
        // one passes.
        if (NewPassword.Length < 8)
        {
            _dialog.ShowToast("Your new password must be at least 8 characters long", ToastType.Error, ToastLength.Long);

            return Task.CompletedTask;
        }

        // The comparison is ordinal. The confirmation has no emptiness check of its own, because
        // it must equal a new password already known to be non-empty, so a null confirmation fails
        // here.
        if (ConfirmPassword != NewPassword)
        {
            _dialog.ShowToast(
                "Your Passwords do not match.",
                ToastType.Error,
                ToastLength.Long);

            return Task.CompletedTask;
        }

        return GetFromApiAsync(
            async () =>
            {
                // Only the old and new passwords go into the request; the confirmation never
                // leaves this view model.
                var request = new ChangePassworRequest { OldPassword = OldPassword, NewPassword = NewPassword };
                var result = await _authentication.ChangePasswordAsync(request);

                // False means the service reported that the password was not changed; no login is
                // attempted in that case.
                if (result)
                {
                    _dialog.ShowToast(
                        "Password Changed",
                        ToastType.Success,
                        ToastLength.Long);

                    // Logs in again using the email of the profile cached under "UserProfile"
                    // together with the password just set.
                    var profile = await _cache.GetObjectAsync<EldetecUserModel>("UserProfile");
                    await _authentication.LoginAsync(profile.Email, NewPassword);
                }
                else
                {
                    _dialog.ShowToast(
                        "Password Not Changed",
                        ToastType.Error,
                        ToastLength.Long);
                }

                // Reached after either toast, so the popup closes whether or not the change
                // succeeded, unless an earlier await throws.
                await PopupNavigation.Instance.PopAsync();
            });
    }
}
