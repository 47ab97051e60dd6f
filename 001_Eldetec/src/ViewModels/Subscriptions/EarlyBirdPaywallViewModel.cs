/*
 * Drives an early-bird subscription paywall: it builds the list of features shown, fills the price
 * texts from the in-app store and runs the purchase. InitAsync connects to the store, reads two
 * subscription products and rewrites the four bound text properties. If the early-bird product is
 * missing or anything throws, those texts keep their fixed defaults. The purchase command buys and
 * finalizes the early-bird product, disconnects, and only then reports a successful purchase to
 * the subscription service. Each flow opens its own store connection and closes it in a finally
 * block.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Input;
using Eldetec.Models.Request;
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
using Eldetec.ViewModels.Subscriptions.Cells;
using PropertyChanged;
using Plugin.InAppBilling;
using Eldetec.Models.Data;
using Eldetec.Utilities.Enums;

// Only this class relies on weaving; the other view models notify by themselves.
[assembly: FilterType("Eldetec.ViewModels.Subscriptions.EarlyBirdPaywallViewModel")]

namespace Eldetec.ViewModels.Subscriptions;

public partial class EarlyBirdPaywallViewModel : BaseViewModel
{
    #region Variables
    private readonly IInAppBilling _inAppBilling;
    private readonly ISubscriptionService _subscription;
    #endregion

    #region Observable Properties
    /// <summary>
    /// These texts start with fixed prices so the screen has content before InitAsync runs.
    /// InitAsync replaces them only when the store returns the early-bird product.
    /// </summary>
    public string EarlyBirdTitle3Text { get; set; } = string.Format(Strings.EarlyBirdTitle3, "$69.99");

    public string EarlyBirdBodyText { get; set; } = string.Format(Strings.EarlyBirdBody, "$69.99", "$5.99");

    public string EarlyBirdDisclaimerText { get; set; } = string.Format(Strings.EarlyBirdDisclaimer, "$69.99", "$89.99");

    public string SubscribeNowText { get; set; } = string.Format(Strings.Subscribe_Now_for__0__Year, "$69.99");

    public ObservableCollection<SubscriptionCellViewModel> Items { get; set; } = new();
    #endregion

    #region Constructors
    public EarlyBirdPaywallViewModel(ICacheService cache, IDialogService dialog, ILoadingService loading,
        ILoggingService logging, IPlatformService platform, INavigationService navigation, ILocalNotificationService localNotification,
        IInAppBilling inAppBilling, ISubscriptionService subscription)
        : base(cache, dialog, loading, logging, platform, navigation, localNotification)
    {
        _inAppBilling = inAppBilling;
        _subscription = subscription;

        // Four feature cells are added in the order they are displayed. Each cell takes an icon
        // glyph, a title and a description.
        Items.Add(new SubscriptionCellViewModel("\ue02f",
                                                Strings.Birth_Chart,
                                                Strings.An_in_depth_birth_chart_reading_with_your_planets_explored_fully_as_personalized_spiritual_paths__Learn_about_the_gifts_and_challenges_of_each_of_your_planets_as_well_as_their_needs_in_relationships_));
        Items.Add(new SubscriptionCellViewModel("\uf745",
                                                Strings.Daily,
                                                Strings.Personalized_lunar_weather_events_revealing_where_the_Moon_is_passing_through_your_chart__Daily_Transit_Reminders_help_you_tune_in_to_your_needs_and_inspire_you_to_take_action_));
        Items.Add(new SubscriptionCellViewModel("\u23f0",
                                                Strings.Transits,
                                                Strings.Short_and_long_term_transits_personalized_to_your_chart_to_help_you_navigate_life_in_harmony_with_the_cosmos_));
        Items.Add(new SubscriptionCellViewModel("\uf4d7",
                                                Strings.Time_Scroll,
                                                Strings.Jump_forwards_or_backwards_in_time_to_read_about_upcoming_opportunities_or_to_understand_any_crossroads_in_your_past_));
    }
    #endregion

    #region Lifecycle
    public override async Task InitAsync()
    {
        try
        {
            // The finally block disconnects even when connecting or querying throws, so the store
            // session never stays open after InitAsync.
            await _inAppBilling.ConnectAsync();
            var productInfo = await _inAppBilling.GetProductInfoAsync(ItemType.Subscription, "eldetec_all_access_yearly", "eldetec_all_access_early_bird");
            // The yearly price only feeds the disclaimer. If that product is absent, its fixed
            // text is used instead.
            var yearlyPrice = productInfo?.FirstOrDefault(x => x.ProductId == "eldetec_all_access_yearly")?.LocalizedPrice ?? "$89.99";
            var launch = productInfo?.FirstOrDefault(x => x.ProductId == "eldetec_all_access_early_bird");
            // When the early-bird product is not returned, nothing is overwritten and the default
            // texts remain.
            if (launch != null)
            {
                // MicrosPrice is in millionths, so the yearly price is spread over twelve months.
                // For example, 69,990,000 becomes 69.99, then 5.8325 per month.
                double price = launch.MicrosPrice / 1000000d / 12d;
                var earlyBirdPrice = launch.LocalizedPrice ?? "$69.99";
                // Truncating rather than rounding keeps the monthly figure from exceeding the real
                // price. 5.8325 × 100 = 583.25, truncated to 583, then 5.83.
                var earlyBirdMonthlyPrice = $"{(Math.Truncate(price * 100) / 100):N2}" ?? "$5.99";
                EarlyBirdTitle3Text = string.Format(Strings.EarlyBirdTitle3, earlyBirdPrice);
                EarlyBirdBodyText = string.Format(Strings.EarlyBirdBody, earlyBirdPrice, earlyBirdMonthlyPrice);
                EarlyBirdDisclaimerText = string.Format(Strings.EarlyBirdDisclaimer, earlyBirdPrice, yearlyPrice);
                SubscribeNowText = string.Format(Strings.Subscribe_Now_for__0__Year, earlyBirdPrice);
            }
        }
        catch (Exception e)
        {
            _logging.Log(e);
        }
        finally
        {
            await _inAppBilling.DisconnectAsync();
        }
    }
    #endregion

    #region Methods
    public override Task BackAsync()
    {
        // The status bar style is reset before the base navigation back runs.
        _platform.SetStatusBarStyle(AppConstants.Black);
        return base.BackAsync();
    }
    #endregion

    #region Relay Commands
    [RelayCommand]
    private Task PurchaseSubscriptionAsync() => GetFromApiAsync(async () =>
    {
        // This is declared outside the try so the result is still available after the store
        // connection closes in finally.
        InAppBillingPurchase purchase = null;
        try
        {
            var connected = await _inAppBilling.ConnectAsync();
            if (connected)
            {
                // If payments are not possible, no purchase is attempted, purchase stays null and
                // the backend update below is skipped.
                if (_inAppBilling.CanMakePayments)
                {
                    purchase = await _inAppBilling.PurchaseAsync("eldetec_all_access_early_bird", ItemType.Subscription);
                    // Only a Purchased state is finalized. Any other state, or a null result,
                    // leaves the transaction untouched.
                    if (purchase?.State == PurchaseState.Purchased)
                    {
                        await _inAppBilling.FinalizePurchaseAsync(purchase.TransactionIdentifier);
                    }
                }
            }
        }
        catch (Exception e)
        {
            _logging.Log(e);
        }
        finally
        {
            await _inAppBilling.DisconnectAsync();
        }

        // The server update runs after disconnecting and only for a purchase that reached
        // Purchased. Errors logged above never get here.
        if (purchase?.State == PurchaseState.Purchased)
        {
            var user = await _subscription.UpdateAppSubscriptionDetails(new AppSubscriptionRequest(
                purchase.OriginalTransactionIdentifier ?? purchase.TransactionIdentifier,
                purchase.TransactionDateUtc,
                SubscriptionType.EarlyBird,
                true));
            // The returned user replaces the cached profile. The reload flag is stored before
            // navigating back.
            await _cache.InsertObjectAsync("UserProfile", user);
            await _cache.InsertObjectAsync("ReloadDashboard", true);
            await BackAsync();
        }
    }, true, null, true, true);
    #endregion
}
