/*
 * Drives the phone-confirmation screen. A phone number and an originating screen name arrive as
 * query parameters, and SendCodeAsync asks the SMS service to send a code. Typing into Code
 * reduces the text to digits and starts verification as soon as four digits are present. A
 * successful check saves the phone to the profile, refreshes the cached profile and any cached
 * account settings, and then opens a confirmation popup that receives Screen. Screen also decides
 * how far CloseAsync navigates back, and the status bar is styled on entry and on return and reset
 * to black on close.
 */
using CommunityToolkit.Mvvm.Input;
using Eldetec.Models.Data;
using Eldetec.Models.Request;
using Eldetec.Pages.Connections;
using Eldetec.Resources.Strings;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Eldetec.Services.Profile;
using Eldetec.Services.Sms;
using Eldetec.Utilities.Constants;
using Eldetec.Utilities.Enums;
using Eldetec.Utilities.Exceptions;
using Eldetec.Utilities.Extensions;
using Eldetec.Utilities.Helpers;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using RGPopup.Maui.Services;
using System.Text.RegularExpressions;

namespace Eldetec.ViewModels.Connections;

[QueryProperty(nameof(Phone), PhoneKey)]
[QueryProperty(nameof(Screen), ScreenKey)]
public partial class ConfirmPhoneViewModel : BaseViewModel
{
    #region Variables
    /// <summary>
    /// These are the query keys bound by the QueryProperty attributes above, so a caller navigating
    /// here must use these names to fill Phone and Screen.
    /// </summary>
    public const string PhoneKey = "Phone";
    public const string ScreenKey = "Screen";
    private readonly ISmsService _sms;
    private readonly IBrowser _browser;
    private readonly IDeviceInfo _deviceInfo;
    private readonly IProfileService _profile;
    private string _phone;
    /// <summary>
    /// Holds the name of the screen that opened this flow; it is compared with a route string to
    /// choose the close path and is handed to the confirmation popup.
    /// </summary>
    private string _screen;
    private string _code;
    private string _codeError;
    private bool _hasCodeError;
    #endregion

    #region Strings
    public string Phone
    {
        get => _phone;
        set
        {
            if (string.Equals(_phone, value, StringComparison.Ordinal))
            {
                return;
            }

            _phone = value;
            OnPropertyChanged(nameof(Phone));
        }
    }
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
    public string Code
    {
        get => _code;
        set
        {
            if (string.Equals(_code, value, StringComparison.Ordinal))
            {
                return;
            }

            // OnCodeChanged runs before the change notification and may set Code again to a
            // digits-only value; that nested set raises its own notification, and this outer one
            // then reads the cleaned value as well.
            var oldValue = Code;
            _code = value;
            var newValue = Code;
            OnCodeChanged(oldValue, newValue);
            OnPropertyChanged(nameof(Code));
        }
    }
    public string CodeError
    {
        get => _codeError;
        set
        {
            if (string.Equals(_codeError, value, StringComparison.Ordinal))
            {
                return;
            }

            _codeError = value;
            OnPropertyChanged(nameof(CodeError));
        }
    }
    #endregion

    #region Booleans
    public bool HasCodeError
    {
        get => _hasCodeError;
        set
        {
            if (_hasCodeError == value)
            {
                return;
            }

            _hasCodeError = value;
            OnPropertyChanged(nameof(HasCodeError));
        }
    }
    #endregion

    #region Constructors
    public ConfirmPhoneViewModel(
        ICacheService cache,
        IDialogService dialog,
        ILoadingService loading,
        ILoggingService logging,
        IPlatformService platform,
        INavigationService navigation,
        ILocalNotificationService localNotification,
        ISmsService sms,
        IBrowser browser,
        IDeviceInfo deviceInfo,
        IProfileService profile) : base(
        cache,
        dialog,
        loading,
        logging,
        platform,
        navigation,
        localNotification)
    {
        _sms = sms;
        _browser = browser;
        _profile = profile;
        _deviceInfo = deviceInfo;
    }
    #endregion

    #region Async functions
    public override Task InitAsync()
    {
        // iOS gets a transparent status bar and other platforms a cream one; BackAsync repeats the
        // same call so the style comes back when the user returns to this page.
        _platform.SetStatusBarStyle(_deviceInfo.Platform == DevicePlatform.iOS ? AppConstants.Transparent : AppConstants.Cream200, true);

        return base.InitAsync();
    }

