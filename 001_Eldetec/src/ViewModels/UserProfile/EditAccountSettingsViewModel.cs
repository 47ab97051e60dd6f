/*
 * A screen model for editing account details: the name, phone, email, pronoun, and birth date,
 * time and place. InitAsync fills AccountSettingsModel from a saved draft if one exists, and
 * otherwise from the cached user profile, which it keeps in _userProfile as the baseline.
 * SaveAsync validates the fields, sends only the values that differ from that baseline, and
 * refreshes the cache. The cache key "AccountSettingsState" carries the draft across the
 * phone-number screen, and BackAsync deletes it. The messenger registration set up in InitAsync
 * delivers a birth place chosen in the search popup to Receive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Eldetec.Models.Data;
using Eldetec.Models.Request;
using Eldetec.Models.Response;
using Eldetec.Pages.Popup;
using Eldetec.Services.Analytics;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Google;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Eldetec.Services.Profile;
using Eldetec.Utilities.Enums;
using Eldetec.Utilities.Extensions;
using Eldetec.Utilities.Validators;
using Eldetec.ViewModels.Connections;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using RGPopup.Maui.Services;

namespace Eldetec.ViewModels.UserProfile;

public partial class EditAccountSettingsViewModel : BaseViewModel, IRecipient<GooglePlaceAutoCompletePredictionResponse>
{
    private readonly IProfileService _profile;
    private readonly IAnalyticsService _analytics;
    private readonly WeakReferenceMessenger _messenger;
    private readonly IGooglePlacesService _googlePlaces;

    /// <summary>
    /// Profile as cached when the screen opened. SaveAsync compares each edited field against it to
    /// decide what goes in the request.
    /// </summary>
    private EldetecUserModel _userProfile;


    private bool isNameError;
    private bool isEmailError;
    private bool isPhoneError;
    private bool isBirthTimeNull;
    private List<string> pronouns;
    private AccountSettingsModel accountSettingsModel;

    public bool IsNameError { get => isNameError; set { if (isNameError == value) return; isNameError = value; OnPropertyChanged(nameof(IsNameError)); } }

    public bool IsEmailError { get => isEmailError; set { if (isEmailError == value) return; isEmailError = value; OnPropertyChanged(nameof(IsEmailError)); } }

    public bool IsPhoneError { get => isPhoneError; set { if (isPhoneError == value) return; isPhoneError = value; OnPropertyChanged(nameof(IsPhoneError)); } }

    public bool IsBirthTimeNull { get => isBirthTimeNull; set { if (isBirthTimeNull == value) return; isBirthTimeNull = value; OnPropertyChanged(nameof(IsBirthTimeNull)); } }

    public List<string> Pronouns { get => pronouns; set { if (Equals(pronouns, value)) return; pronouns = value; OnPropertyChanged(nameof(Pronouns)); } }

    public AccountSettingsModel AccountSettingsModel { get => accountSettingsModel; set { if (Equals(accountSettingsModel, value)) return; accountSettingsModel = value; OnPropertyChanged(nameof(AccountSettingsModel)); } }

    public EditAccountSettingsViewModel(
        ICacheService cache,
        IDialogService dialog,
        ILoadingService loading,
        ILoggingService logging,
        IPlatformService platform,
        INavigationService navigation,
        ILocalNotificationService localNotification,
        IProfileService profile,
        IAnalyticsService analytics,
        WeakReferenceMessenger messenger,
        IGooglePlacesService googlePlaces
    ) : base(cache, dialog, loading, logging, platform, navigation, localNotification)
    {
        _profile = profile;
        _analytics = analytics;
        _messenger = messenger;
        _googlePlaces = googlePlaces;
        // Holds one description per PronounType value, in the enum's declared order.
        Pronouns = Enum.GetValues(typeof(PronounType)).Cast<PronounType>().Select(x => x.GetDescription()).ToList();
    }

    public override async Task InitAsync()
    {
        _userProfile = await _cache.GetObjectAsync<EldetecUserModel>("UserProfile");

        // A draft exists only if UpdatePhoneAsync saved one before leaving. Restoring it keeps the
        // unsaved edits when the user returns from the phone screen.
        if (await _cache.CheckIfCacheExists("AccountSettingsState"))
        {
            var cacheModel = await _cache.GetObjectAsync<AccountSettingsModel>("AccountSettingsState");

            IsBirthTimeNull = cacheModel.BirthTime == null;

            AccountSettingsModel = cacheModel;
        }
        else
        {
            IsBirthTimeNull = _userProfile?.BirthTime == null;

            AccountSettingsModel = new AccountSettingsModel
            {
                Name = _userProfile?.FirstName,
                PhoneNumber = _userProfile?.PhoneNumber?.FormatPhoneNumber(),
                Email = _userProfile?.Email,
                BirthDate = _userProfile?.BirthDate,
                BirthPlaceId = _userProfile?.PlaceId,
                BirthPlace = _userProfile?.BirthPlace,
                Pronoun = _userProfile?.Pronoun ?? PronounType.Unknown,
            };

            // The profile stores birth time as text. If the parse fails, the out value is
            // TimeSpan.Zero, so the model gets midnight.
            if (_userProfile?.BirthTime is not null)
            {
                TimeSpan.TryParse(_userProfile?.BirthTime, out var birthTime);

                AccountSettingsModel.BirthTime = birthTime;
            }
        }

        // WeakReferenceMessenger throws when the same recipient registers twice for a message
        // type. InitAsync may run again after the draft round trip, so registration is checked
        // first.
        if (!_messenger.IsRegistered<GooglePlaceAutoCompletePredictionResponse>(this))
        {
            _messenger.Register<GooglePlaceAutoCompletePredictionResponse>(this);
        }
    }

    public override async Task BackAsync()
    {
        // Deletes the draft so that the next visit starts again from the cached profile.
        await _cache.InvalidateAsync<AccountSettingsModel>("AccountSettingsState");

        await base.BackAsync();
    }

    public override void OnDissappearing()
    {
        base.OnDissappearing();

        // Pairs with the registration in InitAsync. Without it, place selections from other
        // screens would still land in this model.
        _messenger.Unregister<GooglePlaceAutoCompletePredictionResponse>(this);
    }

    [RelayCommand]
    private async Task UpdatePhoneAsync()
    {
        // Saves the in-progress edits under the key that InitAsync checks, so they survive
        // navigating to the phone screen.
        await _cache.InsertObjectAsync("AccountSettingsState", AccountSettingsModel);

        await _navigation.GoToAsync($"{nameof(AddPhoneViewModel)}?Screen={nameof(EditAccountSettingsViewModel)}");
    }

    [RelayCommand]
    private Task UpdatePasswordAsync() => PopupNavigation.Instance.PushAsync(new ChangePasswordPopupPage(), true);

    [RelayCommand]
    private Task UpdateBirthPlaceAsync() => PopupNavigation.Instance.PushAsync(new PlaceSearchPopupPage(true, ""), true);

    [RelayCommand]
    private Task UpdateBirthTimeAsync(string value)
    {
        return Task.Run(() =>
        {
            // A parseable string sets the time and clears the unknown flag. Null marks the time as
            // unknown. Any other unparseable text leaves both unchanged.
            if (TimeSpan.TryParse(value, out TimeSpan birthTime))
            {
                AccountSettingsModel.BirthTime = birthTime;

                IsBirthTimeNull = false;
            }
            else if (value == null)
            {
                AccountSettingsModel.BirthTime = default;

                IsBirthTimeNull = true;
            }
        });
    }

    [RelayCommand]
    private async Task SaveAsync()
    {
        // All three checks run before the early return, so every invalid field shows its error at
        // once instead of one at a time.
        IsPhoneError = string.IsNullOrEmpty(AccountSettingsModel.PhoneNumber);

        IsEmailError = !EmailValidator.IsValid(AccountSettingsModel?.Email);

        IsNameError = string.IsNullOrEmpty(AccountSettingsModel?.Name);

        if (IsEmailError || IsNameError || IsPhoneError)
        {
            return;
        }
        else
        {
            await GetFromApiAsync(async () =>
            {
                //Check if BirthPlaceId wasn't selected from the Search, try to get by the BirthPlace search
                if (string.IsNullOrEmpty(AccountSettingsModel.BirthPlaceId))
                {
                    var searchByName = await _googlePlaces.SearchLocationByNameAsync(AccountSettingsModel.BirthPlace);

                    var first = searchByName?.AutoCompletePlaces?.ToList().FirstOrDefault();

                    AccountSettingsModel.BirthPlaceId = first?.PlaceId ?? string.Empty;
                }

                // Only the calendar day is kept, with an unspecified kind, so no time-zone shift
                // applies. MinValue is used only when BirthDate is null. In that case a profile
                // that also has no date sends null.
                var datetime = DateTime.MinValue;

                if (AccountSettingsModel?.BirthDate != null)
                {
                    datetime = new DateTime(AccountSettingsModel.BirthDate.Value.Year,
                                            AccountSettingsModel.BirthDate.Value.Month,
                                            AccountSettingsModel.BirthDate.Value.Day);

                    datetime = DateTime.SpecifyKind(datetime, DateTimeKind.Unspecified);
                }

                // Each field is empty or null when it matches the baseline, and carries the new
                // value otherwise. OldEmail and NewEmail are both set only when the email changed.
                var requestModel = new UpdatePersonalInfoRequest
                {
                    Name = AccountSettingsModel?.Name == _userProfile?.FirstName ? string.Empty : AccountSettingsModel?.Name,
                    Pronoun = AccountSettingsModel?.Pronoun == _userProfile?.Pronoun ? null : AccountSettingsModel?.Pronoun,
                    OldEmail = AccountSettingsModel?.Email == _userProfile?.Email ? string.Empty : _userProfile?.Email,
                    NewEmail = AccountSettingsModel?.Email == _userProfile?.Email ? string.Empty : AccountSettingsModel?.Email,

                    EmailHash = AccountSettingsModel?.Email == _userProfile?.Email ? string.Empty : AccountSettingsModel?.Email?.ToLowerInvariant()?.ToSha256Hash(),
                    BirthDate = AccountSettingsModel?.BirthDate == _userProfile?.BirthDate ? null : datetime,
                    BirthTime = AccountSettingsModel?.BirthTime?.ToString() == _userProfile?.BirthTime ? null : AccountSettingsModel?.BirthTime,
                    IsUnknownBirthTime = IsBirthTimeNull != (_userProfile?.BirthTime == null) && IsBirthTimeNull,
                    BirthPlace = AccountSettingsModel?.BirthPlace == _userProfile?.BirthPlace ? string.Empty : AccountSettingsModel?.BirthPlace,
                    BirthPlaceId = AccountSettingsModel?.BirthPlaceId == _userProfile?.PlaceId ? string.Empty : AccountSettingsModel?.BirthPlaceId,
                };

                // When the request counts as empty by IsNullOrEmpty, nothing changed, so the
                // screen just closes without calling the service.
                if (requestModel.IsNullOrEmpty())
                {
                    await BackAsync();

                    return;
                }

                // Set when any birth field changed (date, time, unknown-time flag or place name).
                // The same flag triggers the cache reset below.
                requestModel.KeepSunArchetype = requestModel.BirthTime.HasValue || requestModel.IsUnknownBirthTime || requestModel.BirthDate.HasValue || !string.IsNullOrEmpty(requestModel.BirthPlace);

                var userProfile = await _profile.UpdatePersonalInfoAsync(requestModel);

                if (userProfile != null)
                {
                    if (requestModel.KeepSunArchetype)
                    {
                        //Reset user Weather Notifications settings

                        var collectiveNotifications = await _cache.GetObjectAsync<bool>("CollectiveWeatherNotifications");

                        var personalNotifications = await _cache.GetObjectAsync<bool>("PersonalWeatherNotifications");

                        var longTermEventsNotifications = await _cache.GetObjectAsync<bool>("LongTermTransitsEventsNotifications");

                        var cachedLoginResponse = await _cache.GetObjectAsync<UserLoginResponse>("AccessToken");

                        // Also removes "UserProfile" and the draft. The profile is written back
                        // after this block.
                        await _cache.InvalidateAll();

                        await _cache.InsertObjectAsync("CollectiveWeatherNotifications", collectiveNotifications);

                        await _cache.InsertObjectAsync("PersonalWeatherNotifications", personalNotifications);

                        await _cache.InsertObjectAsync("LongTermTransitsEventsNotifications", longTermEventsNotifications);

                        await _cache.InsertObjectAsync("AccessToken", cachedLoginResponse);

                        _analytics.LogEvent("birth_info_changed", new Dictionary<string, string> {
                            { "birth_date", userProfile?.BirthDate?.ToString() ?? string.Empty},
                            { "birth_time",  userProfile?.BirthTime?.ToString() ?? string.Empty },
                            { "birth_location", userProfile?.BirthPlace?.ToString() ?? string.Empty}
                        });

                        // Every scheduled notification is cancelled. Then only the kinds whose
                        // saved flag is true are scheduled again, and only if notifications are
                        // enabled on the device.
                        await _localNotification.CancelAllNotifications();

                        var isLocalNotificationEnabled = await _localNotification.AreNotificationsEnabled();

                        if (isLocalNotificationEnabled)
                        {
                            if (collectiveNotifications)
                            {
                                await _localNotification.ScheduleNotifications("CollectiveWeatherNotifications");
                            }

                            if (personalNotifications)
                            {
                                await _localNotification.ScheduleNotifications("PersonalWeatherNotifications");
                            }

                            if (longTermEventsNotifications)
                            {
                                await _localNotification.ScheduleNotifications("LongTermTransitsEventsNotifications");
                            }
                        }

                        cachedLoginResponse = null;
                    }

                    // Runs for every successful update, birth-related or not, so the dashboard
                    // reloads and later reads see the profile the server returned.
                    await _cache.InsertObjectAsync("ReloadDashboard", true);

                    await _cache.InsertObjectAsync("UserProfile", userProfile);
                }

                // Runs even when the service returned null, so the screen closes either way.
                await BackAsync();

                userProfile = null;
            }, true, showToastOnError: true);
        }
    }

    public void Receive(GooglePlaceAutoCompletePredictionResponse value)
    {
        // A null message clears both the id and the name. Setting the id here lets SaveAsync skip
        // the search by name.
        AccountSettingsModel.BirthPlaceId = value?.PlaceId;

        AccountSettingsModel.BirthPlace = value?.Description;
    }
}
