/*
 * Backs a dashboard tab that lists short-term and long-term planetary transits for a chosen date
 * and sends non-premium users to the paywall. InitAsync reads the cached user profile and the
 * subscription state to set the birth-time, sneak-peek and premium flags, and logs a page view. It
 * then loads transits through LoadTransitsAsync, but only while Initialized is false. RefreshAsync
 * and SelectedDateAsync clear Initialized to force a new load. Commands that expand cells or open
 * detail pages check IsPremium first.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Eldetec.Models.Data;
using Eldetec.Pages.Dashboard;
using Eldetec.Pages.Popup;
using Eldetec.Services.Analytics;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Eldetec.Services.Subscription;
using Eldetec.Services.Transit;
using Eldetec.Utilities.Enums;
using Eldetec.Utilities.Extensions;
using Eldetec.Utilities.Helpers;
using Eldetec.ViewModels.Dashboard.Cells;
using Eldetec.ViewModels.Subscriptions;
using Eldetec.ViewModels.Transits;
using RGPopup.Maui.Services;

namespace Eldetec.ViewModels.Dashboard;

public partial class TransitsTabViewModel : BaseViewModel
{
    readonly ITransitService _transit;
    readonly IAnalyticsService _analytics;
    readonly ISubscriptionService _subscription;

    [ObservableProperty]
    private DateTime _date;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(
        nameof(PlanetExpandedCommand),
        nameof(TransitQualityCommand),
        nameof(TransitDetailCommand))]
    private bool _isPremium;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(
        nameof(SelectedDateCommand))]
    private bool _initialized;

    [ObservableProperty]
    private bool _isRefreshing;

    [ObservableProperty]
    private bool _isBirthTimeNull;

    [ObservableProperty]
    private bool _isInSneakPeekMode;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(
        nameof(PlanetExpandedCommand),
        nameof(SelectedIndexChangedCommand))]
    private int _selectedIndex;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(PlanetExpandedCommand))]
    private List<PlanetTransitCellViewModel> _shortPlanetTransits;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(PlanetExpandedCommand))]
    private List<PlanetTransitCellViewModel> _longPlanetTransits;

    public TransitsTabViewModel(
        ICacheService cache,
        IDialogService dialog,
        ILoadingService loading,
        ILoggingService logging,
        IPlatformService platform,
        INavigationService navigation,
        ILocalNotificationService localNotification,
        ITransitService transit,
        IAnalyticsService analytics,
        ISubscriptionService subscription) : base(cache, dialog, loading, logging, platform, navigation, localNotification)
    {
        _transit = transit;
        _analytics = analytics;
        _subscription = subscription;
    }

    public override async Task InitAsync()
    {
        try
        {
            var userProfile = await _cache.GetObjectAsync<EldetecUserModel>("UserProfile");
            IsBirthTimeNull = string.IsNullOrEmpty(userProfile?.BirthTime);

            var isSubscribed = await _subscription.IsAppSubscriptionActive();
            // Sneak-peek mode counts only for users who are not subscribed, and a null profile
            // gives false. For example, a profile with sneak-peek on and an active subscription
            // gives IsInSneakPeekMode false, yet IsPremium is still true through isSubscribed.
            IsInSneakPeekMode = (userProfile?.IsInSneakPeekMode ?? false) && !isSubscribed;
            IsPremium = IsInSneakPeekMode || isSubscribed;
            _analytics.LogPageView($"{(SelectedIndex == 0 ? "Short" : "Long")} Term Tab", typeof(DashboardPage).ToString());

            // The flags and the page view above update on every call, but the transits load only
            // the first time. Later loads come from RefreshAsync or SelectedDateAsync.
            if (Initialized)
                return;

            Date = DateTime.Now;

            await LoadTransitsAsync(true);
        }
        catch (Exception e)
        {
            _logging.Log(e);
        }
    }

    [RelayCommand]
    private async Task RefreshAsync()
    {
        IsRefreshing = true;
        // Clearing Initialized lets LoadTransitsAsync get past its early-return check even while
        // the cache marker has not expired.
        Initialized = false;

        await LoadTransitsAsync(false);

        IsRefreshing = false;
    }

    private async Task LoadTransitsAsync(bool showLoadingSpinner)
    {
        if (await _cache.CheckIfCacheExists("TransitsContent") &&
            Initialized)
            return;

        await GetFromApiAsync(async () =>
        {
            // The one-hour marker is written before the request, so it is already set when
            // GetTransits throws.
            await _cache.InsertObjectAsync("TransitsContent", true, DateTimeOffset.UtcNow.AddHours(1));

            var result = await _transit.GetTransits(Date.ToUtc());

            // A null result or a null list leaves the property null, which is why
            // PlanetExpandedAsync reaches these lists with ?. before using them. Each cell
            // receives !IsBirthTimeNull as it stands at load time.
            ShortPlanetTransits = result?.ShortTerm?.Select(s => new PlanetTransitCellViewModel(s, !IsBirthTimeNull)).ToList();
            LongPlanetTransits = result?.LongTerm?.Select(s => new PlanetTransitCellViewModel(s, !IsBirthTimeNull)).ToList();

            // Initialized is set only after a successful load. After a failure, SelectedDateAsync
            // does nothing until RefreshAsync or a later InitAsync loads the data.
            Initialized = true;
        }, showLoadingSpinner, OnError, false, true);
    }

    private void OnError(Exception ex)
    {
        // TargetInvocationException is dropped without a toast, and every other error is shown as
        // a long error toast.
        if (ex is System.Reflection.TargetInvocationException)
            return;

        _dialog.ShowToast(ExceptionHelper.GetReadableErrorMessage(ex), ToastType.Error, ToastLength.Long);
    }

    [RelayCommand]
    private Task PlanetExpandedAsync(TransitCellViewModel transit)
    {
        if (!IsPremium)
        {
            // The tapped cell is collapsed again before the paywall opens, so it does not stay
            // open for a non-premium user.
            transit.Collapse();
            return _navigation.GoToAsync(nameof(SubscriptionPaywallViewModel), true);
        }

        // This runs only when a cell has just expanded. In each planet row it collapses the first
        // other transit whose planet or house section is open. For example, if transit A is open
        // in a row and B is then expanded, A collapses and only B stays open.
        if (transit.IsPlanetExpanded)
        {
            // Index 0 is the short-term tab, and any other index uses the long-term list.
            if (SelectedIndex == 0)
            {
                ShortPlanetTransits?
                    .ForEach(x => x.Transits
                        .FirstOrDefault(s => s != transit && (s.IsPlanetExpanded || s.IsHouseExpanded))?.Collapse());
            }
            else
            {
                LongPlanetTransits?
                    .ForEach(x => x.Transits
                        .FirstOrDefault(s => s != transit && (s.IsPlanetExpanded || s.IsHouseExpanded))?.Collapse());
            }
        }

        return Task.CompletedTask;
    }

    [RelayCommand]
    private void PlanetCollapsed(TransitCellViewModel transit) => transit.Collapse();

    /// <summary>
    /// Only the house section is closed here, while PlanetCollapsed calls Collapse.
    /// </summary>
    [RelayCommand]
    private void HouseCollapsed(TransitCellViewModel transit) => transit.IsHouseExpanded = false;

    [RelayCommand]
    private void SelectedIndexChanged() =>
        _analytics.LogPageView($"{(SelectedIndex == 0 ? "Short" : "Long")} Term Tab", typeof(DashboardPage).ToString());

    [RelayCommand]
    private Task TransitQualityAsync()
    {
        return IsPremium ? _navigation.GoToAsync(nameof(TransitQualityViewModel), true)
            : _navigation.GoToAsync(nameof(SubscriptionPaywallViewModel), true);
    }

    [RelayCommand]
    private Task TransitDetailAsync(TransitCellViewModel cell)
    {
        if (!IsPremium)
            return _navigation.GoToAsync(nameof(SubscriptionPaywallViewModel), true);

        var uriBuilder = new UriBuilder();

        // The null-forgiving operators assume the transit has all four hint fields. The query
        // built here is appended to the route name.
        uriBuilder.AppendQueryParameter("Title", cell.Transit.HintTitle!);
        uriBuilder.AppendQueryParameter("Header", cell.Transit.HintHeader!);
        uriBuilder.AppendQueryParameter("Description", cell.Transit.HintText!);
        uriBuilder.AppendQueryParameter("PlanetParam", cell.Transit.TransitingPlanet!);

        return _navigation.GoToAsync(nameof(TransitPlanetViewModel) + uriBuilder.Query, true);
    }

    [RelayCommand]
    private Task SelectBirthTimeAsync() => PopupNavigation.Instance.PushAsync(new BirthTimePopupPage(true), true);

    [RelayCommand]
    private Task SelectedDateAsync()
    {
        // A date change reloads only after a successful first load, and the spinner is shown.
        if (Initialized)
        {
            Initialized = false;
            return LoadTransitsAsync(true);
        }

        return Task.CompletedTask;
    }

    [RelayCommand]
    private Task ShowPaywallAsync() => _navigation.GoToAsync(nameof(SubscriptionPaywallViewModel), true);
}
