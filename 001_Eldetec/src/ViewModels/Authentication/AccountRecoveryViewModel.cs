/*
 * Drives the forgot-password screen. ClickNext trims and checks the typed email locally, and only
 * a well-formed address is sent to the authentication service. The request runs through the base
 * GetFromApiAsync helper, which is also handed OnError. On success the view model shows a
 * confirmation popup and then navigates to the reset page with the email in the route. On failure
 * it sets ErrorText and IsError for the view to show.
 */
using CommunityToolkit.Mvvm.Input;
using Eldetec.Pages.Popup;
using Eldetec.Resources.Strings;
using Eldetec.Services.Authentication;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Eldetec.Utilities.Validators;
using Eldetec.ViewModels.Popup;
using RGPopup.Maui.Pages;
using RGPopup.Maui.Services;

namespace Eldetec.ViewModels.Authentication;

/// <summary>
/// Represents the view model for account recovery.
/// </summary>
public partial class AccountRecoveryViewModel : BaseViewModel
{
    private readonly IAuthenticationService _authentication;
    private string _errorText;
    private bool _isError;
    private string _email;

    #region Mapped Properties

    /// <summary>
    /// Each setter raises PropertyChanged only when the value really changes. Strings are compared
    /// ordinally, so a change in case alone still counts as a change.
    /// </summary>
    public string ErrorText
    {
        get => _errorText;
        set
        {
            if (string.Equals(_errorText, value, StringComparison.Ordinal)) return;
            _errorText = value;
            OnPropertyChanged(nameof(ErrorText));
        }
    }

    public bool IsError
    {
        get => _isError;
        set
        {
            if (_isError == value) return;
            _isError = value;
            OnPropertyChanged(nameof(IsError));
        }
    }

    public string Email
    {
        get => _email;
        set
        {
            if (string.Equals(_email, value, StringComparison.Ordinal)) return;
            _email = value;
            OnPropertyChanged(nameof(Email));
        }
    }

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="AccountRecoveryViewModel"/> class.
    /// </summary>
    /// <param name="cache">The cache service.</param>
    /// <param name="dialog">The dialog service.</param>
    /// <param name="loading">The loading service.</param>
    /// <param name="logging">The logging service.</param>
    /// <param name="platform">The platform service.</param>
    /// <param name="navigation">The navigation service.</param>
    /// <param name="localNotification">The local notification service.</param>
    /// <param name="authentication">The authentication service.</param>
    public AccountRecoveryViewModel(ICacheService cache, IDialogService dialog, ILoadingService loading, ILoggingService logging, IPlatformService platform, INavigationService navigation, ILocalNotificationService localNotification, IAuthenticationService authentication)
        : base(cache, dialog, loading, logging, platform, navigation, localNotification)
    {
        _authentication = authentication;
    }

    [RelayCommand]
    private async Task ClickNext()
    {
        // The trimmed value is written back so the field shows it and the same string is sent to
        // the server. The ?. keeps a null Email as null.
        Email = Email?.Trim();

        // A malformed address stops here with a format message, and no request is made.
        if (!EmailValidator.IsValid(Email))
        {
            IsError = true;
            ErrorText = Strings.InvalidEmailFormat;
            return;
        }

        await GetFromApiAsync(async () =>
        {
            if (await _authentication.ForgotPasswordAsync(Email))
            {
                await ShowSuccessPopup();
                await _navigation.GoToAsync($"ResetPasswordViewModel?email={Uri.EscapeDataString(Email)}", true);
            }
            else
            {
                // A false result from the service gets its own message, separate from the format
                // error above.
                IsError = true;
                ErrorText = Strings.InvalidEmail;
            }
        }, true, OnError, true, false);
    }

    /// <summary>
    /// The popup's view model is built from this view model's own services. The second argument to
    /// PushAsync animates the push.
    /// </summary>
    private Task ShowSuccessPopup()
    {
        var viewmodel = new EldetecPopupViewModel(_cache, _dialog, _loading, _logging, _platform, _navigation, _localNotification)
        {
            TitleText = Strings.Success,
            Message = Strings.PasswordResetMessage,
            ButtonText = Strings.OkThanks,
        };

        return PopupNavigation.Instance.PushAsync(new EldetecPopupPage(viewmodel), true);
    }

    /// <summary>
    /// The email is logged with the exception as context, and it may be null.
    /// </summary>
    private void OnError(Exception exception)
    {
        _logging.Log(exception, new Dictionary<string, string>
        {
            { nameof(Email), Email },
        });
    }
}
