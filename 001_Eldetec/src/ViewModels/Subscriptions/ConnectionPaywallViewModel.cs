/*
 * Runs a paywall screen that sells a monthly subscription through in-app billing and then returns
 * the user to the right place. Screen and ConnectionParam are filled from navigation query values.
 * Screen picks the status bar style when going back and the destination after a purchase. The
 * purchase command connects to the store, buys, finalizes and disconnects. Only after
 * disconnecting, and only if the purchase succeeded, does it report to the subscription service,
 * write two cache entries and close.
 */
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Eldetec.Models.Request;
using Eldetec.Services.Cache;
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
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Newtonsoft.Json;
using Plugin.InAppBilling;
using IBrowser = Microsoft.Maui.ApplicationModel.IBrowser;

namespace Eldetec.ViewModels.Subscriptions;

[QueryProperty(ScreenKey, ScreenKey)]
[QueryProperty(ConnectionKey, ConnectionKey)]
public partial class ConnectionPaywallViewModel(
    ICacheService cache,
    IDialogService dialog,
    ILoadingService loading,
    ILoggingService logging,
    IPlatformService platform,
    INavigationService navigation,
    ILocalNotificationService localNotification,
    IBrowser browser,
    IDeviceInfo deviceInfo,
    IInAppBilling inAppBilling,
    ISubscriptionService subscription) : BaseViewModel(cache, dialog, loading, logging, platform, navigation, localNotification)
{
    /// <summary>
    /// Services beyond those passed to BaseViewModel, kept for the browser links, the device
    /// platform check, billing and the subscription update.
    /// </summary>
    private readonly IBrowser _browser = browser;
    private readonly IDeviceInfo _deviceInfo = deviceInfo;
    private readonly IInAppBilling _inAppBilling = inAppBilling;
    private readonly ISubscriptionService _subscription = subscription;

    /// <summary>
    /// The key equals the property name, so the QueryProperty attribute maps the "Screen" query
    /// parameter onto this setter; CloseAsync reuses the key when it builds the onward query.
    /// </summary>
    public const string ScreenKey = nameof(Screen);
    private string? _screen;

    public string Screen
    {
        get => this._screen;
        set
        {
            // The comparison is ordinal, and an equal value returns here without raising a change
            // notification.
            if (string.Equals(this._screen, value, StringComparison.Ordinal))
            {
                return;
            }

            this._screen = value;

            this.OnPropertyChanged(nameof(this.Screen));
        }
    }
    /// <summary>
    /// Write-only input: the JSON text becomes _connection, and a null or empty value is ignored so
    /// any earlier connection stays.
    /// </summary>
    public const string ConnectionKey = nameof(ConnectionParam);
    private ConnectionRequest _connection;
    public string ConnectionParam
    {
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            // The value must be JSON for a ConnectionRequest; CloseAsync serializes it again and
            // forwards it to AddChartViewModel.
            this._connection = JsonConvert.DeserializeObject<ConnectionRequest>(value);
        }
    }

    public override Task InitAsync()
    {
        // iOS gets a transparent bar and other platforms Blue100; BackAsync and CloseAsync use the
        // same pair when they return anywhere but the connections tab.
        this._platform.SetStatusBarStyle(this._deviceInfo.Platform == DevicePlatform.iOS ? AppConstants.Transparent : AppConstants.Blue100, true);

        return base.InitAsync();
    }

    public override Task BackAsync()
    {
        // Returning to the connections tab restores the black style, matching the first branch of
        // CloseAsync.
        if (this.Screen == "ConnectionsTabViewModel")
        {
            this._platform.SetStatusBarStyle(AppConstants.Black, false);
        }
        else
        {
            this._platform.SetStatusBarStyle(this._deviceInfo.Platform == DevicePlatform.iOS ? AppConstants.Transparent : AppConstants.Blue100, true);
        }

        return base.BackAsync();
    }

    [RelayCommand]
    private Task TermsOfServiceAsync()
    {
        return this._browser.OpenAsync("https://www.starchart.example/terms-and-conditions", BrowserLaunchMode.External);
    }

    [RelayCommand]
    private Task PrivacyPolicyAsync()
    {
        return this._browser.OpenAsync("https://www.starchart.example/privacy-policy", BrowserLaunchMode.External);
    }

    [RelayCommand]
    private Task EldetecAllAccessAsync()
    {
        return this.GetFromApiAsync(async () =>
        {
            // Declared outside the try so the result is still readable after the finally has
            // disconnected.
            InAppBillingPurchase? purchase = null;

            try
            {
                // If the store connection fails the flow stops here, though the finally still
                // disconnects.
                var connect = await this._inAppBilling.ConnectAsync(true);

                if (!connect)
                {
                    return;
                }

                // When payments are not allowed, purchase stays null and the server update below
                // is skipped.
                if (this._inAppBilling.CanMakePayments)
                {
                    var productId = "monthly_eldetec_all_access";

                    purchase = await this._inAppBilling.PurchaseAsync(productId, itemType: ItemType.Subscription);

                    // Only the Purchased state is finalized; any other state is left alone and
                    // also skips the server update.
                    if (purchase?.State == PurchaseState.Purchased)
                    {
                        await this._inAppBilling.FinalizePurchaseAsync(purchase.TransactionIdentifier);
                    }
                }
            }
            catch (Exception ex)
            {
                // Store errors are logged and swallowed. If FinalizePurchaseAsync is what throws,
                // purchase is already Purchased, so the server update below still runs.
                this._logging.Log(ex);
            }
            finally
            {
                // In the finally so the store connection is released on every path, including the
                // early return.
                await this._inAppBilling.DisconnectAsync();
            }

            if (purchase?.State == PurchaseState.Purchased)
            {
                // The original transaction identifier is preferred, falling back to this
                // transaction's own identifier, and it is sent with the transaction time and the
                // Monthly type.
                var response = await this._subscription.UpdateAppSubscriptionDetails(new AppSubscriptionRequest(
                    purchase.OriginalTransactionIdentifier ?? purchase.TransactionIdentifier,
                    purchase.TransactionDateUtc,
                    SubscriptionType.Monthly,
                    true));

                // Both cache writes are awaited before CloseAsync navigates away.
                await this._cache.InsertObjectAsync("UserProfile", response);

                await this._cache.InsertObjectAsync("ReloadDashboard", true);

                await this.CloseAsync();
            }
        });
    }

    private Task CloseAsync()
    {
        // Routes by the calling screen. For "ConfirmationInviteViewModel", the query carries
        // Screen=ConnectionPaywallViewModel plus the connection JSON and is appended to the
        // AddChartViewModel route. Any other value, null included, pops back one level.
        switch (this.Screen)
        {
            case "ConnectionsTabViewModel":
                this._platform.SetStatusBarStyle(AppConstants.Black, false);

                return this._navigation.GoToAsync("..");
            // The UriBuilder is used only to assemble the query string, which is appended directly
            // after the route name.
            case "ConfirmationInviteViewModel":
                var uriAccept = new UriBuilder();
                uriAccept.AppendQueryParameter(ScreenKey, nameof(ConnectionPaywallViewModel));
                uriAccept.AppendQueryParameter(ConnectionKey, JsonConvert.SerializeObject(this._connection));

                return this._navigation.GoToAsync($"AddChartViewModel{uriAccept.Query}");
            default:
                this._platform.SetStatusBarStyle(this._deviceInfo.Platform == DevicePlatform.iOS ? AppConstants.Transparent : AppConstants.Blue100, true);

                return this._navigation.GoToAsync("..");
        }
    }
}
