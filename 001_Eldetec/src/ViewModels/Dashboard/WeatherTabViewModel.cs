/*
 * Loads a dashboard tab's daily content into bindable lists: collective mood, moon phases,
 * self-care, current sky and transit reminders. InitAsync reads the cached user profile and the
 * subscription state to set the premium and sneak-peek flags on every call. Before the first
 * successful load it also runs the one-time notification-permission flow and then LoadDataAsync.
 * LoadDataAsync stores a "DailyContent" cache marker and sets Initialized, and RefreshAsync clears
 * Initialized to force a new fetch. The relay commands branch on IsPremium, opening transit
 * details or allowing house expansion for premium users and sending everyone else to the paywall.
 */
using System.Net;
using System.Reflection;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Eldetec.Models.Data;
using Eldetec.Models.Response;
using Eldetec.Pages.Popup;
using Eldetec.Services.App;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Eldetec.Services.Profile;
using Eldetec.Services.Subscription;
using Eldetec.Services.Share;
using Eldetec.Services.Transit;
using Eldetec.Services.Weather;
using Eldetec.Utilities.Enums;
using Eldetec.Utilities.Helpers;
using Eldetec.ViewModels.Dashboard.Cells;
using Eldetec.ViewModels.Subscriptions;
using Eldetec.ViewModels.Transits;
using Newtonsoft.Json;
using RGPopup.Maui.Services;

namespace Eldetec.ViewModels.Dashboard;

public partial class WeatherTabViewModel : BaseListViewModel<ObservableObject>
{
    private readonly IAppService _app;
    private readonly IShareService _share;
    private readonly IWeatherService _weather;
    private readonly ITransitService _transit;
    private readonly IProfileService _profile;
    private readonly ISubscriptionService _subscription;
    
    /// <summary>
    /// Set from the "UserProfile" cache entry on each InitAsync call and may be null;
    /// GetCurrentProfile returns it as is.
    /// </summary>
    private EldetecUserModel _userProfile;

    #region Properties

    private Action<int> _tabChangedAction;
    public Action<int> TabChangedAction
    {
        get => _tabChangedAction;
        set
        {
            if (Equals(_tabChangedAction, value))
            {
                return;
            }

            _tabChangedAction = value;
            // Also raises a change for TabChangedCommand, so bindings to the generated command are
            // re-read when the host swaps the action.
            OnPropertyChanged(nameof(TabChangedCommand));
            OnPropertyChanged(nameof(TabChangedAction));
        }
    }

    private Action<Dictionary<string, string>> _scrollToView;
    public Action<Dictionary<string, string>> ScrollToView
    {
        get => _scrollToView;
        set
        {
            if (Equals(_scrollToView, value))
            {
                return;
            }

            _scrollToView = value;
            OnPropertyChanged();
        }
    }

    private List<SelfCareCellViewModel> _selfCareItems;
    public List<SelfCareCellViewModel> SelfCareItems
    {
        get => _selfCareItems;
        set
        {
            if (Equals(_selfCareItems, value))
            {
                return;
            }

            _selfCareItems = value;
            OnPropertyChanged();
        }
    }

    private List<CollectiveMoodCellViewModel> _collectiveMoodItems;
    public List<CollectiveMoodCellViewModel> CollectiveMoodItems
    {
        get => _collectiveMoodItems;
        set
        {
            if (Equals(_collectiveMoodItems, value))
            {
                return;
            }

            _collectiveMoodItems = value;
            OnPropertyChanged();
        }
    }

    private List<CurrentSkyModel> _currentSkyItems;
    public List<CurrentSkyModel> CurrentSkyItems
    {
        get => _currentSkyItems;
        set
        {
            if (Equals(_currentSkyItems, value))
            {
                return;
            }

            _currentSkyItems = value;
            // Also notifies PlanetExpandedCommand, so bindings to that command are re-read when a
            // new sky list arrives.
            OnPropertyChanged(nameof(PlanetExpandedCommand));
            OnPropertyChanged();
        }
    }

    private List<TransitReminderCellViewModel> _transitReminders;
    public List<TransitReminderCellViewModel> TransitReminders
    {
        get => _transitReminders;
        set
        {
            if (Equals(_transitReminders, value))
            {
                return;
            }

            _transitReminders = value;
            OnPropertyChanged();
        }
    }

