/*
 * Runs a four-tab dashboard whose tabs are chosen by index: 0 profile chart, 1 daily (weather), 2
 * transits, 3 connections. Each appearance calls InitAsync, which loads the user profile on the
 * first pass and then runs, in a fixed order, offer redemption, the subscription check, reload
 * handling, loading the current tab, deep-link handling, the paywall and pending connection
 * requests. Several inputs are consumed once: cached offer codes, the pending connection id, the
 * ReloadDashboard flag and App.DeepLinkJson are each read, acted on and then reset. Reloads work
 * by clearing the Initialized flags of this class and of the tab view models, either from the
 * ReloadDashboard flag or from a birth-time message.
 */
using System.Reactive.Linq;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Eldetec.Models.Data;
using Eldetec.Models.Request;
using Eldetec.Models.Response;
using Eldetec.Resources.Strings;
using Eldetec.Services.Alert;
using Eldetec.Services.Analytics;
using Eldetec.Services.Cache;
using Eldetec.Services.Connection;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Eldetec.Services.Profile;
using Eldetec.Services.Subscription;
using Eldetec.Utilities.Constants;
using Eldetec.Utilities.Enums;
using Eldetec.Utilities.Helpers;
using Microsoft.Maui.Devices;
using Microsoft.Maui.ApplicationModel;
 
namespace Eldetec.ViewModels.Dashboard;
 
public partial class DashboardViewModel : BaseViewModel, IRecipient<string>
{
    #region -> Private members ...
 
    private readonly IDeviceInfo _deviceInfo;
    private readonly IProfileService _profile;
    private readonly ISubscriptionService _subscription;
    private readonly IAnalyticsService _analytics;
    private readonly WeakReferenceMessenger _messenger;
    private readonly IConnectionsService _connections;
    private readonly IAlertService _alertService;
 
    /// <summary>
    /// Defaults to 1, so the daily tab is the one shown first.
    /// </summary>
    private int _selectedIndex = 1;
    private WeatherTabViewModel _weatherTabViewModel;
    private MyProfileTabViewModel _myProfileTabViewModel;
    private TransitsTabViewModel _transitsTabViewModel;
    private ConnectionsTabViewModel _connectionsTabViewModel;
 
    /// <summary>
    /// False until the end of the first InitAsync. CheckDashboardStateAsync and Receive can clear
    /// it again to force a reload.
    /// </summary>
    private bool _initialized = false;
    /// <summary>
    /// Set when a deep link targets the TransitReminders panel, and read by CheckPaywallStateAsync
    /// to skip the paywall.
    /// </summary>
    private bool _isTRNotification = false;
 
    private bool _activeSubscription = false;
    private EldetecUserModel _userProfile;
 
    private bool _isPremium;
    private bool _isInSneakPeekMode;
 
    #endregion
 
    #region -> Public properties ...
 
    public int SelectedIndex
    {
        get => _selectedIndex;
        set
        {
            if (_selectedIndex == value) return;
 
            _selectedIndex = value;
            OnPropertyChanged(nameof(SelectedIndex));
        }
    }
 
    public WeatherTabViewModel WeatherTabViewModel
    {
        get => _weatherTabViewModel;
        set
        {
            if (Equals(_weatherTabViewModel, value)) return;
 
            _weatherTabViewModel = value;
            OnPropertyChanged(nameof(SelectedIndexChangedCommand));
            OnPropertyChanged(nameof(WeatherTabViewModel));
        }
    }
 
    public MyProfileTabViewModel MyProfileTabViewModel
    {
        get => _myProfileTabViewModel;
        set
        {
            if (Equals(_myProfileTabViewModel, value)) return;
 
            _myProfileTabViewModel = value;
            OnPropertyChanged(nameof(SelectedIndexChangedCommand));
            OnPropertyChanged(nameof(MyProfileTabViewModel));
        }
    }
 
    public TransitsTabViewModel TransitsTabViewModel
    {
        get => _transitsTabViewModel;
        set
        {
            if (Equals(_transitsTabViewModel, value)) return;
 
            _transitsTabViewModel = value;
            OnPropertyChanged(nameof(SelectedIndexChangedCommand));
            OnPropertyChanged(nameof(TransitsTabViewModel));
        }
    }
 
    public ConnectionsTabViewModel ConnectionsTabViewModel
    {
        get => _connectionsTabViewModel;
        set
        {
            if (Equals(_connectionsTabViewModel, value)) return;
 
            _connectionsTabViewModel = value;
            OnPropertyChanged(nameof(SelectedIndexChangedCommand));
            OnPropertyChanged(nameof(ConnectionsTabViewModel));
        }
    }
 
