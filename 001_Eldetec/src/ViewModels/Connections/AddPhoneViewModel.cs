/*
 * Collects a country and a digits-only phone number, validates them, asks the SMS service for a
 * code and then opens the confirmation screen. The validated number and the calling screen's name
 * go along as query parameters. The country arrives as a Country message from CountryPopup, and
 * this view model listens for it only between appearing and disappearing. The Phone setter cleans
 * its own input by assigning itself again. BackAsync returns to the account settings page by a
 * separate route when that page opened this one.
 */
using Microsoft.Maui.ApplicationModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Eldetec.Controls;
using Eldetec.Models.Data;
using Eldetec.Pages.Popup;
using Eldetec.Resources.Strings;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Eldetec.Services.Sms;
using Eldetec.Utilities.Constants;
using Eldetec.Utilities.Enums;
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.UserProfile;
using Microsoft.Maui.Devices;
using PhoneNumbers;
using RGPopup.Maui.Services;
using System.Text.RegularExpressions;

namespace Eldetec.ViewModels.Connections;

[QueryProperty(nameof(Screen), nameof(Screen))]
public partial class AddPhoneViewModel : BaseViewModel, IRecipient<Country>
{
    #region Const
    /// <summary>
    /// Names the query parameter that forwards Screen to ConfirmPhoneViewModel. It matches the
    /// "Screen" name used by the QueryProperty attribute.
    /// </summary>
    public const string ScreenKey = "Screen";
    #endregion

    #region Fields
    /// <summary>
    /// Set by shell navigation through the Screen query property. It decides both the back route
    /// and the value passed on to the confirmation screen.
    /// </summary>
    private string _screen;
    #endregion

    #region Properties
    private readonly ISmsService _sms;
    private readonly IBrowser _browser;
    private readonly IDeviceInfo _deviceInfo;
    /// <summary>
    /// Register&lt;Country&gt;(this) works through this class's IRecipient&lt;Country&gt;
    /// implementation, so each received message is passed to Receive.
    /// </summary>
    private readonly WeakReferenceMessenger _messenger;

    public string Screen
    {
        get => _screen;
        set
        {
            if (string.Equals(_screen, value, StringComparison.Ordinal))
                return;

            _screen = value;
            OnPropertyChanged(nameof(Screen));
        }
    }

    private string _phone;
    public string Phone
    {
        get => _phone;
        set
        {
            if (string.Equals(_phone, value, StringComparison.Ordinal))
                return;

            // Calls itself again through OnPhoneChanged. For input "(555) 12-34", the outer set
            // stores it, the nested set stores "5551234", and a third set finds an equal value and
            // stops. Both PropertyChanged notifications therefore report the digits-only value.
            var oldValue = Phone;
            _phone = value;
            var newValue = Phone;

            OnPhoneChanged(oldValue, newValue);
            OnPropertyChanged(nameof(Phone));
        }
    }

    private string _phoneError;
    public string PhoneError
    {
        get => _phoneError;
        set
        {
            if (string.Equals(_phoneError, value, StringComparison.Ordinal))
                return;

            _phoneError = value;
            OnPropertyChanged(nameof(PhoneError));
        }
    }

    private bool _hasPhoneError;
    public bool HasPhoneError
    {
        get => _hasPhoneError;
        set
        {
            if (_hasPhoneError == value)
                return;

            _hasPhoneError = value;
            OnPropertyChanged(nameof(HasPhoneError));
        }
    }

    private PickerItem _location;
    public PickerItem Location
    {
        get => _location;
        set
        {
            // The static Equals also handles null on either side. Whether two PickerItems count as
            // equal depends on PickerItem's own equality.
            if (Equals(_location, value))
                return;

            var oldValue = Location;
            _location = value;
            var newValue = Location;

            // Changing the country clears any phone error, since the same digits may be valid
            // under another country code.
            OnLocationChanged(oldValue, newValue);
            OnPropertyChanged(nameof(Location));
        }
    }

    private bool _hasLocationError;
    public bool HasLocationError
    {
        get => _hasLocationError;
        set
        {
            if (_hasLocationError == value)
                return;

            _hasLocationError = value;
            OnPropertyChanged(nameof(HasLocationError));
        }
    }
    #endregion

    #region Constructors
    public AddPhoneViewModel(ICacheService cache,
        IDialogService dialog,
        ILoadingService loading,
        ILoggingService logging,
        IPlatformService platform,
        INavigationService navigation,
        ILocalNotificationService localNotification,
        ISmsService sms,
        IBrowser browser,
        IDeviceInfo deviceInfo,
        WeakReferenceMessenger messenger)
        : base(cache, dialog, loading, logging, platform, navigation, localNotification)
    {
        _sms = sms;
        _browser = browser;
        _deviceInfo = deviceInfo;
        _messenger = messenger;
    }
    #endregion

    #region Methods
    public override Task InitAsync()
    {
        // Cream200 is used off iOS. BackAsync restores the black bar.
        _platform.SetStatusBarStyle(_deviceInfo.Platform == DevicePlatform.iOS
             ? AppConstants.Transparent : AppConstants.Cream200, true);
        return base.InitAsync();
    }

