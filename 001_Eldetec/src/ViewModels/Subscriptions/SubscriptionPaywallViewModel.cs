/*
 * Runs a subscription paywall. It lists feature cards and three plan cells, tracks which plan is
 * selected, and carries out purchases and restores through the in-app billing plugin. The
 * constructor fills the feature list, then picks the plan cells and the default selection
 * according to whether the current time falls inside the offer window. InitAsync swaps each plan's
 * hard-coded price for the store's localized price when the store returns one, and refreshes the
 * button text. A successful purchase or restore is sent to the subscription service, the returned
 * user is cached along with a dashboard-reload flag, and the page navigates back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Eldetec.Models.Data;
using Eldetec.Models.Request;
using Eldetec.Pages.Popup;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Logging;
using Eldetec.Services.Loading;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Eldetec.Services.Subscription;
using Eldetec.Utilities.Constants;
using Eldetec.Utilities.Enums;
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Subscriptions.Cells;
using Microsoft.Maui.ApplicationModel;
using Plugin.InAppBilling;
using RGPopup.Maui.Services;
using AppResources = Eldetec.Resources.Strings.Strings;

namespace Eldetec.ViewModels.Subscriptions;

public partial class SubscriptionPaywallViewModel: BaseViewModel
{
    private readonly ILauncher _launcher;
    private readonly IInAppBilling _inAppBilling;
    private readonly ISubscriptionService _subscription;
    
    /// <summary>
    /// The offer bounds are static so the early-bird field initializer below can read them, because
    /// instance field initializers cannot reference other instance fields. The end time of 23:59:59
    /// makes the last day fully inclusive.
    /// </summary>
    private static readonly DateTime _startDate = new(2024, 11, 29);
    private static readonly DateTime _endDate = new(2024, 12, 2, 23, 59, 59);

    /// <summary>
    /// Both ends of the window are inclusive and the clock is read on every access. The constructor
    /// uses the result only once, so crossing a boundary while the page is open does not change the
    /// plan list.
    /// </summary>
    public bool HasActiveOffers => DateTime.Now >= _startDate && DateTime.Now <= _endDate;
    
    /// <summary>
    /// Each plan cell holds a store product identifier, a title, a period and a fallback price that
    /// is shown until InitAsync loads store prices, plus a format resource.
    /// </summary>
    private readonly SubscriptionTypeCellViewModel _monthlySubscriptionCell = new("monthly_eldetec_all_access", AppResources.Monthly, AppResources.One_month, "$9.49", AppResources.MonthlyPriceFormat);
    private readonly SubscriptionTypeCellViewModel _quarterlySubscriptionCell = new("eldetec_all_access_quarterly", AppResources.Three_months, AppResources.Three_months, "$24.99", AppResources.QuarterlyPriceFormat);
    private readonly SubscriptionTypeCellViewModel _yearlySubscriptionCell = new("eldetec_all_access_yearly", AppResources.Annual, AppResources.One_year, "$89.99", AppResources.YearlyPriceFormat);
    /// <summary>
    /// The early-bird cell also carries the full yearly price and the offer window bounds.
    /// </summary>
    private readonly SubscriptionOfferTypeCellViewModel _earlyBirdSubscriptionCell = new("eldetec_all_access_early_bird", AppResources.One_Year_All_Access, AppResources.One_year, "$59.99", "$89.99", _startDate, _endDate);

    private ISubscriptionTypeCellViewModel? _currentSubscription;
    private string? _subscriptionButtonText;
    private ObservableCollection<SubscriptionCellViewModel> _items = new();
    private ObservableCollection<ISubscriptionTypeCellViewModel> _subscriptions = new();

    /// <summary>
    /// Assigning a new value deselects the previous cell, selects the new one and rebuilds the
    /// button text before PropertyChanged is raised, so bindings see a consistent state.
    /// </summary>
    public ISubscriptionTypeCellViewModel? CurrentSubscription
    {
        get => _currentSubscription;
        set
        {
            if (Equals(_currentSubscription, value)) return;

            // The old value must be captured before the field is overwritten; otherwise the change
            // handler would receive the new cell as both arguments.
            var oldValue = CurrentSubscription;
            _currentSubscription = value;
            
            OnCurrentSubscriptionChanged(oldValue, CurrentSubscription);
            OnPropertyChanged();
        }
    }

    public ObservableCollection<SubscriptionCellViewModel> Items
    {
        get => _items;
        set
        {
            if (Equals(_items, value)) return;
            _items = value;
            OnPropertyChanged();
        }
    }
    
    /// <summary>
    /// After construction this holds exactly three plan cells.
    /// </summary>
    public ObservableCollection<ISubscriptionTypeCellViewModel> Subscriptions
    {
        get => _subscriptions;
        set
        {
            if (Equals(_subscriptions, value)) return;
            _subscriptions = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Built from the selected plan's period and price; ordinal comparison avoids redundant change
    /// notifications.
    /// </summary>
    public string? SubscriptionButtonText
    {
        get => _subscriptionButtonText;
        set
        {
            if (string.Equals(_subscriptionButtonText, value, StringComparison.Ordinal)) return;
            _subscriptionButtonText = value;
            OnPropertyChanged();
        }
    }

    #region *** Constructor ***

    public SubscriptionPaywallViewModel(ICacheService cache, IDialogService dialog, ILoadingService loading, ILoggingService logging,
        IPlatformService platform, INavigationService navigation, ILocalNotificationService localNotification, ILauncher launcher,
        IInAppBilling inAppBilling, ISubscriptionService subscription) : base(cache, dialog, loading,
        logging, platform, navigation, localNotification)
    {
        _launcher = launcher;
        _inAppBilling = inAppBilling;
        _subscription = subscription;
        
        // Cards with a single message pass empty strings for the second and third messages.
        Items.Add(new SubscriptionCellViewModel("ic_more_charts", AppResources.MoreChartsTitle, AppResources.MoreChartsMessage1, AppResources.MoreChartsMessage2, AppResources.MoreChartsMessage3));
        Items.Add(new SubscriptionCellViewModel("ic_compare_charts", AppResources.Compare_Charts, AppResources.CompareChartsMessage1, AppResources.CompareChartsMessage2, AppResources.CompareChartsMessage3));
        Items.Add(new SubscriptionCellViewModel("ic_time_scroll", AppResources.Time_Scroll, AppResources.TimeScrollMessage, string.Empty, string.Empty));
        Items.Add(new SubscriptionCellViewModel("ic_gifts_challenges", AppResources.GiftsChallengesTitle, AppResources.GiftsChallengesMessage, string.Empty, string.Empty));
        Items.Add(new SubscriptionCellViewModel("ic_transit_reminders", AppResources.Transit_Reminders, AppResources.TransitRemindersMessage, string.Empty, string.Empty));
        Items.Add(new SubscriptionCellViewModel("ic_birth_chart", AppResources.BirthChartTitle, AppResources.BirthChartMessage1, AppResources.BirthChartMessage2, AppResources.BirthChartMessage3));
        
        // Outside the window the order is quarterly, monthly, yearly. Inside it the yearly cell is
        // dropped and the order becomes quarterly, early-bird, monthly.
        Subscriptions.Add(_quarterlySubscriptionCell);
        Subscriptions.Add(HasActiveOffers ? _earlyBirdSubscriptionCell : _monthlySubscriptionCell);
        Subscriptions.Add(HasActiveOffers ? _monthlySubscriptionCell : _yearlySubscriptionCell);
        
        // Assigning through the property rather than the field runs the selection logic, so the
        // default cell is flagged and the button text is set from its fallback price.
        CurrentSubscription = HasActiveOffers ? _earlyBirdSubscriptionCell : _monthlySubscriptionCell;
    }
    #endregion

    #region *** Base Methods ***

    public override async Task InitAsync()
    {
        try
        {
            // All four product ids are queried, including early-bird when it is not shown, so
            // every cell gets a store price if one exists.
            await _inAppBilling.ConnectAsync();
            
            var productIds = new[]
            {
                _yearlySubscriptionCell.Identifier,
                _monthlySubscriptionCell.Identifier,
                _quarterlySubscriptionCell.Identifier,
                _earlyBirdSubscriptionCell.Identifier
            };

            var products = await _inAppBilling.GetProductInfoAsync(ItemType.Subscription, productIds);
            var monthlyProduct = products?.FirstOrDefault(x => x.ProductId == _monthlySubscriptionCell.Identifier);
            var quarterlyProduct = products?.FirstOrDefault(x => x.ProductId == _quarterlySubscriptionCell.Identifier);
            var yearlyProduct = products?.FirstOrDefault(x => x.ProductId == _yearlySubscriptionCell.Identifier);
            var earlyBirdProduct = products?.FirstOrDefault(x => x.ProductId == _earlyBirdSubscriptionCell.Identifier);
            
            // A missing product or a null product list keeps the hard-coded price; for example, if
            // the store returns no monthly product, the monthly cell still shows "$9.49".
            _monthlySubscriptionCell.Price = monthlyProduct?.LocalizedPrice ?? "$9.49";
            _quarterlySubscriptionCell.Price = quarterlyProduct?.LocalizedPrice ?? "$24.99";
            _yearlySubscriptionCell.Price = yearlyProduct?.LocalizedPrice ?? "$89.99";
            _earlyBirdSubscriptionCell.Price = earlyBirdProduct?.LocalizedPrice ?? "$59.99";
            // The early-bird full price mirrors the yearly store price, so both amounts appear in
            // the same currency.
            _earlyBirdSubscriptionCell.FullPrice = yearlyProduct?.LocalizedPrice ?? "$89.99";
            // This refresh is needed because changing Price on the selected cell does not run
            // OnCurrentSubscriptionChanged, which would otherwise leave the fallback price in the
            // button.
            SubscriptionButtonText = string.Format(AppResources.SubscriptionButtonFormat, CurrentSubscription!.Period, CurrentSubscription.Price);
        }
        catch (Exception ex)
        {
            // Any failure, including the connect call, is logged and swallowed, which leaves the
            // fallback prices in place; the finally block disconnects either way.
            _logging.Log(ex);
        }
        finally
        {
            await _inAppBilling.DisconnectAsync();
        }
    }

    public override Task BackAsync()
    {
        // Resets the status bar style before leaving. Purchase and restore also exit through this
        // override.
        _platform.SetStatusBarStyle(AppConstants.Black, false);
        return base.BackAsync();
    }
    #endregion

    #region *** Commands ***

    /// <summary>
    /// The toolkit generates SelectSubscriptionCommand from this method. A null argument is
    /// ignored, so the selection cannot be cleared this way.
    /// </summary>
    [RelayCommand]
    private void SelectSubscription(ISubscriptionTypeCellViewModel? item)
    {
        if (item == null) return;
        CurrentSubscription = item;
    }

    [RelayCommand]
    private Task RedeemCode() => PopupNavigation.Instance.PushAsync(new OfferCodePopup());

    /// <summary>
    /// The generated command is PurchaseSubscriptionCommand, because the toolkit strips the Async
    /// suffix.
    /// </summary>
    [RelayCommand]
    private Task PurchaseSubscriptionAsync()
    {
        return GetFromApiAsync(async () =>
        {
            // This stays null if the connection fails, payments are disabled or an exception is
            // thrown, and in those cases the backend update below is skipped.
            InAppBillingPurchase? purchase = null;
            try
            {
                if (await _inAppBilling.ConnectAsync())
                {
                    if (_inAppBilling.CanMakePayments)
                    {
                        purchase = await _inAppBilling.PurchaseAsync(CurrentSubscription!.Identifier, ItemType.Subscription);
                        // Only a purchase in the Purchased state is finalized; any other state
                        // skips both finalization and the backend update.
                        if (purchase?.State == PurchaseState.Purchased)
                        {
                            await _inAppBilling.FinalizePurchaseAsync(purchase.TransactionIdentifier);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logging.Log(ex);
            }
            finally
            {
                await _inAppBilling.DisconnectAsync();
            }

            // This block runs after the store connection has been closed and outside the try, so
            // exceptions from the backend or cache are not logged by this method's catch.
            if (purchase?.State == PurchaseState.Purchased)
            {
                // The original transaction id is preferred, falling back to this transaction's id.
                // The product id is mapped to a subscription type, and the last argument is true
                // here where restore passes null.
                var user = await _subscription.UpdateAppSubscriptionDetails(new AppSubscriptionRequest(purchase.OriginalTransactionIdentifier ?? purchase.TransactionIdentifier, purchase.TransactionDateUtc, CurrentSubscription!.Identifier.ToSubscriptionType(), true));
                // The cached profile and the reload flag are written under fixed keys that other
                // screens must read with the same strings.
                await _cache.InsertObjectAsync("UserProfile", user);
                await _cache.InsertObjectAsync("ReloadDashboard", true);
                await BackAsync();
            }
        });
    }

    [RelayCommand]
    private Task RestoreSubscriptionAsync()
    {
        // Restore reads the store's subscription purchases, keeps only the four known product ids
        // and reports the most recent one by transaction date. The id list repeats the cell
        // identifiers, so a new plan must be added in both places.
        return GetFromApiAsync(async () =>
        {
            try
            {
                // If connecting returns false, the method ends without any toast.
                if (await _inAppBilling.ConnectAsync())
                {
                    var subscriptionIds = new List<string>
                    {
                        "eldetec_all_access_early_bird",
                        "eldetec_all_access_yearly",
                        "monthly_eldetec_all_access",
                        "eldetec_all_access_quarterly"
                    };

                    var purchases = await _inAppBilling.GetPurchasesAsync(ItemType.Subscription);
                    if (purchases != null && purchases.Any(p => subscriptionIds.Any(x => x == p.ProductId)))
                    {
                        // Sorting by TransactionDateUtc descending means that, with both a yearly
                        // and a monthly purchase present, the later one is restored.
                        var sub = purchases
                            .Where(p => subscriptionIds.Any(x => x == p.ProductId))
                            .OrderByDescending(i => i.TransactionDateUtc)
                            .ToList()
                            .FirstOrDefault();

                        if (sub != null)
                        {
                            var user = await _subscription.UpdateAppSubscriptionDetails(new AppSubscriptionRequest(sub?.OriginalTransactionIdentifier ?? sub?.TransactionIdentifier, sub!.TransactionDateUtc, sub.ProductId.ToSubscriptionType(), null));
                            await _cache.InsertObjectAsync("UserProfile", user);
                            await _cache.InsertObjectAsync("ReloadDashboard", true);

                            // A restored purchase may already be expired, so the backend decides
                            // whether the page closes or the user is warned.
                            if (await _subscription.IsAppSubscriptionActive())
                            {
                                await BackAsync();
                            }
                            else
                            {
                                _dialog.ShowToast(AppResources.No_Active_Subscription, ToastType.Warning, ToastLength.Long);
                            }
                        }
                        else
                        {
                            _dialog.ShowToast(AppResources.No_subscription_found, ToastType.Warning, ToastLength.Long);
                        }
                    }
                    else
                    {
                        // Reached when the store returns no purchases or none of them match a
                        // known product id.
                        _dialog.ShowToast(AppResources.No_subscription_found, ToastType.Warning, ToastLength.Long);
                    }
                }
            }
            catch (Exception ex)
            {
                _logging.Log(ex);
            }
            finally
            {
                await _inAppBilling.DisconnectAsync();
            }
        });
    }

    #endregion

    #region *** Methods ***

    /// <summary>
    /// A null new value returns early, leaving all flags and the button text unchanged. Selecting
    /// quarterly after monthly clears monthly's flag, sets quarterly's and formats the button with
    /// the quarterly period and its current price, such as "$24.99" before store prices load.
    /// </summary>
    private void OnCurrentSubscriptionChanged(ISubscriptionTypeCellViewModel? oldValue, ISubscriptionTypeCellViewModel? newValue)
    {
        if(newValue == null) return;
        
        if (oldValue != null)
        {
            oldValue.IsSelected = false;
        }
        
        newValue.IsSelected = true;
        
        SubscriptionButtonText = string.Format(AppResources.SubscriptionButtonFormat, newValue.Period, newValue.Price);
    }
    #endregion
}