    public bool IsPremium
    {
        get => _isPremium;
        set
        {
            if (_isPremium == value) return;
 
            _isPremium = value;
            OnPropertyChanged(nameof(IsPremium));
        }
    }
 
    public bool IsInSneakPeekMode
    {
        get => _isInSneakPeekMode;
        set
        {
            if (_isInSneakPeekMode == value) return;
 
            _isInSneakPeekMode = value;
            OnPropertyChanged(nameof(IsInSneakPeekMode));
        }
    }
 
    #endregion
 
    #region -> Constructors ...
 
    public DashboardViewModel(
        IAlertService alertService,
        ICacheService cache, 
        IDialogService dialog,
        ILoadingService loading, 
        ILoggingService logging, 
        IPlatformService platform, 
        INavigationService navigation, 
        ILocalNotificationService localNotification,
        IDeviceInfo deviceInfo,
        IProfileService profile,
        IAnalyticsService analytics,
        ISubscriptionService subscription,
        WeakReferenceMessenger messenger,
        IConnectionsService connectionsService) : base(cache, dialog, loading, logging, platform, 
            navigation, localNotification)
    {
        _alertService = alertService;
        _profile = profile;
        _analytics = analytics;
        _messenger = messenger;
        _deviceInfo = deviceInfo;
        _subscription = subscription;
        _connections = connectionsService;
    }
 
    #endregion
 
    #region -> Public methods ...
 
    /// <summary>
    /// WeatherTabViewModel must already be assigned, because it is used at once. Handing it
    /// TabChanged lets the daily tab switch tabs, and OnDissappearing removes that callback again.
    /// </summary>
    public override async Task InitAsync()
    {
        WeatherTabViewModel.TabChangedAction = TabChanged;
 
        // WeakReferenceMessenger throws if the same recipient registers twice for one message
        // type. This check lets InitAsync run again after OnDissappearing without error.
        if (!_messenger.IsRegistered<string>(this))
        {
            _messenger.Register<string>(this);
        }
 
        _platform.SetStatusBarStyle(AppConstants.Black, false);
 
        // The first pass, or a pass after a reload cleared the flag, resets to the daily tab and
        // refreshes the cached "UserProfile" entry that CheckSubscriptionStateAsync reads next.
        if (!_initialized)
        {
            SelectedIndex = 1;
 
            await GetFromApiAsync(async () =>
            {
                await _cache.GetAndFetchLatest<EldetecUserModel>("UserProfile", _profile.GetUserProfileAsync);
            });
        }
 
        // Order matters. The subscription state must exist before CheckPaywallStateAsync reads
        // IsPremium, and CheckNotificationStateAsync must set _isTRNotification before the paywall
        // check. CheckDashboardStateAsync runs before the tab loads, so a requested reload takes
        // effect in this same pass.
        await RedeemOfferCodeAsync();
        await CheckSubscriptionStateAsync();
        await CheckDashboardStateAsync();
        await SelectedIndexChangedAsync(SelectedIndex);
        await CheckNotificationStateAsync();
        await CheckPaywallStateAsync();
        await CheckPendingConnectionRequestAsync();
 
        // Set last, so CheckPaywallStateAsync still sees false during the first pass.
        _initialized = true;
    }
 
    /// <summary>
    /// Only the tab that is showing is told to disappear. The tab callback and the message
    /// registration are then dropped, so a hidden dashboard neither switches tabs nor reloads on
    /// messages.
    /// </summary>
    public override void OnDissappearing()
    {
        switch (SelectedIndex)
        {
            case 0:
                MyProfileTabViewModel.OnDissappearing();
                break;
            case 1:
                WeatherTabViewModel.OnDissappearing();
                break;
            case 2:
                TransitsTabViewModel.OnDissappearing();
                break;
            case 3:
                ConnectionsTabViewModel.OnDissappearing();
                break;
        }
 
        WeatherTabViewModel.TabChangedAction = null;
        _messenger.Unregister<string>(this);
    }
 
    /// <summary>
    /// Back on the dashboard ends the process with exit code 0 instead of navigating back.
    /// </summary>
    public override bool OnBackButtonPressed()
    {
        Environment.Exit(0);
        return true;
    }
 