    private List<MoonPhaseCellViewModel> _moonPhaseItems;
    public List<MoonPhaseCellViewModel> MoonPhaseItems
    {
        get => _moonPhaseItems;
        set
        {
            if (Equals(_moonPhaseItems, value))
            {
                return;
            }

            _moonPhaseItems = value;
            OnPropertyChanged();
        }
    }

    private DateTime _date;
    public DateTime Date
    {
        get => _date;
        set
        {
            if (DateTime.Equals(_date, value))
            {
                return;
            }

            _date = value;
            OnPropertyChanged();
        }
    }

    private bool _isPremium;
    public bool IsPremium
    {
        get => _isPremium;
        set
        {
            if (_isPremium == value)
            {
                return;
            }

            _isPremium = value;
            // Both commands named here branch on this flag, so their bindings are told to re-read
            // it when it changes.
            OnPropertyChanged(nameof(TransitRemindersCommand));
            OnPropertyChanged(nameof(HouseExpandedCommand));
            OnPropertyChanged();
        }
    }

    private bool _initialized;
    public bool Initialized
    {
        get => _initialized;
        set
        {
            if (_initialized == value)
            {
                return;
            }

            // Becomes true only at the end of a successful LoadDataAsync, and RefreshAsync sets it
            // back to false. While it is true, InitAsync skips both the notification check and the
            // data load.
            _initialized = value;
            OnPropertyChanged();
        }
    }

    private bool _isBirthTimeNull;
    public bool IsBirthTimeNull
    {
        get => _isBirthTimeNull;
        set
        {
            if (_isBirthTimeNull == value)
            {
                return;
            }

            _isBirthTimeNull = value;
            OnPropertyChanged();
        }
    }

    private bool _isInSneakPeekMode;
    public bool IsInSneakPeekMode
    {
        get => _isInSneakPeekMode;
        set
        {
            if (_isInSneakPeekMode == value)
            {
                return;
            }

            _isInSneakPeekMode = value;
            OnPropertyChanged();
        }
    }

    #endregion

    #region Constructor (1)

    public WeatherTabViewModel(ICacheService cache, IDialogService dialog, ILoadingService loading,
        ILoggingService logging, IPlatformService platform, INavigationService navigation,
        ILocalNotificationService localNotification, IWeatherService weather, ITransitService transit, IAppService app, IShareService share, IProfileService profile, ISubscriptionService subscription) 
        : base(cache, dialog, loading, logging, platform, navigation, localNotification)
    {
        _app = app;
        _share = share;
        _weather = weather;
        _transit = transit;
        _profile = profile;
        _subscription = subscription;
    }

    #endregion

    #region Overrides (1, 1)

    public override async Task InitAsync()
    {
        try
        {
            // Reset to the current local time on every InitAsync call, not just the first.
            Date = DateTime.Now;
            
            _userProfile = await _cache.GetObjectAsync<EldetecUserModel>("UserProfile");
            // A missing profile, a null birth time and an empty birth time all count as "no birth
            // time".
            IsBirthTimeNull = string.IsNullOrEmpty(_userProfile?.BirthTime);

            var isPremium = await _subscription.IsAppSubscriptionActive();
            // Sneak peek holds only while the profile flag is set and no subscription is active,
            // and IsPremium is true in either case. Example: flag true and no subscription gives
            // sneak peek true and premium true. Flag true and an active subscription gives sneak
            // peek false and premium true.
            IsInSneakPeekMode = (_userProfile?.IsInSneakPeekMode ?? false) && !isPremium;
            IsPremium = IsInSneakPeekMode || isPremium;

            // The flags above are recomputed before this early return, so a subscription change is
            // picked up even when data is already loaded.
            if (Initialized)
            {
                return;
            }

            // Awaited before the data load, so the content fetch waits until the permission flow
            // finishes.
            await CheckLocalNotificationAsync();

            await LoadDataAsync(true);
        }
        catch (Exception ex)
        {
            // Failures are only logged, and the lists keep whatever they held before.
            _logging.Log(ex);
        }
    }

    protected override async Task RefreshAsync()
    {
        IsRefreshing = true;

        // Clearing Initialized makes LoadDataAsync skip its cache-marker shortcut and fetch again.
        // False is passed because the refresh indicator is already showing.
        Initialized = false;
        await LoadDataAsync(false);

        IsRefreshing = false;
    }
    
    #endregion

    #region Public Methods (2)

    public EldetecUserModel GetCurrentProfile()
    {
        // Returns null until InitAsync has read a profile from the cache.
        return _userProfile;
    }
    
