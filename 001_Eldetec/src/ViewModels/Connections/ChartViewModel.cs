/*
 * Loads one connection's chart by its Id and exposes it as bindable properties, two lists of
 * planet cells, and a wheel-chart callback. InitAsync reads the cached user profile and runs
 * LoadConnectionAsync with a spinner. RefreshAsync clears the cache entries and reruns the load
 * without one. LoadConnectionAsync fills the cache from the connections service where entries are
 * missing, each kept for one hour, and then reads the connection and wheel chart back out of the
 * cache. The remaining commands serialize the loaded connection into a query string and navigate
 * to the edit, detail or compare screens. Id must be set before InitAsync, because every cache key
 * comes from it.
 */
using System.Reactive.Linq;
using CommunityToolkit.Mvvm.Input;
using Eldetec.Models.Data;
using Eldetec.Models.Request;
using Eldetec.Models.Response;
using Strings = Eldetec.Resources.Strings;
using Eldetec.Services.Cache;
using Eldetec.Services.Connection;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Eldetec.Utilities.Constants;
using Eldetec.Utilities.Enums;
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Dashboard.Cells;
using Newtonsoft.Json;

namespace Eldetec.ViewModels.Connections;

[QueryProperty(IdKey, IdKey)]
public partial class ChartViewModel(
    ICacheService cache,
    IDialogService dialog,
    ILoadingService loading,
    ILoggingService logging,
    IPlatformService platform,
    INavigationService navigation,
    ILocalNotificationService localNotification,
    IConnectionsService connections) : BaseViewModel(cache, dialog, loading, logging, platform, navigation, localNotification)
{
    /// <summary>
    /// Serves as both the query parameter name and the property name in the QueryProperty
    /// attribute, so a route carrying Id=value sets Id before the page loads.
    /// </summary>
    public const string IdKey = "Id";

    private string id;
    /// <summary>
    /// Set only after a non-null connection has been loaded and the wheel chart handed to
    /// OnWheelChartUpdated. LoadConnectionAsync returns early only when this is true and all three
    /// cache entries exist, so the first load always pushes the wheel chart, even from cache.
    /// </summary>
    private bool _initialized;
    private EldetecUserModel? _userProfile;
    private ConnectionResponse? _connection;
    private readonly IConnectionsService _connections = connections;
    private string title;
    /// <summary>
    /// Starts as the format with an empty name, then is rebuilt with the connection's name once it
    /// loads.
    /// </summary>
    private string friendChart = string.Format(Strings.Strings._0__Birth_Chart, string.Empty);
    private bool isExpanded;
    private bool isRefreshing;
    /// <summary>
    /// Defaults to true until a loaded connection reports an empty or missing BirthTime.
    /// </summary>
    private bool hasBirthTime = true;
    private ConnectionStatus statusType;
    private List<PlanetCellViewModel>? planetItems;
    private List<PrimalTriadCellViewModel>? primalItems;
    private Action<WheelChartContent>? onWheelChartUpdated;

    public string Id
    {
        get => id;
        set
        {
            if (string.Equals(id, value, StringComparison.Ordinal))
                return;

            id = value;
            OnPropertyChanged(nameof(Id));
        }
    }

    public string Title
    {
        get => title;
        set
        {
            if (string.Equals(title, value, StringComparison.Ordinal))
                return;

            title = value;
            OnPropertyChanged(nameof(Title));
        }
    }

    public string FriendChart
    {
        get => friendChart;
        set
        {
            if (string.Equals(friendChart, value, StringComparison.Ordinal))
                return;

            friendChart = value;
            OnPropertyChanged(nameof(FriendChart));
        }
    }

    public bool IsExpanded
    {
        get => isExpanded;
        set
        {
            if (isExpanded == value)
                return;

            isExpanded = value;
            // Notifies ExpandCommand as well as IsExpanded whenever the flag flips.
            OnPropertyChanged(nameof(ExpandCommand));
            OnPropertyChanged(nameof(IsExpanded));
        }
    }

    public bool IsRefreshing
    {
        get => isRefreshing;
        set
        {
            if (isRefreshing == value)
                return;

            isRefreshing = value;
            OnPropertyChanged(nameof(IsRefreshing));
        }
    }

    public bool HasBirthTime
    {
        get => hasBirthTime;
        set
        {
            if (hasBirthTime == value)
                return;

            hasBirthTime = value;
            OnPropertyChanged(nameof(HasBirthTime));
        }
    }

    public ConnectionStatus StatusType
    {
        get => statusType;
        set
        {
            if (statusType == value)
                return;

            statusType = value;
            OnPropertyChanged(nameof(StatusType));
        }
    }

    public List<PlanetCellViewModel>? PlanetItems
    {
        get => planetItems;
        set
        {
            // List<T> does not override Equals, so this is a reference check. Assigning a new list
            // always raises a change, even when its contents match the old one.
            if (Equals(planetItems, value))
                return;

            planetItems = value;
            OnPropertyChanged(nameof(PlanetItems));
        }
    }

    public List<PrimalTriadCellViewModel>? PrimalItems
    {
        get => primalItems;
        set
        {
            if (Equals(primalItems, value))
                return;

            primalItems = value;
            OnPropertyChanged(nameof(PrimalItems));
        }
    }

    /// <summary>
    /// The view supplies this callback; wheel-chart content reaches it only through this
    /// invocation, not through a bound property. If it is null when a load runs, that load pushes
    /// nothing.
    /// </summary>
    public Action<WheelChartContent>? OnWheelChartUpdated
    {
        get => onWheelChartUpdated;
        set
        {
            if (Equals(onWheelChartUpdated, value))
                return;

            onWheelChartUpdated = value;
            OnPropertyChanged(nameof(OnWheelChartUpdated));
        }
    }

    public override async Task InitAsync()
    {
        // Switches the status bar style on entry; BackAsync switches it to AppConstants.Black on
        // the way out.
        _platform.SetStatusBarStyle(AppConstants.Black900);
        // Read from cache only, never fetched here. CompareChartAsync uses it for the primary
        // user's name and tolerates null.
        _userProfile = await _cache.GetObjectAsync<EldetecUserModel?>(CacheKeys.UserProfile);

        await LoadConnectionAsync(true);
    }

    public override Task BackAsync()
    {
        _platform.SetStatusBarStyle(AppConstants.Black);

        return base.BackAsync();
    }
    
    [RelayCommand]
    private void Expand() => IsExpanded = !IsExpanded;
    
    [RelayCommand]
    private async Task RefreshAsync()
    {
        IsRefreshing = true;

        // Clears every cached comparison entry, not just the one for this Id, and then the three
        // per-Id entries. With those three gone, LoadConnectionAsync sees them as missing and
        // refetches all of them, even though _initialized is already true.
        await _cache.InvalidateAllAsync<ConnectionChartComparisonContent>();
        await _cache.InvalidateAsync<ConnectionResponse>(CacheKeys.GetConnectionAsync(Id));
        await _cache.InvalidateAsync<ConnectionChartContent>(CacheKeys.GetConnectionChartContentAsync(Id));
        await _cache.InvalidateAsync<WheelChartContent>(CacheKeys.GetConnectionWheelChartContentAsync(Id));

        await LoadConnectionAsync(false);

        IsRefreshing = false;
    }
    
    [RelayCommand]
    private Task EditChartAsync()
    {
        var route = new UriBuilder();
        route.AppendQueryParameter(Navigation.ScreenKey, nameof(ChartViewModel));
        // Tags the route with this screen's name and sends a ConnectionRequest built from the
        // loaded connection.
        route.AppendQueryParameter(Navigation.ConnectionParam, JsonConvert.SerializeObject(new ConnectionRequest(_connection)));

        return _navigation.GoToAsync($"{nameof(EditChartViewModel)}{route.Query}", true);
    }
    
    [RelayCommand]
    private Task PlanetChartAsync(IPlanetCell cell)
    {
        // A Moon or Ascendant triad cell without a birth time sends the user to edit the chart
        // instead. For example, a Moon cell with HasBirthTime false goes to EditChartAsync, while
        // a Sun cell, or any PlanetCellViewModel, goes on to the detail screen.
        if (cell is PrimalTriadCellViewModel { Planet: not Planet.Sun, HasBirthTime: false })
            return EditChartAsync();
        
        var route = new UriBuilder();
        route.AppendQueryParameter(Navigation.HouseParam, cell.HouseId.ToString());
        route.AppendQueryParameter(Navigation.ZodiacParam, cell.Zodiac.ToString());
        route.AppendQueryParameter(Navigation.PlanetParam, cell.Planet.ToString());
        // Passes the connection's display name, or null if the connection has not loaded.
        route.AppendQueryParameter(Navigation.SecondaryUserParam, _connection?.FirstName?.ToDisplayName());
        route.AppendQueryParameter(Navigation.ConnectionParam, JsonConvert.SerializeObject(new ConnectionRequest(_connection)));

        return _navigation.GoToAsync($"{nameof(ChartDetailViewModel)}{route.Query}", true);
    }

    [RelayCommand]
    private Task CompareChartAsync()
    {
        // Without a loaded connection there is no comparison chart to send, so the command does
        // nothing.
        if (_connection is null)
            return Task.CompletedTask;

        var route = new UriBuilder();
        route.AppendQueryParameter("PrimaryUser", _userProfile?.FirstName?.ToDisplayName());
        route.AppendQueryParameter("SecondaryUser", _connection.FirstName?.ToDisplayName());
        // This is reached only once a connection has loaded. Unlike the other routes, it sends the
        // comparison chart itself and not a ConnectionRequest.
        route.AppendQueryParameter(Navigation.ComparisonChartParam, JsonConvert.SerializeObject(_connection.ComparisonChart));

        return _navigation.GoToAsync($"{nameof(CompareChartViewModel)}{route.Query}", true);
    }

    [RelayCommand]
    private Task InviteAsync()
    {
        // Builds the same route as EditChartAsync and opens the same edit screen.
        var route = new UriBuilder();
        route.AppendQueryParameter(Navigation.ScreenKey, nameof(ChartViewModel));
        route.AppendQueryParameter(Navigation.ConnectionParam, JsonConvert.SerializeObject(new ConnectionRequest(_connection)));

        return _navigation.GoToAsync($"{nameof(EditChartViewModel)}{route.Query}", true);
    }
    
    private async Task LoadConnectionAsync(bool showLoadingSpinner)
    {
        // All three checks run before any fetch, and their results decide both the early return
        // and which entries get fetched below.
        var connectionExists = await _cache.CheckIfCacheExists(CacheKeys.GetConnectionAsync(Id));
        var wheelChartExists = await _cache.CheckIfCacheExists(CacheKeys.GetConnectionWheelChartContentAsync(Id));
        var connectionContentExists = await _cache.CheckIfCacheExists(CacheKeys.GetConnectionChartContentAsync(Id));

        // Skips the whole load only when everything is cached and the first load has already
        // completed.
        if (connectionExists && connectionContentExists && wheelChartExists && _initialized)
            return;

        // The spinner flag is handed through to GetFromApiAsync: true from InitAsync, false from
        // RefreshAsync.
        await GetFromApiAsync(async () =>
        {
            if (!connectionExists)
                await _cache.GetAndFetchLatest(CacheKeys.GetConnectionAsync(Id), async () => await _connections.GetConnectionAsync(Id), absoluteExpiration: DateTimeOffset.Now.AddHours(1));

            // Always read back from the cache, so _connection comes from the same place whether or
            // not it was just fetched.
            _connection = await _cache.GetObjectAsync<ConnectionResponse?>(CacheKeys.GetConnectionAsync(Id));

            if (_connection is not null)
            {
                StatusType = _connection.StatusType;
                HasBirthTime = !string.IsNullOrEmpty(_connection.BirthTime);
                // Keeps the section expanded only if a birth time exists. For example, expanded
                // true with an empty BirthTime gives HasBirthTime false, and IsExpanded becomes
                // false.
                IsExpanded = IsExpanded && HasBirthTime;
                Title = _connection.FirstName.ToDisplayName();
                // The title is the display name from FirstName, and WithApostrophe is applied to
                // it before it fills the format.
                FriendChart = string.Format(Strings.Strings._0__Birth_Chart, Title.WithApostrophe());
                // Sun's fourth argument is always true, while Moon and Ascendant get HasBirthTime
                // there. The Ascendant cell looks up its card with Planet.Rising, not
                // Planet.Ascendant.
                PrimalItems = [
                    new PrimalTriadCellViewModel(
                        Planet.Sun,
                        _connection.UserZodiac.Sun,
                        _connection.UserZodiacCards.GetCardForPlanetAndCardType(Planet.Sun, CardType.Connection),
                        true,
                        HasBirthTime),
                    new PrimalTriadCellViewModel(Planet.Moon,
                        _connection.UserZodiac.Moon,
                        _connection.UserZodiacCards.GetCardForPlanetAndCardType(Planet.Moon, CardType.Connection),
                        HasBirthTime,
                        HasBirthTime),
                    new PrimalTriadCellViewModel(Planet.Ascendant,
                        _connection.UserZodiac.Ascendant,
                        _connection.UserZodiacCards.GetCardForPlanetAndCardType(Planet.Rising, CardType.Connection),
                        HasBirthTime,
                        HasBirthTime)
                ];
                // Builds eight cells, Mercury through Pluto, each with true as its fourth argument
                // and HasBirthTime as its fifth.
                PlanetItems = [
                    new PlanetCellViewModel(
                        Planet.Mercury,
                        _connection.UserZodiac.Mercury,
                        _connection.UserZodiacCards.GetCardForPlanetAndCardType(Planet.Mercury, CardType.Connection),
                        true,
                        HasBirthTime),
                    new PlanetCellViewModel(Planet.Venus,
                        _connection.UserZodiac.Venus,
                        _connection.UserZodiacCards.GetCardForPlanetAndCardType(Planet.Venus, CardType.Connection),
                        true,
                        HasBirthTime),
                    new PlanetCellViewModel(Planet.Mars,
                        _connection.UserZodiac.Mars,
                        _connection.UserZodiacCards.GetCardForPlanetAndCardType(Planet.Mars, CardType.Connection),
                        true,
                        HasBirthTime),
                    new PlanetCellViewModel(Planet.Jupiter,
                        _connection.UserZodiac.Jupiter,
                        _connection.UserZodiacCards.GetCardForPlanetAndCardType(Planet.Jupiter, CardType.Connection),
                        true,
                        HasBirthTime),
                    new PlanetCellViewModel(Planet.Saturn,
                        _connection.UserZodiac.Saturn,
                        _connection.UserZodiacCards.GetCardForPlanetAndCardType(Planet.Saturn, CardType.Connection),
                        true,
                        HasBirthTime),
                    new PlanetCellViewModel(Planet.Uranus,
                        _connection.UserZodiac.Uranus,
                        _connection.UserZodiacCards.GetCardForPlanetAndCardType(Planet.Uranus, CardType.Connection),
                        true,
                        HasBirthTime),
                    new PlanetCellViewModel(Planet.Neptune,
                        _connection.UserZodiac.Neptune,
                        _connection.UserZodiacCards.GetCardForPlanetAndCardType(Planet.Neptune, CardType.Connection),
                        true,
                        HasBirthTime),
                    new PlanetCellViewModel(Planet.Pluto,
                        _connection.UserZodiac.Pluto,
                        _connection.UserZodiacCards.GetCardForPlanetAndCardType(Planet.Pluto, CardType.Connection),
                        true,
                        HasBirthTime)
                ];

                // Fetched only when missing, then read from the cache and pushed to the view
                // through the callback.
                if (!wheelChartExists)
                    await _cache.GetAndFetchLatest(CacheKeys.GetConnectionWheelChartContentAsync(Id), async () => await _connections.GetConnectionWheelChartContentAsync(Id), absoluteExpiration: DateTimeOffset.Now.AddHours(1));

                var wheelChartContent = await _cache.GetObjectAsync<WheelChartContent?>(CacheKeys.GetConnectionWheelChartContentAsync(Id));
                OnWheelChartUpdated?.Invoke(wheelChartContent!);

                // Set before the chart content fetch, so the view already has the wheel chart by
                // the time that last request runs.
                _initialized = true;

                // The chart content is only stored in the cache here; nothing in this class reads
                // it back.
                if (!connectionContentExists)
                    await _cache.GetAndFetchLatest(CacheKeys.GetConnectionChartContentAsync(Id), async () => await _connections.GetConnectionChartContentAsync(Id), absoluteExpiration: DateTimeOffset.Now.AddHours(1));
            }
        }, showLoadingSpinner);
    }
}