    /// <summary>
    /// Prompts only when a stored id points to a connection that is still Pending. A null
    /// connection or any other status does nothing. Accepting confirms it and jumps to tab 3, and
    /// declining deletes it.
    /// </summary>
    public async Task CheckPendingConnectionRequestAsync()
    {
        var relationshipId = await _cache.GetObjectAsync<string>("PendingConnectionRequestId");
 
        if (!string.IsNullOrEmpty(relationshipId))
        {
            try
            {
                var connection = await _connections.GetConnectionAsync(relationshipId);
 
                if (connection?.StatusType == ConnectionStatus.Pending)
                {
                    var confirmed = await _alertService.ShowConfirmationAsync($"{Strings.Accept_connection_requestion_from} {connection.FirstName}", Strings.Connection_Request, Strings.Accept, Strings.Decline);
 
                    if(confirmed)
                    {
                        await _connections.ConfirmConnectionByAppLinkAsync(relationshipId);
                        _dialog.ShowToast(Strings.Connection_Made, ToastType.Success, ToastLength.Long);
                        SelectedIndex = 3;
                        await ConnectionsAsync();
                    }
                    else
                    {
                        await _connections.DeleteConnectionAsync(relationshipId);    
                    }
                }
            }
            catch (Exception e)
            {
                var message = ExceptionHelper.GetReadableErrorMessage(e);
                _dialog.ShowToast(message, ToastType.Error, ToastLength.Long);
            }
            finally
            {
                // The id is cleared whether the request succeeded, failed or was not pending, so
                // the prompt appears at most once for each stored id.
                await _cache.InsertObjectAsync("PendingConnectionRequestId", string.Empty);
            }
        }
    }
 
    /// <summary>
    /// The subscription service reports success with an empty message. Any other text is shown as
    /// an error toast.
    /// </summary>
    public async Task RedeemOfferCodeAsync()
    {
        var offerCode = await _cache.GetObjectAsync<string>("OfferCode");
 
        if (!string.IsNullOrEmpty(offerCode))
        {
            try
            {
                var influencerCode = await _cache.GetObjectAsync<string>("InfluencerCode");
                var message = await _subscription.RedeemOffer(offerCode, influencerCode);
 
                if (string.IsNullOrEmpty(message))
                {
                    // Drops the cached "SubscriptionStatus" entry before asking the subscription
                    // service again. On the first InitAsync pass _userProfile is still unset here,
                    // so sneak peek counts as false until CheckSubscriptionStateAsync runs.
                    await _cache.InvalidateAsync<string>("SubscriptionStatus");
                    _activeSubscription = await _subscription.IsAppSubscriptionActive();
                    IsInSneakPeekMode = (_userProfile?.IsInSneakPeekMode ?? false) && !_activeSubscription;
                    IsPremium = IsInSneakPeekMode || _activeSubscription;
 
                    // Only a dashboard that has already loaded needs the forced reload. On the
                    // first pass the later InitAsync steps load everything anyway.
                    if (_initialized)
                    {
                        await _cache.InsertObjectAsync<bool>("ReloadDashboard", true);
                        await CheckDashboardStateAsync();
                        _ = SelectedIndexChangedAsync(SelectedIndex);
                    }
 
                    _dialog.ShowToast(Strings.Offer_Redeemed, ToastType.Success, ToastLength.Long);
                }
                else
                {
                    _dialog.ShowToast(message, ToastType.Error, ToastLength.Long);
                }
            }
            catch (Exception e)
            {
                var message = ExceptionHelper.GetReadableErrorMessage(e);
                _dialog.ShowToast(message, ToastType.Error, ToastLength.Long);
            }
            finally
            {
                // Both codes are cleared on success and on failure alike, so a code is tried only
                // once.
                await _cache.InsertObjectAsync("OfferCode", string.Empty);
                await _cache.InsertObjectAsync("InfluencerCode", string.Empty);
            }
        }
    }
 
    #endregion
 
    #region -> Private helpers ...
 
    private Task MyProfileAsync()
    {
        // Logs a page view before loading the tab. TransitsAsync has no page-view log.
        _analytics.LogPageView("My Chart Tab", typeof(Eldetec.Pages.Dashboard.DashboardPage).ToString());
        return MyProfileTabViewModel.InitAsync();
    }
 
    private Task WeatherAsync()
    {
        _analytics.LogPageView("Daily Tab", typeof(Eldetec.Pages.Dashboard.DashboardPage).ToString());
        return WeatherTabViewModel.InitAsync();
    }
 
    private Task TransitsAsync() => TransitsTabViewModel.InitAsync();
 
    private Task ConnectionsAsync()
    {
        _analytics.LogPageView("Connections Tab", typeof(Eldetec.Pages.Dashboard.DashboardPage).ToString());
        return ConnectionsTabViewModel.InitAsync();
    }
 
    /// <summary>
    /// Invoked by the daily tab. Setting SelectedIndex updates the bound tab, and the load is
    /// fire-and-forget because the callback is synchronous.
    /// </summary>
    private void TabChanged(int index)
    {
        SelectedIndex = index;
        _ = SelectedIndexChangedAsync(index);       
    }
 
