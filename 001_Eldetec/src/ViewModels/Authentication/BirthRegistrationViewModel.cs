/*
 * Drives the birth-details step of sign-up: first name, birth date, birth place and an optional
 * birth time. Each accepted edit is written into a CurrentIntroStep draft cached under
 * "CurrentIntroStep". LoadBirthInfoAsync restores that draft during InitAsync, so InitAsync must
 * run before any edit that touches _currentStep. Birth place choices arrive as messenger messages
 * handled by Receive, and that subscription lasts from InitAsync until OnDissappearing. Submit
 * validates the fields, sends them to the profile service, caches the returned profile and
 * navigates to the dashboard before dropping the draft.
 */
using System.Globalization;
using System.Reactive.Linq;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Eldetec.Models.Data;
using Eldetec.Models.Request;
using Eldetec.Models.Response;
using Eldetec.Pages.Popup;
using Eldetec.Resources.Strings;
using Eldetec.Services.Alert;
using Eldetec.Services.Analytics;
using Eldetec.Services.Authentication;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Google;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Eldetec.Services.Profile;
using Eldetec.Services.Storage;
using Eldetec.Utilities.Enums;
using Eldetec.ViewModels.Popup;
using RGPopup.Maui.Services;

namespace Eldetec.ViewModels.Authentication;

[QueryProperty(nameof(AstrologyLevelParameter), "astrologyLevel")]
public partial class BirthRegistrationViewModel : AuthenticationViewModelBase, IRecipient<GooglePlaceAutoCompletePredictionResponse>
{
    private string firstName;

    public string FirstName
    {
        get => firstName;
        set
        {
            if (string.Equals(firstName, value, StringComparison.Ordinal))
            {
                return;
            }

            firstName = value;
            OnPropertyChanged();
        }
    }

    private bool isFirstNameError;

    public bool IsFirstNameError
    {
        get => isFirstNameError;
        set
        {
            if (isFirstNameError == value)
            {
                return;
            }

            isFirstNameError = value;
            OnPropertyChanged();
        }
    }

    private string birthday;

    /// <summary>
    /// Unlike the other fields, a changed birthday is saved to the draft at once through
    /// OnBirthdayChanged, which runs before the change notification. An equal string returns early
    /// and causes no cache write.
    /// </summary>
    public string Birthday
    {
        get => birthday;
        set
        {
            if (string.Equals(birthday, value, StringComparison.Ordinal))
            {
                return;
            }

            var oldValue = Birthday;
            birthday = value;
            var newValue = Birthday;
            OnBirthdayChanged(oldValue, newValue);
            OnPropertyChanged();
        }
    }

    private bool isBirthdayError;

    public bool IsBirthdayError
    {
        get => isBirthdayError;
        set
        {
            if (isBirthdayError == value)
            {
                return;
            }

            isBirthdayError = value;
            OnPropertyChanged();
        }
    }

    private string birthPlace;

    public string BirthPlace
    {
        get => birthPlace;
        set
        {
            if (string.Equals(birthPlace, value, StringComparison.Ordinal))
            {
                return;
            }

            birthPlace = value;
            OnPropertyChanged();
        }
    }

    private bool isBirthplaceError;

    public bool IsBirthplaceError
    {
        get => isBirthplaceError;
        set
        {
            if (isBirthplaceError == value)
            {
                return;
            }

            isBirthplaceError = value;
            OnPropertyChanged();
        }
    }

    private TimeSpan? birthTime;

    public TimeSpan? BirthTime
    {
        get => birthTime;
        set
        {
            if (birthTime == value)
            {
                return;
            }

            birthTime = value;
            OnPropertyChanged();
        }
    }

    private bool isBirthTimeError;