    public override void OnAppearing()
    {
        base.OnAppearing();

        // The registration check is needed because the toolkit messenger throws when a recipient
        // registers twice for the same message type, and OnAppearing can run several times.
        if (!_messenger.IsRegistered<Country>(this))
            _messenger.Register<Country>(this);
    }

    public override void OnDissappearing()
    {
        // Stops country messages from changing this page while another page is showing.
        _messenger.Unregister<Country>(this);
        base.OnDissappearing();
    }

    public override async Task BackAsync()
    {
        _platform.SetStatusBarStyle(AppConstants.Black, false);

        // When opened from account settings, it pops two levels and then pushes a fresh
        // EditAccountSettingsViewModel, both without animation. Every other caller uses the normal
        // back navigation.
        if (Screen == nameof(EditAccountSettingsViewModel))
        {
            await _navigation.GoToAsync("../..", false);
            await _navigation.GoToAsync(nameof(EditAccountSettingsViewModel), false);
        }
        else
            await base.BackAsync();
    }

    /// <summary>
    /// Method to show the terms of service in the browser
    /// </summary>
    [RelayCommand]
    private Task TermsOfServiceAsync() => _browser.OpenAsync("https://www.app.example/terms-and-conditions", BrowserLaunchMode.External);

    /// <summary>
    /// Method to show the privacy policy in th browser
    /// </summary>
    [RelayCommand]
    private Task PrivacyPolicyAsync() => _browser.OpenAsync("https://www.app.example/privacy-policy", BrowserLaunchMode.External);

    /// <summary>
    /// Method to validate and send an SMS OTP code for connection
    /// </summary>
    [RelayCommand]
    private async Task AddPhoneAsync()
    {
        // Both flags are set before the early return, so location and phone errors show together.
        // PhoneError is assigned even when there is no error, and HasPhoneError decides whether it
        // applies. An empty phone gets the "required" message, while "123" (under 4 digits) gets
        // the invalid-number message.
        HasLocationError = Location is null;

        HasPhoneError = string.IsNullOrEmpty(Phone) || Phone?.Length < 4;
        PhoneError = string.IsNullOrEmpty(Phone) ? Strings.Error__Your_phone_number_is_required_to_use_Eldetec_Connections : Strings.Error__Invalid_phone_number;
        if (HasPhoneError || HasLocationError)
            return;

        // OnError is handed to GetFromApiAsync as the error handler for this block.
        await GetFromApiAsync(async () =>
        {
            var phoneNumberUtil = PhoneNumberUtil.GetInstance();
            // Parsing uses no default region, so the joined string of country phone code plus
            // digits has to carry the country code itself.
            var phoneNumber = phoneNumberUtil.Parse((Location.Value as Country).PhoneCode + Phone, null);
            // Rebuilds the number from its parsed parts. For example, country code 44 with
            // national number 7911123456 gives "+447911123456".
            var phone = $"+{phoneNumber.CountryCode}{phoneNumber.NationalNumber}";

            var numberValidate = await _sms.ValidatePhoneNumberAsync(phone);
            HasPhoneError = numberValidate.HasError;
            if (HasPhoneError)
            {
                // VoIP numbers get their own message, and every other validation failure gets the
                // generic one.
                PhoneError = numberValidate.PhoneTypeCode == PhoneType.VoIP ? Strings.Error__VOIP_numbers_cannot_be_used : Strings.Error__Invalid_phone_number;
            }
            else
            {
                // The code is requested before navigating, so the confirmation screen opens with a
                // code already sent to the normalized number.
                await _sms.GetCodeByPhone(phone);

                var uriBuilder = new UriBuilder();
                uriBuilder.AppendQueryParameter(ScreenKey, Screen);
                uriBuilder.AppendQueryParameter(nameof(Phone), phone);
                await _navigation.GoToAsync(nameof(ConfirmPhoneViewModel) + uriBuilder.Query, true);
            }
        }, true, OnError, false, true);
    }

    /// <summary>
    /// Method to show the countries popup
    /// </summary>
    [RelayCommand]
    private Task LocationAsync() => PopupNavigation.Instance.PushAsync(new CountryPopup(), true);
    #endregion

    #region Helpers
    /// <summary>
    /// Method called when error is raised
    /// </summary>
    private void OnError(Exception ex)
    {
        // Any failure in the API block, including a parse failure, ends up as the generic
        // invalid-number error.
        PhoneError = Strings.Error__Invalid_phone_number;
        HasPhoneError = true;
    }

    /// <summary>
    /// Method to keep only the digits of the new value
    /// </summary>
    private void OnPhoneChanged(string oldValue, string newValue)
    {
        // Removes every non-digit and turns null into an empty string. Assigning the result back
        // re-enters the setter once more, and it stops there because the value is unchanged.
        newValue = Regex.Replace(newValue ?? string.Empty, "[^0-9]", string.Empty);
        Phone = newValue ?? string.Empty;
    }

    /// <summary>
    /// Method called when a new location is selected
    /// </summary>
    private void OnLocationChanged(PickerItem oldValue, PickerItem newValue)
    {
        HasPhoneError = false;
    }

    /// <summary>
    /// Method called when a new location is sent from CountryPopup
    /// </summary>
    /// <param name="country"></param>
    public void Receive(Country country)
    {
        // A null message is ignored and the current location is kept.
        if (country is null)
            return;

        Location = country.ToPickerItem();
    }
    #endregion
}