    public override Task BackAsync()
    {
        _platform.SetStatusBarStyle(_deviceInfo.Platform == DevicePlatform.iOS ? AppConstants.Transparent : AppConstants.Cream200, true);

        return base.BackAsync();
    }
    [RelayCommand]
    private async Task CloseAsync()
    {
        // Sets black with false as the second argument, the reverse of the style set in InitAsync,
        // before navigating away.
        _platform.SetStatusBarStyle(AppConstants.Black, false);

        // When the flow began from account settings, the relative route climbs three levels and
        // the settings route is pushed again; any other origin climbs two levels.
        if (Screen is "EditAccountSettingsViewModel")
        {
            await _navigation.GoToAsync("../../..", false);

            await _navigation.GoToAsync("EditAccountSettingsViewModel", false);
        }
        else
        {
            await _navigation.GoToAsync("../..", false);
        }
    }
    [RelayCommand]
    private Task TermsOfServiceAsync()
    {
        return _browser.OpenAsync("https://www.app.example/terms-and-conditions", BrowserLaunchMode.External);
    }
    [RelayCommand]
    private Task PrivacyPolicyAsync()
    {
        return _browser.OpenAsync("https://www.app.example/privacy-policy", BrowserLaunchMode.External);
    }
    [RelayCommand]
    private Task SendCodeAsync()
    {
        return GetFromApiAsync(async () =>
        {
            var codeResult = await _sms.GetCodeByPhone(Phone);
            if (!codeResult.IsSuccess)
            {
                _dialog.ShowToast(Strings.DefaultErrorMessage, ToastType.Error, ToastLength.Long);
            }
        }, true, null, true, true);
    }
    [RelayCommand]
    private Task VerifyCodeAsync()
    {
        // The message is chosen before validity is known: empty text gives the required message
        // and anything else the invalid one. HasCodeError then decides whether to stop, so "12"
        // yields Invalid_code and true with no request, while "1234" passes on.
        CodeError = string.IsNullOrEmpty(Code) ? Strings.Code_is_required : Strings.Invalid_code;
        HasCodeError = string.IsNullOrEmpty(Code) || Code?.Length < 4;

        if (HasCodeError)
        {
            return Task.CompletedTask;
        }

        return GetFromApiAsync(async () =>
            {
                // After a valid code, the steps run in order: the profile is updated on the server
                // and cached, account settings are patched only if a cached copy exists, and only
                // then is the popup shown.
                var isValidCode = await _sms.VerifyCodeFromPhone(Code);
                if (isValidCode)
                {
                    //Update Profile with phone
                    var userProfile = await _profile.UpdatePersonalInfoAsync(new UpdatePersonalInfoRequest(Phone));
                    await _cache.InsertObjectAsync("UserProfile", userProfile);

                    //Update AccountSettings
                    var hasAccountSettings = await _cache.CheckIfCacheExists("AccountSettingsState");
                    if (hasAccountSettings)
                    {
                        var accountSettings = await _cache.GetObjectAsync<AccountSettingsModel>("AccountSettingsState");
                        accountSettings.PhoneNumber = Phone.FormatPhoneNumber("");
                        await _cache.InsertObjectAsync("AccountSettingsState", accountSettings);
                    }

                    //Open Popup
                    var popup = new ConfirmationPhonePopup(Screen);
                    await PopupNavigation.Instance.PushAsync(popup, true);
                }
                else
                {
                    // A false result from the verify call is reported as an expired code,
                    // prompting the user to resend.
                    CodeError = Strings.Code_Expired__Re_send_code;
                    HasCodeError = true;
                }
            }, true, OnError, false, true);
    }
    #endregion

    #region Custom functions
    /// <summary>
    /// Turns an exception into a toast; a server error with status 500 is shown as the phone number
    /// already being taken, and any other error as its readable message.
    /// </summary>
    private void OnError(Exception ex)
    {
        var strError = ExceptionHelper.GetReadableErrorMessage(ex);

        if (ex is ServerException serverException && serverException.StatusCode == System.Net.HttpStatusCode.InternalServerError)
        {
            strError = Strings.The_entered_phone_number_is_already_taken__Please_choose_another_or_reach_out_to_the_Eldetec_team_;
        }

        _dialog.ShowToast(strError, ToastType.Error, ToastLength.Long);
    }

    private void OnCodeChanged(string oldValue, string newValue)
    {
        // Strips every non-digit and treats null as empty, so "12-34" becomes "1234".
        newValue = Regex.Replace(newValue ?? string.Empty, "[^0-9]", string.Empty);
        // Exactly four digits triggers verification at once without awaiting it. Code is first
        // set to the cleaned digits, so VerifyCodeAsync sends digits only.
        if (newValue.Length == 4)
        {
            // If cleaning changed the text, Code is set to the digits and this method runs again
            // from the setter with Code already matching, and that inner call starts verification.
            // The outer call then returns so verification does not start twice.
            if (!string.Equals(Code, newValue, StringComparison.Ordinal))
            {
                Code = newValue;
                return;
            }

            VerifyCodeAsync().ConfigureAwait(false);
        }
        else
        {
            // Fewer or more than four digits: store the cleaned value, which does nothing if it is
            // already clean, and clear HasCodeError so a partial code is not flagged until
            // verification runs.
            Code = newValue;
            CodeError = string.IsNullOrEmpty(Code) ? Strings.Code_is_required : Strings.Invalid_code;
            HasCodeError = false;
        }
    }
    #endregion
}