    public void Share(string title, string subtitle, Stream stream)
    {
        _share.Share(title, subtitle, stream);
    }

    #endregion

    #region Private Methods (8)

    private async Task LoadDataAsync(bool showLoadingSpinner)
    {
        // The fetch is skipped only when the marker exists and Initialized is also true. Right
        // after construction, Initialized is false, so the first call always fetches.
        var cacheExists = await _cache.CheckIfCacheExists("DailyContent");
        if (cacheExists && Initialized)
        {
            return;
        }

        await GetFromApiAsync(async () =>
            {
                // The two calls run one after the other, and the marker below is written only if
                // both succeed.
                var dailyResponse = await _weather.GetDailyInformation();
                var currentAstrologicalEvents = await _transit.GetTransitsReminders();

                // The value true is only a marker, stored with an expiry one hour from now.
                await _cache.InsertObjectAsync("DailyContent", true,
                    DateTimeOffset.UtcNow.AddHours(1));

                // Each null-conditional chain leaves its list null when the response lacks that
                // section, rather than setting an empty list.
                CollectiveMoodItems =
                    dailyResponse.CurrentMoodSign?.Data?.Select(x => new CollectiveMoodCellViewModel(x))
                        .ToList();
                MoonPhaseItems =
                    dailyResponse.CurrentMoonPhase?.Select(x => new MoonPhaseCellViewModel(x))
                        .ToList();

                var selfCare = dailyResponse.CurrentSelfCare?.Data?.Select(x => new SelfCareCellViewModel(x))
                    .ToList();
                var moodHouse = dailyResponse.CurrentMoodHouse?.Data?.Select(x => new SelfCareCellViewModel(x))
                    .ToList();

                // Mood-house cells are placed before the self-care cells. Example: self-care [A,
                // B] and mood house [H] give [H, A, B]. If self-care is null, the mood-house cells
                // are dropped and SelfCareItems becomes null.
                if (moodHouse != null)
                {
                    selfCare?.InsertRange(0, moodHouse);
                }

                SelfCareItems = selfCare;

                TransitReminders =
                    currentAstrologicalEvents?.Select(s => new TransitReminderCellViewModel(s))
                        .ToList();

                CurrentSkyItems = dailyResponse.CurrentSky?.Data?.ToList();

                // Reached only when every assignment above succeeded, so a failed fetch leaves
                // Initialized false and the next InitAsync tries again.
                Initialized = true;
            }, showLoadingSpinner,
            onError: ex =>
            {
                // Errors of this type return without any toast.
                if (ex is TargetInvocationException)
                {
                    return;
                }

                // A toast appears only when every list is null or empty, meaning the tab has
                // nothing to show. When earlier data is still on screen, the error stays silent.
                // showToastOnError is false so the error is not reported a second time.
                if (SelfCareItems?.Any() != true && CollectiveMoodItems?.Any() != true && MoonPhaseItems?.Any() != true &&
                    CurrentSkyItems?.Any() != true && TransitReminders?.Any() != true)
                {
                    _dialog.ShowToast(ExceptionHelper.GetReadableErrorMessage(ex), ToastType.Error,
                        ToastLength.Long);
                    return;
                }
            }, showToastOnError: false);
    }

