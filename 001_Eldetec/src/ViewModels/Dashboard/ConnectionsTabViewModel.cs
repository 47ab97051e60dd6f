/*
 * Backs the dashboard tab that lists a user's connections and pending connection requests.
 * LoadConnections fetches the list through GetFromApiAsync, caches it for one hour, sorts each
 * entry into a request cell or a connection cell, and caps what non-premium users see. The refresh
 * commands clear cached connection data and reset Initialized so the next load calls the service
 * again. Confirm and reject send the answer to the service and reload. Editing a confirmed chart
 * checks the premium limits first, then either shows a toast, opens the paywall, or opens the
 * chart editor with the connection serialized into the query.
 */
using CommunityToolkit.Mvvm.Input;
using Eldetec.Models.Data;
using Eldetec.Models.Request;
using Eldetec.Models.Response;
using Eldetec.Resources.Strings;
using Eldetec.Services.Cache;
using Eldetec.Services.Connection;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Eldetec.Services.Subscription;
using Eldetec.Utilities.Constants;
using Eldetec.Utilities.Enums;
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Dashboard.Cells;
using Eldetec.ViewModels.Connections;
using Eldetec.ViewModels.Subscriptions;
using Newtonsoft.Json;
using System.Web;

namespace Eldetec.ViewModels.Dashboard;

public partial class ConnectionsTabViewModel : BaseViewModel
{
    /// <summary>
    /// Holds the last response from the service and is null until the first successful load.
    /// EditChartAsync reads it to count charts against the limits.
    /// </summary>
    private ConnectionListResponse _connectionsList;
    private readonly IConnectionsService _connections;
    private readonly ISubscriptionService _subscription;

    private bool _isPremium;

    public bool IsPremium
    {
        get => _isPremium;
        set
        {
            if (_isPremium == value)
                return;

            _isPremium = value;
            OnPropertyChanged(nameof(IsPremium));
        }
    }

    private bool _isRefreshing;

    public bool IsRefreshing
    {
        get => _isRefreshing;
        set
        {
            if (_isRefreshing == value)
                return;

            _isRefreshing = value;
            OnPropertyChanged(nameof(IsRefreshing));
        }
    }

    /// <summary>
    /// Once true, LoadConnections returns early and keeps the current cells. It is reset to false
    /// to force a fetch.
    /// </summary>
    private bool _initialized;

    public bool Initialized
    {
        get => _initialized;
        set
        {
            if (_initialized == value)
                return;

            _initialized = value;
            OnPropertyChanged(nameof(Initialized));
        }
    }

    private List<BaseCellViewModel> _connectionCells;

    public List<BaseCellViewModel> Connections
    {
        get => _connectionCells;
        set
        {
            // List<T> compares by reference, so assigning a newly built list always raises the
            // change notification, even when its contents are the same.
            if (Equals(_connectionCells, value))
                return;

            _connectionCells = value;
            OnPropertyChanged(nameof(Connections));
        }
    }

    public ConnectionsTabViewModel(ICacheService cache,
        IDialogService dialog,
        ILoadingService loading,
        ILoggingService logging,
        IPlatformService platform,
        INavigationService navigation,
        ILocalNotificationService localNotification,
        IConnectionsService connections,
        ISubscriptionService subscription)
        : base(cache, dialog, loading, logging, platform, navigation, localNotification)
    {
        _connections = connections;
        _subscription = subscription;
    }

    public override async Task InitAsync()
    {
        await LoadConnections(true);
    }

