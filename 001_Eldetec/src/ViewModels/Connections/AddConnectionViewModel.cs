/*
 * Sets the status bar colour on entry and restores it on the way back, and decides where each "add
 * connection" action leads. InitAsync loads the subscription state into IsPremium and the cached
 * connection list into _connections. The manual-chart command uses both values to choose between a
 * limit toast, the paywall or the add-chart screen. Before InitAsync finishes, those values are
 * still false and null, and a null list counts as zero connections. The contacts command navigates
 * only once read-contacts permission is granted.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Devices;
using CommunityToolkit.Mvvm.Input;
using Drawing = System.Drawing;
using System.Threading.Tasks;
using Eldetec.Models.Response;
using Eldetec.Resources.Strings;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Eldetec.Services.Subscription;
using Eldetec.Utilities.Constants;
using Eldetec.ViewModels.Subscriptions;
using static Eldetec.Utilities.Extensions.ColorExtensions;

namespace Eldetec.ViewModels.Connections;

public partial class AddConnectionViewModel : BaseViewModel
{
    #region Properties
    private readonly IBrowser _browser;
    private readonly IDeviceInfo _deviceInfo;
    private readonly ISubscriptionService _subscription;
    /// <summary>
    /// Filled from the cache by InitAsync. AddManualChartAsync reads it through null-conditional
    /// access with a fallback of 0, so a missing list never blocks adding a chart.
    /// </summary>
    private Eldetec.Models.Response.ConnectionListResponse _connections;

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

    private bool _isAddChartEnabled;
    public bool IsAddChartEnabled
    {
        get => _isAddChartEnabled;
        set
        {
            if (_isAddChartEnabled == value)
                return;
            _isAddChartEnabled = value;
            OnPropertyChanged(nameof(IsAddChartEnabled));
        }
    }
    #endregion

    #region Constructors
    public AddConnectionViewModel(ICacheService cache,
        IDialogService dialog,
        ILoadingService loading,
        ILoggingService logging,
        IPlatformService platform,
        INavigationService navigation,
        ILocalNotificationService localNotification,
        IBrowser browser,
        ISubscriptionService subscription,
        IDeviceInfo deviceInfo)
        : base(cache, dialog, loading, logging, platform, navigation, localNotification)
    {
        _browser = browser;
        _deviceInfo = deviceInfo;
        _subscription = subscription;
    }
    #endregion

    #region Methods
    public override async Task InitAsync()
    {
        // iOS gets a transparent bar and other platforms get Blue100. BackAsync switches the bar
        // back to black.
        _platform.SetStatusBarStyle(_deviceInfo.Platform == DevicePlatform.iOS
             ? AppConstants.Transparent : AppConstants.Blue100, true);

        // The subscription flag is awaited before the cache read, and both are needed before the
        // chart limits below are meaningful.
        IsPremium = await _subscription.IsAppSubscriptionActive();
        _connections = await _cache.GetObjectAsync<Eldetec.Models.Response.ConnectionListResponse>(CacheKeys.GetConnectionsAsync);
    }

    public override Task BackAsync()
    {
        // Undoes the bar style set in InitAsync before leaving, so the previous page does not
        // inherit it.
        _platform.SetStatusBarStyle(AppConstants.Black, false);
        return base.BackAsync();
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
    /// Method to show the add chart manually screen
    /// </summary>
    [RelayCommand]
    private async Task AddManualChartAsync()
    {
        // Counts active connections that are not in the Connected state and have a UserZodiac. For
        // example, 12 active connections with 3 Connected leave 9; if 8 of those have a zodiac,
        // the count is 8. A null list or null ActiveConnections gives 0.
        var countActiveChats = _connections?.ActiveConnections?.Where(x => x.StatusType != Utilities.Enums.ConnectionStatus.Connected).Count(x => x.UserZodiac is not null) ?? 0;
        // Premium users with 10 or more counted charts get a toast and stay on this screen.
        // Non-premium users are judged on TotalCount instead: a TotalCount of 2 or more sends them
        // to the paywall. Everyone else opens the add-chart screen. Both navigations pass this
        // screen's name as the Screen query value.
        if (IsPremium && countActiveChats >= 10)
        {
            _dialog.ShowToast(Strings.Custom_chart_limit__10__reached, Strings.Ok, AppConstants.Blue200.ToColor(), AppConstants.Burgundy900.ToColor(), AppConstants.Burgundy900.ToColor(), Utilities.Enums.ToastLength.Long);
            return;
        }
        else if (!IsPremium && (_connections?.TotalCount ?? 0) >= 2)
            await _navigation.GoToAsync(nameof(ConnectionPaywallViewModel) + $"?Screen={nameof(AddConnectionViewModel)}", true);
        else
            await _navigation.GoToAsync(nameof(AddChartViewModel) + $"?Screen={nameof(AddConnectionViewModel)}", true);
    }

    /// <summary>
    /// Method to show the add chart from phone contact screen
    /// </summary>
    [RelayCommand]
    private async Task AddContactsChartAsync()
    {
        // The permission request is made only if the check does not already report Granted. If the
        // user refuses, the method returns silently without navigating.
        if (await Permissions.CheckStatusAsync<Permissions.ContactsRead>() != PermissionStatus.Granted)
            if (await Permissions.RequestAsync<Permissions.ContactsRead>() != PermissionStatus.Granted)
                return;
        await _navigation.GoToAsync(nameof(ContactsViewModel), true);
    }
    #endregion
}