    private async Task CheckLocalNotificationAsync()
    {
        await GetFromApiAsync(async () =>
            {
                // The flag is written right after the permission request and before the result is
                // checked. That makes this flow run only once even if a later step throws.
                var hasSeenPopup = await _cache.GetObjectAsync<bool>("HasSeenPushPopup");
                if (!hasSeenPopup)
                {
                    await _localNotification.RequestNotificationPermission();
                    await _cache.InsertObjectAsync("HasSeenPushPopup", true);

                    var areNotificationsEnabled = await _localNotification.AreNotificationsEnabled();

                    // With permission granted, collective and personal notifications are enabled
                    // and scheduled. The long-term transit flag is cached as the current IsPremium
                    // value, and it is scheduled only for premium users. The profile service
                    // receives (true, true, IsPremium), matching these cached settings.
                    if (areNotificationsEnabled)
                    {
                        // Save settings state
                        await _cache.InsertObjectAsync("PreviousNotificationSettingState", true);
                        
                        // Opt-in one signal
                        OneSignalSDK.DotNet.OneSignal.User.PushSubscription.OptIn();

                        // Cache in-app push setting
                        await _cache.InsertObjectAsync("CollectiveWeatherNotifications", true);
                        // Each ScheduleNotifications call comes after the cache insert for the
                        // same key.
                        await _localNotification.ScheduleNotifications("CollectiveWeatherNotifications");

                        await _cache.InsertObjectAsync("PersonalWeatherNotifications", true);
                        await _localNotification.ScheduleNotifications("PersonalWeatherNotifications");
                        
                        await _cache.InsertObjectAsync("LongTermTransitsEventsNotifications", IsPremium);
                        if (IsPremium)
                        {
                            await _localNotification.ScheduleNotifications("LongTermTransitsEventsNotifications");
                        }

                        // Propagate to web
                        await _profile.UpdateNotificationPreferencesAsync(
                            new NotificationPreferencesModel(true, true, IsPremium));
                    }
                    else
                    {
                        // Opt-out one signal
                        OneSignalSDK.DotNet.OneSignal.User.PushSubscription.OptOut();
                        
                        // Cancel all notifications
                        await _localNotification.CancelAllNotifications();

                        // Propagate to web
                        await _profile.UpdateNotificationPreferencesAsync(new NotificationPreferencesModel());
                        
                        // Save settings state
                        await _cache.InsertObjectAsync("PreviousNotificationSettingState", false);
                    }
                }
            },
            showLoadingSpinner: false);
    }
    
    [RelayCommand]
    private Task SelectBirthTimeAsync()
    {
        // Opens the birth-time popup with animation on the shared popup stack.
        return PopupNavigation.Instance.PushAsync(new BirthTimePopupPage(true, false, false), true);
    }

    [RelayCommand]
    private Task TransitRemindersAsync(TransitReminderCellViewModel transitReminder)
    {
        // The text fields are URL-encoded because the object is serialized to JSON and placed
        // directly in the navigation query string. Planet, image and time fields are copied
        // unchanged.
        if (IsPremium)
        {
            var encodedTransitReminder = new TransitReminderCellViewModel()
            {
                Title = WebUtility.UrlEncode(transitReminder.Title),
                Subtitle = WebUtility.UrlEncode(transitReminder.Subtitle),
                Description = WebUtility.UrlEncode(transitReminder.Description),
                NatalPlanet = transitReminder.NatalPlanet,
                TransitingPlanet = transitReminder.TransitingPlanet,
                PlanetImage = transitReminder.PlanetImage,
                DisplayTime = transitReminder.DisplayTime,
            };
            
            var jsonModel = JsonConvert.SerializeObject(encodedTransitReminder);
            // IsTransitRelated is formatted from the boolean false into the query string, so the
            // target receives the text "False".
            return _navigation.GoToAsync($"{nameof(TransitReminderViewModel)}?{nameof(TransitReminderViewModel.TransitReminderParam)}={jsonModel}&{nameof(TransitReminderViewModel.IsTransitRelated)}={false}", false);
        }

        // Non-premium users get the paywall instead of the reminder details.
        return _navigation.GoToAsync(nameof(SubscriptionPaywallViewModel), animate: true);
    }
    
    [RelayCommand]
    private void TabChanged()
    {
        // Passes 2 to the action assigned by the host view, and does nothing if no action is
        // assigned.
        TabChangedAction?.Invoke(2);
    }

    [RelayCommand]
    private void PlanetExpanded(CurrentSkyModel item)
    {
        // Only expansions are handled; a collapse passing through here is ignored.
        if (!item.IsPlanetExpanded)
        {
            return;
        }

        // Collapses the first other item that has its planet or house expanded. Since each
        // expansion runs this step, normally at most one item stays open.
        CurrentSkyItems?.FirstOrDefault(x => x != item && (x.IsHouseExpanded || x.IsPlanetExpanded))?.Collapse();
    }
    
    [RelayCommand]
    private void PlanetCollapsed(CurrentSkyModel item)
    {
        item.Collapse();
    }
    
    [RelayCommand]
    private Task HouseExpandedAsync(CurrentSkyModel item)
    {
        // Premium users keep the house expanded.
        if (IsPremium)
        {
            return Task.CompletedTask;
        }
        
        // For everyone else, the expansion is undone before the paywall opens, so the item shows
        // collapsed when the user returns.
        item.IsHouseExpanded = false;
        return _navigation.GoToAsync(nameof(SubscriptionPaywallViewModel), animate: true);
    }

    [RelayCommand]
    private void HouseCollapsed(CurrentSkyModel item)
    {
        item.IsHouseExpanded = false;
    }

    #endregion
}
