/*
 * Drives the form that creates a new connection chart or edits an existing one. Navigation query
 * values set Screen and, as JSON, the connection to edit. InitAsync copies that connection's name
 * and birth date into the form and subscribes to place prediction messages, which Receive turns
 * into BirthPlace. SaveAsync validates every field, then adds or updates the connection through
 * the connections service, flags the dashboard for reload in the cache and calls BackAsync.
 * BackAsync pops a number of levels that depends on Screen and on whether a save happened.
 * OnDissappearing drops the message subscription.
 */
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;
using RGPopup.Maui.Services;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Newtonsoft.Json;
using Eldetec.Controls;
using Eldetec.Models.Request;
using Eldetec.Models.Response;
using Eldetec.Pages;
using Eldetec.Pages.Popup;
using Eldetec.Services.Connection;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Platform;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Cache;
using Eldetec.Utilities.Constants;
using Eldetec.Utilities.Enums;
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Dashboard;
using Eldetec.ViewModels.Subscriptions;

namespace Eldetec.ViewModels.Connections;

[QueryProperty(nameof(Screen), ScreenKey)]
[QueryProperty(nameof(ConnectionParam), ConnectionKey)]
public partial class AddChartViewModel : BaseViewModel, IRecipient<GooglePlaceAutoCompletePredictionResponse>
{
    #region Read only Fields

    /// <summary>
    /// Query key under which navigation passes Screen, the name of the view model the user came
    /// from; BackAsync chooses its pop depth and status bar style from it.
    /// </summary>
    public const string ScreenKey = "Screen";
    private string screen;

    /// <summary>
    /// Query key for ConnectionParam. _connection holds the deserialized connection and stays null
    /// for a new chart; a non-empty Id makes SaveAsync update instead of add.
    /// </summary>
    public const string ConnectionKey = "ConnectionParam";
    protected ConnectionRequest _connection;
    
    /// <summary>
    /// Set only after a successful save (in EditChartViewModel also after a delete); BackAsync uses
    /// it to pop one extra level past the pages that led here.
    /// </summary>
    protected bool _isAdded;

    private readonly IBrowser _browser;
    private readonly IDeviceInfo _deviceInfo;
    private readonly IConnectionsService _connections;
    private readonly WeakReferenceMessenger _messenger;

    #endregion

    #region Properties

    public string Screen
    {
        get => screen;
        set
        {
            // Ordinal comparison skips the change notification when the same text is set again;
            // the other properties follow the same pattern with their own equality check.
            if (string.Equals(screen, value, StringComparison.Ordinal)) return;
            screen = value;
            OnPropertyChanged(nameof(Screen));
        }
    }