    public bool IsBirthTimeError
    {
        get => isBirthTimeError;
        set
        {
            if (isBirthTimeError == value)
            {
                return;
            }

            isBirthTimeError = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Set to true once TimeChanged receives null, meaning the user has no birth time. It starts
    /// false, so Submit requires a BirthTime until that happens.
    /// </summary>
    private bool isBirthTimeNull;

    public bool IsBirthTimeNull
    {
        get => isBirthTimeNull;
        set
        {
            if (isBirthTimeNull == value)
            {
                return;
            }

            isBirthTimeNull = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Filled by name from the "astrologyLevel" navigation query value. If parsing fails, TryParse
    /// leaves the field at the enum's default. The value seeds a new draft and is sent by Submit.
    /// </summary>
    public string AstrologyLevelParameter
    {
        set => Enum.TryParse(value, out _selectedAstrologyLevel);
    }

    private readonly IS3Service _s3;
    private readonly IAnalyticsService _analytics;
    private readonly WeakReferenceMessenger _messenger;
    private readonly IGooglePlacesService _googlePlaces;
    private CurrentIntroStep _currentStep;
    private AstrologyLevel _selectedAstrologyLevel;
    private GooglePlaceAutoCompletePredictionResponse _selectedBirthPlace;

    public BirthRegistrationViewModel(
        ICacheService cache,
        IDialogService dialog,
        ILoadingService loading,
        ILoggingService logging,
        IPlatformService platform,
        INavigationService navigation,
        ILocalNotificationService localNotification,
        IAlertService alert,
        IProfileService profile,
        IAuthenticationService authentication,
        IS3Service s3,
        IAnalyticsService analytics,
        WeakReferenceMessenger messenger,
        IGooglePlacesService googlePlaces)
        : base(cache, dialog, loading, logging, platform, navigation, localNotification, alert, profile, authentication)
    {
        _s3 = s3;
        _analytics = analytics;
        _messenger = messenger;
        _googlePlaces = googlePlaces;
    }

    public override async Task InitAsync()
    {
        await LoadBirthInfoAsync();

        // The check keeps a repeated InitAsync from registering this recipient twice, which the
        // messenger rejects.
        if (!_messenger.IsRegistered<GooglePlaceAutoCompletePredictionResponse>(this))
        {
            _messenger.Register<GooglePlaceAutoCompletePredictionResponse>(this);
        }
    }

    public override void OnDissappearing()
    {
        base.OnDissappearing();
        // After this, selections sent while the page is hidden are not received.
        _messenger.Unregister<GooglePlaceAutoCompletePredictionResponse>(this);
    }

    private async Task LoadBirthInfoAsync()
    {
        // A null result means no draft is cached yet.
        _currentStep = await _cache.GetObject<CurrentIntroStep>("CurrentIntroStep");

        if (_currentStep == null)
        {
            // The new draft is stored straight away, so later per-field writes always have an
            // object to update.
            _currentStep = new CurrentIntroStep();
            _currentStep.BirthRegistrationInfo = new CachedBirthRegistrationInfo();
            _currentStep.SelectedAstrologyLevel = _selectedAstrologyLevel;
            await _cache.InsertObjectAsync("CurrentIntroStep", _currentStep);
        }
        else
        {
            // Only non-empty cached values overwrite the defaults. Setting Birthday here goes
            // through its setter and rewrites the draft with the same value.
            if (!string.IsNullOrEmpty(_currentStep.BirthRegistrationInfo.FirstName))
            {
                FirstName = _currentStep.BirthRegistrationInfo.FirstName;
            }

            if (!string.IsNullOrEmpty(_currentStep.BirthRegistrationInfo.BirthDate))
            {
                Birthday = _currentStep.BirthRegistrationInfo.BirthDate;
            }

            if (!string.IsNullOrEmpty(_currentStep.BirthRegistrationInfo.BirthPlace))
            {
                BirthPlace = _currentStep.BirthRegistrationInfo.BirthPlace;
                // The whole prediction is restored alongside the text, so its PlaceId still
                // reaches the submit request after a restart.
                _selectedBirthPlace = _currentStep.BirthRegistrationInfo.SelectedBirthPlaceInfo;
            }

            if (!string.IsNullOrEmpty(_currentStep.BirthRegistrationInfo.BirthTime))
            {
                // The value was stored by TimeChanged as a TimeSpan string, for example
                // "14:30:00", and parses back to 14 hours 30 minutes.
                TimeSpan.TryParse(_currentStep.BirthRegistrationInfo.BirthTime, out TimeSpan timeSpan);
                IsBirthTimeNull = false;
                BirthTime = timeSpan;
            }
        }
    }

    // When Birthday is changed, update the cache
    private async void OnBirthdayChanged(string oldValue, string newValue)
    {
        // This is async void because a property setter calls it. The error flag clears only after
        // the cache write has completed.
        _currentStep.BirthRegistrationInfo.BirthDate = newValue;
        await _cache.InsertObjectAsync("CurrentIntroStep", _currentStep);
        IsBirthdayError = false;
    }

    [RelayCommand]
    private Task BirthTimeTooltipAsync()
    {
        // Builds the explanation popup from the base class services and pushes it onto the popup
        // stack.
        var popupViewModel = new EldetecPopupViewModel(_cache, _dialog, _loading, _logging, _platform, _navigation, _localNotification)
        {
            TitleText = Strings.Why_all_the_questions_,
            Message = Strings.Your_date_of_birth__birth_time__and_birth_location_are_essential_to_calculate_an_accurate_astrology_chart_for_you__If_you_dont_have_your_exact_birth_time__we_recommend_you_dont_guess__Entering_an_approximate_birth_time_may_give_you_inaccurate_information__Answer_No_for_now__When_you_find_it__you_can_add_it_later_,
            ButtonText = Strings.I_understand
        };

        return PopupNavigation.Instance.PushAsync(new EldetecPopupPage(popupViewModel));
    }

    [RelayCommand]
    private Task BirthTimeTipsAsync()
    {        
        return PopupNavigation.Instance.PushAsync(new BirthTimeTipsPopup());
    }

    [RelayCommand]
    private Task BirthPlaceAsync()
    {        
        // Only opens the search popup. The chosen place is filled in later, when a prediction
        // message reaches Receive.
        return PopupNavigation.Instance.PushAsync(new PlaceSearchPopupPage(true, ""));
    }

    [RelayCommand]
    private async Task FirstNameAsync()
    {
        // The first name is saved to the draft only when this command runs, not on every change as
        // the birthday is.
        _currentStep.BirthRegistrationInfo.FirstName = FirstName;
        await _cache.InsertObjectAsync("CurrentIntroStep", _currentStep);
        IsFirstNameError = false;
    }

    [RelayCommand]
    private async Task Submit()
    {
        // Every check runs before returning, so all invalid fields are flagged together rather
        // than one at a time.
        var isError = false;

        if (string.IsNullOrEmpty(FirstName))
        {
            IsFirstNameError = true;
            isError = true;
        }

        if (string.IsNullOrEmpty(Birthday))
        {
            IsBirthdayError = true;
            isError = true;
        }
        else
        {
            // A value such as "1990-05-14" is 10 characters. Lengths outside 10 to 11 are flagged
            // before any parsing is tried.
            if (Birthday.Length < 10 || Birthday.Length > 11)
            {
                IsBirthdayError = true;
                isError = true;
            }
        }

        if (string.IsNullOrWhiteSpace(BirthPlace))
        {
            IsBirthplaceError = true;
            isError = true;
        }

        // Check if birth time is valid
        if (!IsBirthTimeNull)
        {
            // A birth time is required unless the user has opted out through TimeChanged.
            if (BirthTime == null)
            {
                IsBirthTimeError = true;
                isError = true;
            }
        }
        
        if (isError)
        {
            return;
        }
        
        // Runs only after every field check passed; a birthday that does not parse is flagged
        // and the submit stops here.
        if (!DateTime.TryParse(Birthday, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime bday))
        {
            IsBirthdayError = true;
            return;
        }
        
        await GetFromApiAsync(async () =>
        {
            // Get the city from string selected birth place
            var index = BirthPlace.IndexOf(",");
            // For "Paris, France" the index is 5 and HomeTown becomes "Paris". A place with no
            // comma is sent whole.
            var homeTown = index == -1 ? BirthPlace : BirthPlace?.Substring(0, index);

            // BirthTime.Value cannot be null here, because validation has already rejected a null
            // time while IsBirthTimeNull is false. BirthDate keeps only the calendar date at
            // midnight with Unspecified kind, so "1990-05-14" becomes 1990-05-14 00:00:00. PlaceId
            // is null when no prediction object is held.
            var request = new UpdateBirthInfoRequest
            {
                FirstName = FirstName,
                BirthTime = IsBirthTimeNull ? null : BirthTime.Value.ToString(),
                BirthPlace = BirthPlace,
                HomeTown = homeTown,
                BirthDate = DateTime.SpecifyKind(new DateTime(bday.Year, bday.Month, bday.Day, 0, 0, 0), DateTimeKind.Unspecified),
                AstrologyLevel = _selectedAstrologyLevel,
                PlaceId = _selectedBirthPlace?.PlaceId,
            };

            // If this call throws, none of the following steps run, and the cached draft survives
            // for another attempt.
            var updatedProfile = await _profile.UpdateBirthRegistrationInfoAsync(request);
            await _cache.InsertObjectAsync("UserProfile", updatedProfile);
            _analytics.LogEvent("user_account_creation", new Dictionary<string, string>
            {
                { "step", "Step 3 - Add Birth Information" },
                { "username", updatedProfile.Email }
            });
            // Stores false under "HasSeenPaywall" for the newly registered user.
            await _cache.InsertObjectAsync("HasSeenPaywall", false);
            await _navigation.GoToAsync("DashboardViewModel", true);
            // The draft is invalidated last, only after the profile is saved and navigation has
            // been started.
            await _cache.InvalidateAsync<CurrentIntroStep>("CurrentIntroStep");
        }, true, null, true, true);
    }

    [RelayCommand]
    private async Task TimeChanged(string value)
    {
        // A non-null value is a chosen time and null means "no birth time". Both paths clear the
        // error flag and persist the draft.
        IsBirthTimeError = false;

        if (value != null)
        {
            TimeSpan.TryParse(value, out TimeSpan timeSpan);
            IsBirthTimeNull = false;
            BirthTime = timeSpan;

            // The nullable TimeSpan's string form, such as "14:30:00", is what LoadBirthInfoAsync
            // parses back.
            _currentStep.BirthRegistrationInfo.BirthTime = BirthTime.ToString();
        }
        else
        {
            BirthTime = null;
            IsBirthTimeNull = true;
            _currentStep.BirthRegistrationInfo.BirthTime = null;
        }
        
        await _cache.InsertObjectAsync("CurrentIntroStep", _currentStep);
    }

    public async void Receive(GooglePlaceAutoCompletePredictionResponse value)
    {
        // The message interface returns void, so this handler is async void. It keeps the
        // description for display and the whole prediction for its PlaceId, and clears the error
        // only after the draft is saved.
        _selectedBirthPlace = value;
        BirthPlace = value?.Description;
        _currentStep.BirthRegistrationInfo.BirthPlace = BirthPlace;
        _currentStep.BirthRegistrationInfo.SelectedBirthPlaceInfo = _selectedBirthPlace;
        await _cache.InsertObjectAsync("CurrentIntroStep", _currentStep);
        IsBirthplaceError = false;
    }
}