    [RelayCommand]
    public async Task RefreshAsync()
    {
        // The refresh indicator is shown for this load, so LoadConnections is called without the
        // loading spinner.
        IsRefreshing = true;
        var profiles = await _cache.GetAllByTypeAsync<ConnectionResponse>();
        // This must run before the ConnectionResponse entries are cleared, because the wheel-chart
        // cache keys are built from the ids of those cached connections.
        await _cache.InvalidateAsync<WheelChartContent>(profiles?.Select(x => CacheKeys.GetConnectionWheelChartContentAsync(x.Id)));
        await _cache.InvalidateAllAsync<ConnectionResponse>();
        await _cache.InvalidateAllAsync<ConnectionChartContent>();
        await _cache.InvalidateAllAsync<ConnectionChartComparisonContent>();
        // Clearing this flag stops LoadConnections from returning early, so it fetches from the
        // service.
        Initialized = false;
        await LoadConnections(false);
        IsRefreshing = false;
    }

    [RelayCommand]
    private async Task EmptyRefreshAsync()
    {
        var profiles = await _cache.GetAllByTypeAsync<ConnectionResponse>();
        await _cache.InvalidateAsync<WheelChartContent>(profiles?.Select(x => CacheKeys.GetConnectionWheelChartContentAsync(x.Id)));
        await _cache.InvalidateAllAsync<ConnectionResponse>();
        await _cache.InvalidateAllAsync<ConnectionChartContent>();
        await _cache.InvalidateAllAsync<ConnectionChartComparisonContent>();
        Initialized = false;
        await LoadConnections(true);
    }

    [RelayCommand]
    private async Task AddChartAsync()
    {
        var user = await _cache.GetObjectAsync<EldetecUserModel>("UserProfile");

        // A user with no phone number, or no cached profile, is sent to add a phone number before
        // a connection can be added.
        if (string.IsNullOrEmpty(user?.PhoneNumber))
        {
            await _navigation.GoToAsync(nameof(AddPhoneViewModel), true);
            return;
        }

        await _navigation.GoToAsync(nameof(AddConnectionViewModel), true);
    }

    [RelayCommand]
    private async Task RejectAsync(ConnectionRequestCellViewModel cell)
    {
        await ConfirmOrRejectConnectionAsync(cell?.Connection?.Id, false);
    }

    [RelayCommand]
    private async Task ConfirmAsync(ConnectionRequestCellViewModel cell)
    {
        await ConfirmOrRejectConnectionAsync(cell?.Connection?.Id, true);
    }

    [RelayCommand]
    private async Task ViewChartAsync(ConnectionCellViewModel cell)
    {
        var uri = new UriBuilder();
        // The connection id is passed to the chart page as the Id query parameter.
        uri.AppendQueryParameter("Id", cell?.Connection?.Id);

        await _navigation.GoToAsync($"{nameof(ChartViewModel)}{uri.Query}", true);
    }

    [RelayCommand]
    private async Task EditChartAsync(ConnectionRequestCellViewModel cell)
    {
        // Only connections in the Confirm status can be edited. All other statuses do nothing.
        if (cell.Connection.StatusType == ConnectionStatus.Confirm)
        {
            // Counts active connections that are not Connected but already have a UserZodiac,
            // which are the custom charts already filled in. The count is 0 when no list has been
            // loaded.
            var currentConnectionCount = _connectionsList
                ?.ActiveConnections?
                .Where(x => x.StatusType != ConnectionStatus.Connected)
                .Count(x => x.UserZodiac != null) ?? 0;

            // premium users may edit up to 10 custom charts in total
            if (IsPremium && currentConnectionCount >= 10)
            {
                _dialog.ShowToast(Strings.Custom_chart_limit__10__reached,
                        Strings.Ok,
                        AppConstants.Blue200.ToColor(),
                       AppConstants.Burgundy900.ToColor(),
                      AppConstants.Burgundy900.ToColor(), Utilities.Enums.ToastLength.Long);

                return;
            }

            // check if not purchased and only allow editing 2 custom charts
            if (!IsPremium && _connectionsList.InActiveCount + (currentConnectionCount) >= 2)
            {
                // For example, an InActiveCount of 1 plus one filled custom chart gives 2, so the
                // paywall opens instead of the editor.
                await _navigation.GoToAsync($"{nameof(ConnectionPaywallViewModel)}?Screen={nameof(ConnectionsTabViewModel)}", true);

                return;
            }

            var uri = new UriBuilder();
            uri.AppendQueryParameter("Screen", nameof(ConnectionsTabViewModel));
            // The connection is wrapped in a ConnectionRequest and sent as JSON in the query, so
            // the editor starts with its current data.
            uri.AppendQueryParameter("ConnectionParam", JsonConvert.SerializeObject(new ConnectionRequest(cell?.Connection)));

            await _navigation.GoToAsync($"{nameof(AddChartViewModel)}{uri.Query}", true);
        }
    }