    public string ConnectionParam
    {
        // Set-only: the value is JSON for a ConnectionRequest. Null or empty text is ignored, so
        // any earlier _connection stays in place.
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            _connection = JsonConvert.DeserializeObject<ConnectionRequest>(value);
        }
    }

    private string name;
    public string Name
    {
        get => name;
        set
        {
            if (string.Equals(name, value, StringComparison.Ordinal)) return;
            name = value;
            OnPropertyChanged(nameof(Name));
        }
    }

    private bool hasNameError;
    public bool HasNameError
    {
        get => hasNameError;
        set
        {
            if (hasNameError == value) return;
            hasNameError = value;
            OnPropertyChanged(nameof(HasNameError));
        }
    }

    private TimeSpan? birthTime;
    public TimeSpan? BirthTime
    {
        get => birthTime;
        set
        {
            if (birthTime == value) return;
            birthTime = value;
            OnPropertyChanged(nameof(BirthTime));
        }
    }

    /// <summary>
    /// True when the user marks the birth time as unknown; SaveAsync then skips the time check and
    /// sends a null time.
    /// </summary>
    private bool isBirthTimeNull;
    public bool IsBirthTimeNull
    {
        get => isBirthTimeNull;
        set
        {
            if (isBirthTimeNull == value) return;
            isBirthTimeNull = value;
            OnPropertyChanged(nameof(IsBirthTimeNull));           
        }
    }

    private bool hasBirthTimeError;
    public bool HasBirthTimeError
    {
        get => hasBirthTimeError;
        set
        {
            if (hasBirthTimeError == value) return;
            hasBirthTimeError = value;
            OnPropertyChanged(nameof(HasBirthTimeError));
        }
    }

    private DateTime? birthDate;
    public DateTime? BirthDate
    {
        get => birthDate;
        set
        {
            if (birthDate == value) return;
            birthDate = value;
            OnPropertyChanged(nameof(BirthDate));
        }
    }

    private bool hasBirthDateError;
    public bool HasBirthDateError
    {
        get => hasBirthDateError;
        set
        {
            if (hasBirthDateError == value) return;
            hasBirthDateError = value;
            OnPropertyChanged(nameof(HasBirthDateError));
        }
    }

    private PickerItem? birthPlace;
    public PickerItem? BirthPlace
    {
        get => birthPlace;
        set
        {
            if (Equals(birthPlace, value)) return;
            birthPlace = value;
            OnPropertyChanged(nameof(BirthPlaceCommand));
            OnPropertyChanged(nameof(BirthPlace));
        }
    }

    private bool hasBirthPlaceError;
    public bool HasBirthPlaceError
    {
        get => hasBirthPlaceError;
        set
        {
            if (hasBirthPlaceError == value) return;
            hasBirthPlaceError = value;
            OnPropertyChanged(nameof(HasBirthPlaceError));
        }
    }

    private PickerItem? pronoun;
    public PickerItem? Pronoun
    {
        get => pronoun;
        set
        {
            if (Equals(pronoun, value)) return;
            pronoun = value;
            OnPropertyChanged(nameof(Pronoun));
        }
    }

    private bool hasPronounError;
    public bool HasPronounError
    {
        get => hasPronounError;
        set
        {
            if (hasPronounError == value) return;
            hasPronounError = value;
            OnPropertyChanged(nameof(HasPronounError));
        }
    }

    private List<PickerItem>? pronouns;
    public List<PickerItem>? Pronouns
    {
        get => pronouns;
        set
        {
            if (Equals(pronouns, value)) return;
            pronouns = value;
            OnPropertyChanged(nameof(Pronouns));
        }
    }

    #endregion

    #region Constructor

    public AddChartViewModel(ICacheService cache, IDialogService dialog, ILoadingService loading, ILoggingService logging, IPlatformService platform, INavigationService navigation, ILocalNotificationService localNotification, IBrowser browser, IDeviceInfo deviceInfo, IConnectionsService connections, WeakReferenceMessenger messenger) : base(cache, dialog, loading, logging, platform, navigation, localNotification)
    {
        _browser = browser;
        _messenger = messenger;
        _deviceInfo = deviceInfo;
        _connections = connections;
        // Builds one picker item per PronounType value, in the enum's declared order, titled by
        // its description and carrying the enum value that SaveAsync casts back.
        Pronouns = Enum.GetValues(typeof(PronounType)).Cast<PronounType>().Select(x => new PickerItem(x.GetDescription(), x)).ToList();
    }

    #endregion

    #region Override Methods

    public override Task InitAsync()
    {
        // Only first name and birth date are taken from the passed connection; pronoun, place and
        // time are not filled from it. With no connection, both become null.
        Name = _connection?.FirstName;
        BirthDate = _connection?.BirthDate;
        _platform.SetStatusBarStyle(_deviceInfo.Platform == DevicePlatform.iOS ? AppConstants.Transparent : AppConstants.Blue100, true);
        // The IsRegistered check keeps InitAsync from registering this recipient twice for the
        // same message type, which the messenger rejects with an exception.
        if (!_messenger.IsRegistered<GooglePlaceAutoCompletePredictionResponse>(this)) _messenger.Register<GooglePlaceAutoCompletePredictionResponse>(this);
        return base.InitAsync();
    }

    public override Task BackAsync()
    {
        // After a save, the default case pops two levels instead of one; the three named Screen
        // cases pop the same depth either way. The status bar is always reset to black on this
        // path.
        if (_isAdded)
        {
            _platform.SetStatusBarStyle(AppConstants.Black, false);
            return Screen switch
            {
                nameof(ConnectionsTabViewModel) => _navigation.GoToAsync("..", true),
                nameof(ConfirmationInviteViewModel) => _navigation.GoToAsync("../../..", false),
                nameof(ConnectionPaywallViewModel) => _navigation.GoToAsync("../../../..", false),
                _ => _navigation.GoToAsync("../..", false)
            };
        }
        
        // Without a save: for example, Screen = ConfirmationInviteViewModel pops three levels
        // without animation. An unknown or null Screen pops one animated level and restores the
        // transparent (iOS) or blue status bar that InitAsync set.
        switch (Screen)
        {
            case nameof(ConnectionsTabViewModel):
                _platform.SetStatusBarStyle(AppConstants.Black, false);
                return _navigation.GoToAsync("..", true);
            case nameof(ConfirmationInviteViewModel):
                _platform.SetStatusBarStyle(AppConstants.Black, false);
                return _navigation.GoToAsync("../../..", false);
            case nameof(ConnectionPaywallViewModel):
                _platform.SetStatusBarStyle(AppConstants.Black, false);
                return _navigation.GoToAsync("../../../..", false);
            default:
                _platform.SetStatusBarStyle(_deviceInfo.Platform == DevicePlatform.iOS ? AppConstants.Transparent : AppConstants.Blue100, true);
                return _navigation.GoToAsync("..", true);
        }
    }

    public override void OnDissappearing()
    {
        base.OnDissappearing();
        // Pairs with the registration in InitAsync, so place messages sent while the page is
        // hidden no longer change BirthPlace.
        _messenger.Unregister<GooglePlaceAutoCompletePredictionResponse>(this);
    }

    #endregion

    #region Commands

    [RelayCommand]
    private Task BirthTimeTooltipAsync() => PopupNavigation.Instance.PushAsync(new BirthTimeTipsPopup(), true);

    /// <summary>
    /// Opens the place search popup prefilled with the current place title, or with empty text when
    /// no place is chosen.
    /// </summary>
    [RelayCommand]
    private Task BirthPlaceAsync() => PopupNavigation.Instance.PushAsync(new PlaceSearchPopupPage(false, BirthPlace?.Title??string.Empty), true);

    [RelayCommand]
    private Task TermsOfServiceAsync() => _browser.OpenAsync("https://www.app.example/terms-and-conditions", BrowserLaunchMode.External);

    [RelayCommand]
    private Task PrivacyPolicyAsync() => _browser.OpenAsync("https://www.app.example/privacy-policy", BrowserLaunchMode.External);

    [RelayCommand]
    private async Task SaveAsync()
    {
        // Every flag is computed before the early return, so all invalid fields show their errors
        // together rather than one at a time.
        HasPronounError = Pronoun == null;
        HasBirthDateError = !BirthDate.HasValue;
        HasBirthPlaceError = BirthPlace == null;
        HasNameError = string.IsNullOrWhiteSpace(Name);
        // Birth time is required only when it is not marked unknown: IsBirthTimeNull false with no
        // BirthTime gives an error, while IsBirthTimeNull true never does.
        HasBirthTimeError = !IsBirthTimeNull && !BirthTime.HasValue;
        if (HasNameError || HasBirthDateError || HasBirthPlaceError || HasPronounError || HasBirthTimeError) return;
        await GetFromApiAsync(async () =>
        {
            // A missing connection, or one whose Id is null or empty, counts as new and goes to
            // AddConnectionAsync; otherwise the existing request is changed through Update and
            // sent as an update.
            if (string.IsNullOrEmpty(_connection?.Id))
            {
                // The casts rely on the validation above: Pronoun carries a PronounType and
                // BirthPlace carries the place prediction that Receive stored.
                await _connections.AddConnectionAsync(new(Name, (PronounType)Pronoun.Value, BirthDate.Value, (GooglePlaceAutoCompletePredictionResponse)BirthPlace.Value, IsBirthTimeNull ? null : BirthTime));
            }
            else
            {
                await _connections.UpdateConnectionAsync(_connection.Update(Name, (PronounType)Pronoun.Value, BirthDate.Value, (GooglePlaceAutoCompletePredictionResponse)BirthPlace.Value, IsBirthTimeNull ? null : BirthTime));
            }
            // Marks the dashboard for reload through the cache. _isAdded is set only after the
            // service call and the cache write complete without throwing, so BackAsync then takes
            // the post-save pop depths.
            await _cache.InsertObjectAsync("ReloadDashboard", true);
            _isAdded = true;
            await BackAsync();
        }, true, null, true, true);
    }

    #endregion

    #region Process Message

    public void Receive(GooglePlaceAutoCompletePredictionResponse value)
    {
        // Wraps the prediction as a picker item titled by its Description; a null message yields
        // an item whose title and value are both null.
        BirthPlace = new(value?.Description, value);
    }

    #endregion
}