    /// <summary>
    /// RelayCommand generates SelectedIndexChangedCommand from this method. Indexes outside 0 to 3
    /// give a completed task and load nothing.
    /// </summary>
    [RelayCommand]
    private Task SelectedIndexChangedAsync(int index) => index switch
    {
        0 => MyProfileAsync(),
        1 => WeatherAsync(),
        2 => TransitsAsync(),
        3 => ConnectionsAsync(),
        _ => Task.CompletedTask
    };
 
    /// <summary>
    /// Sneak peek applies only without an active subscription, and either state counts as premium.
    /// For example, a profile in sneak peek with no subscription gives sneak peek true and premium
    /// true, while an active subscription gives sneak peek false and premium true. A missing
    /// profile gives sneak peek false.
    /// </summary>
    private async Task CheckSubscriptionStateAsync()
    {
        _userProfile = await _cache.GetObjectAsync<EldetecUserModel>("UserProfile");
        _activeSubscription = await _subscription.IsAppSubscriptionActive();
        IsInSneakPeekMode = (_userProfile?.IsInSneakPeekMode ?? false) && !_activeSubscription;
        IsPremium = IsInSneakPeekMode || _activeSubscription;
    }
 
    private async Task CheckPaywallStateAsync()
    {
        var hasSeenPaywall = await _cache.GetObjectAsync<bool>("HasSeenPaywall");
 
        // Shows the paywall once, only on a first pass, only to a non-premium user and not when
        // opened from a transit reminder link. The flag is saved before navigating so it is not
        // shown again.
        if (!IsPremium && !_initialized && !hasSeenPaywall && !_isTRNotification)
        {
            await _cache.InsertObjectAsync("HasSeenPaywall", true);
            await _navigation.GoToAsync("SubscriptionPaywallViewModel", true);
        }
    }
 
    private async Task CheckDashboardStateAsync()
    {
        // The flag is read and immediately reset to false, so one request causes one reload. When
        // it is true, every Initialized flag becomes false. When it is false, each flag keeps its
        // value, for example true stays true.
        var reloadDashboard = await _cache.GetObjectAsync<bool>("ReloadDashboard");
        await _cache.InsertObjectAsync<bool>("ReloadDashboard", false);
        _initialized = !reloadDashboard && _initialized;
        MyProfileTabViewModel.Initialized = !reloadDashboard && MyProfileTabViewModel.Initialized;
        WeatherTabViewModel.Initialized = !reloadDashboard && WeatherTabViewModel.Initialized;
        TransitsTabViewModel.Initialized = !reloadDashboard && TransitsTabViewModel.Initialized;
        ConnectionsTabViewModel.Initialized = !reloadDashboard && ConnectionsTabViewModel.Initialized;
    }
 
    private async Task CheckNotificationStateAsync()
    {
        // Handles both a null and an empty deep-link payload.
        if(App.DeepLinkJson?.Any() != true)
        {
            return;
        }
 
        // Tab switching and scrolling change bound state, so they run on the main thread. An
        // unknown or missing "Tab" value changes nothing.
        await MainThread.InvokeOnMainThreadAsync(async () =>
        {
            switch (App.DeepLinkJson?.GetValueOrDefault("Tab"))
            {
                case "MyChart":
                    SelectedIndex = 0;
                    await MyProfileAsync();
                    break;
                case "Daily":
                    SelectedIndex = 1;
                    await WeatherAsync();
                    // True only when the "Panel" value is exactly "TransitReminders". Any other
                    // value, or none, resets the field to false.
                    _isTRNotification = App.DeepLinkJson?.GetValueOrDefault("Panel") is "TransitReminders";
                    WeatherTabViewModel.ScrollToView?.Invoke(App.DeepLinkJson);
                    break;
                case "Transits":
                    SelectedIndex = 2;
                    await TransitsAsync();
                    break;
                case "Relationships":
                    SelectedIndex = 3;
                    await ConnectionsAsync();
                    break;
            }
        });
 
        // The payload is cleared after handling, so each deep link is acted on once.
        App.DeepLinkJson = null;
    }
 
    /// <summary>
    /// A birth-time change invalidates the chart-based tabs.
    /// _initialized is restored at once, because the reload is fire-and-forget and InitAsync's
    /// first-pass work should not repeat.
    /// </summary>
    public void Receive(string message)
    {
        // Exact, case-sensitive match. Every other string message is ignored.
        if (message.Equals("OnBirthTimeUpdatedMessage"))
        {
            _initialized = false;
            WeatherTabViewModel.Initialized = false;
            MyProfileTabViewModel.Initialized = false;
            TransitsTabViewModel.Initialized = false;
            ConnectionsTabViewModel.Initialized = false;
            // Only the current tab reloads now. The other tabs keep their cleared Initialized
            // flags until they are selected.
            _ = SelectedIndexChangedAsync(SelectedIndex);
            _initialized = true;
        }
    }
 
    #endregion
}