    private async Task LoadConnections(bool showLoadingSpinner)
    {
        IsPremium = await _subscription.IsAppSubscriptionActive();

        var connectionsExists = await _cache.CheckIfCacheExists(CacheKeys.GetConnectionsAsync);
        // If the cached list has expired or been removed, the flag is forced to false so the
        // service is called again, even after an earlier successful load.
        Initialized &= connectionsExists;

        if (Initialized)
            return;

        await GetFromApiAsync(async () =>
        {
            _connectionsList = await _connections.GetConnectionsAsync();

            // The fresh list is cached for one hour. When that entry is gone, the next load
            // triggers another fetch.
            await _cache.InsertObjectAsync(CacheKeys.GetConnectionsAsync, _connectionsList, DateTimeOffset.Now.AddHours(1));

            var connectionList = new List<ConnectionCellViewModel>();
            var connectionRequestList = new List<ConnectionRequestCellViewModel>();
            List<BaseCellViewModel> all;

            foreach (var item in _connectionsList?.ActiveConnections ?? new List<ConnectionResponse>())
            {
                // Request cells are pending or declined entries with no UserZodiac, plus every
                // Confirm entry.
                if (item.StatusType == ConnectionStatus.Pending && item.UserZodiac == null ||
                    item.StatusType == ConnectionStatus.Declined && item.UserZodiac == null ||
                    item.StatusType == ConnectionStatus.Confirm)
                {
                    connectionRequestList.Add(new ConnectionRequestCellViewModel(item));
                    continue;
                }

                // Connection cells are Unknown and Connected entries, plus pending or declined
                // entries that already have a UserZodiac. An entry with any other status appears
                // in neither list.
                if (item.StatusType == ConnectionStatus.Unknown ||
                    item.StatusType == ConnectionStatus.Connected ||
                    item.StatusType == ConnectionStatus.Pending &&
                    item.UserZodiac != null ||
                     item.StatusType == ConnectionStatus.Declined &&
                     item.UserZodiac != null)
                {
                    connectionList.Add(new ConnectionCellViewModel(item));
                }
            }

            all = [];

            if (IsPremium)
            {
                all.AddRange(connectionRequestList);
                all.AddRange(connectionList);

                Connections = all;
            }
            else
            {
                // Non-premium users see all requests and all Connected entries, but only the first
                // two other connections, in service order.
                all.AddRange(connectionRequestList);
                all.AddRange(connectionList?.Where(x => x.Connection.StatusType == ConnectionStatus.Connected).ToList() ?? []);
                all.AddRange(connectionList?.Where(x => x.Connection.StatusType != ConnectionStatus.Connected).Take(2).ToList() ?? []);

                Connections = all;
            }

            // This is set only after the cells have been built, so a failed fetch leaves the flag
            // false and the next load tries again.
            Initialized = true;
        }, showLoadingSpinner, showToastOnError: true);
    }

    private async Task ConfirmOrRejectConnectionAsync(string id, bool requestAccepted)
    {
        await GetFromApiAsync(async () =>
        {
            // After the answer is sent, Initialized is cleared so the reload fetches the updated
            // list. The reload skips its own spinner because the outer call already shows one.
            await _connections.ConfirmConnectionAsync(id, requestAccepted);
            Initialized = false;
            await LoadConnections(false);

            return;
        }, true, showToastOnError: true);
    }
}
