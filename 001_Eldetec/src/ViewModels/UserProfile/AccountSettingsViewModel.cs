/*
 * Backs the account settings screen. On init it reads the cached user profile and the subscription
 * state, derives the premium and sneak-peek flags, and fills an AccountSettingsModel for display,
 * all under the base class's spinner and error handling. Commands delete the account and log out,
 * navigate to the edit and paywall routes, or restore a store subscription. Restoring connects to
 * in-app billing, picks the newest purchase among the known subscription product ids, sends it to
 * the subscription service, caches the returned profile under the same "UserProfile" key that init
 * reads, and refreshes the premium display.
 */
using CommunityToolkit.Mvvm.Input;
using Eldetec.Models.Data;
using Eldetec.Models.Request;
using Eldetec.Resources.Strings;
using Eldetec.Services.Analytics;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Eldetec.Services.Profile;
using Eldetec.Services.Subscription;
using Eldetec.Utilities.Enums;
using Eldetec.Utilities.Extensions;
using Microsoft.Maui.ApplicationModel;
using Plugin.InAppBilling;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Eldetec.ViewModels.UserProfile;

public partial class AccountSettingsViewModel : BaseViewModel
{
    private readonly IProfileService _profile;
    private readonly IAnalyticsService _analytics;
    private readonly IInAppBilling _inAppBilling;
    private readonly ISubscriptionService _subscription;

    private bool _isPremium;
    private string _appVersion;
    private bool _isInSneakPeekMode;
    private string _eldetecSubscriptionStatus;
    private AccountSettingsModel _accountSettingsModel;

    public bool IsPremium
    {
        get => _isPremium;
        set
        {
            if (_isPremium == value)
                return;

            _isPremium = value;

            OnPropertyChanged();
        }
    }

    public string AppVersion
    {
        get => _appVersion;
        set
        {
            if(string.Equals(_appVersion, value, StringComparison.Ordinal))
                return;

            _appVersion = value;
            OnPropertyChanged();
        }
    }

    public bool IsInSneakPeekMode
    {
        get => _isInSneakPeekMode;
        set
        {
            if (_isInSneakPeekMode == value)
                return;

            _isInSneakPeekMode = value;

            OnPropertyChanged();
        }
    }

    public string EldetecSubscriptionStatus
    {
        get => _eldetecSubscriptionStatus;
        set
        {
            if (string.Equals(_eldetecSubscriptionStatus, value, StringComparison.Ordinal))
                return;

            _eldetecSubscriptionStatus = value;

            OnPropertyChanged();
        }
    }

    public AccountSettingsModel AccountSettingsModel
    {
        get => _accountSettingsModel;
        set
        {
            if (Equals(_accountSettingsModel, value))
                return;

            _accountSettingsModel = value;

            OnPropertyChanged();
        }
    }

    public AccountSettingsViewModel(ICacheService cache,
        IDialogService dialog,
        ILoadingService loading,
        ILoggingService logging,
        IPlatformService platform,
        INavigationService navigation,
        ILocalNotificationService localNotification,
        IAppInfo appInfo,
        IProfileService profile,
        IInAppBilling inAppBilling,
        IAnalyticsService analytics,
        ISubscriptionService subscription)
        : base(cache, dialog, loading, logging, platform, navigation, localNotification)
    {
        _inAppBilling = inAppBilling;
        _profile = profile;
        _analytics = analytics;
        _subscription = subscription;
        // The version text has the form v.<version> (<build>); for example, version 2.1 with build
        // 45 gives "v.2.1 (45)".
        AppVersion = $"v.{appInfo.VersionString} ({appInfo.BuildString})";
    }

    /// <summary>
    /// Runs through GetFromApiAsync with the spinner on, so the base class logs any failure and
    /// shows it as a toast. If no cached profile exists, every field is left null and the pronoun
    /// is set to Unknown.
    /// </summary>
    public override Task InitAsync() => GetFromApiAsync(async () =>
    {
        var userInformation = await _cache.GetObjectAsync<EldetecUserModel>("UserProfile");
        var isSubscriptionActive = await _subscription.IsAppSubscriptionActive();
        // Sneak peek counts only when no subscription is active. For example, sneak peek true with
        // an active subscription gives IsInSneakPeekMode false and IsPremium true.
        IsInSneakPeekMode = (userInformation?.IsInSneakPeekMode ?? false) && !isSubscriptionActive;
        IsPremium = IsInSneakPeekMode || isSubscriptionActive;
        AccountSettingsModel = new AccountSettingsModel
        {
            Name = userInformation?.FirstName,
            Pronoun = userInformation?.Pronoun ?? PronounType.Unknown,
            PhoneNumber = userInformation?.PhoneNumber?.FormatPhoneNumber(""),
            Email = userInformation?.Email,
            BirthDate = userInformation?.BirthDate,
            BirthPlaceId = userInformation?.PlaceId,
            BirthPlace = userInformation?.BirthPlace,
            HomeTown = userInformation?.HomeTown,
        };

        // A birth time that fails to parse leaves ts at TimeSpan.Zero, which displays as midnight;
        // "14:30" parses to 14 hours 30 minutes.
        if (userInformation?.BirthTime != null)
        {
            TimeSpan.TryParse(userInformation?.BirthTime, out TimeSpan ts);
            AccountSettingsModel.BirthTime = ts;
        }

        EldetecSubscriptionStatus = IsPremium ? Strings.ELDETEC_All_Access : Strings.ELDETEC_Free;

    }, true);

    /// <summary>
    /// The toolkit generates DeleteAccountCommand from this method. Nothing happens if the user
    /// cancels the confirmation.
    /// </summary>
    [RelayCommand]
    private async Task DeleteAccountAsync()
    {
        var result = await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(Strings.DeleteAccountConfirmationMessage, Strings.DeleteAccount, Strings.Delete, Strings.Cancel);
        if (result)
        {
            // Deletion is awaited, so a failure is reported and stops the logout and confirmation
            // below.
            try
            {
                await _profile.DeleteAccountAsync(AccountSettingsModel?.Email);
            }
            catch (Exception ex)
            {
                _logging.Log(ex);
                _dialog.ShowToast(ex.Message, ToastType.Warning, ToastLength.Long);
                return;
            }
            // Analytics, logout and the final alert run only after deletion succeeds. Logout
            // clears notifications and the cache and returns to the login page before the alert
            // appears.
            _analytics.LogEvent("user_account_deleted");
            await LogUserOutAsync(true);
            Acr.UserDialogs.UserDialogs.Instance.Alert("Your account has been deleted.");
        }
    }

    [RelayCommand]
    private Task EditPersonalInfo() => _navigation.GoToAsync("EditAccountSettingsViewModel");

    [RelayCommand]
    private Task UpgradePremiumAsync() => _navigation.GoToAsync("SubscriptionPaywallViewModel");

    /// <summary>
    /// Runs with the spinner under GetFromApiAsync, but the inner catch logs and absorbs billing
    /// and service errors. The base class therefore sees success and shows no toast for them. The
    /// finally block disconnects billing even when the connection failed.
    /// </summary>
    [RelayCommand]
    private Task RestoreSubscriptionAsync() => GetFromApiAsync(async () =>
    {
        try
        {
            // A failed connection shows nothing to the user; only the disconnect in finally runs.
            var connectionSucceeded = await _inAppBilling.ConnectAsync();
            if (connectionSucceeded)
            {
                // Only purchases whose ProductId exactly matches one of these ids are considered;
                // all other purchases are ignored.
                var subscriptionIds = new List<string>()
                {
                    "monthly_eldetec_all_access",
                    "eldetec_all_access_quarterly",
                    "eldetec_all_access_early_bird",
                    "eldetec_all_access_yearly"
                };

                var purchases = await _inAppBilling.GetPurchasesAsync(ItemType.Subscription);
                if (purchases != null && purchases.Any(p => subscriptionIds.Any(x => x == p.ProductId)))
                {
                    // The newest transaction wins: a monthly purchase bought earlier and a yearly
                    // one bought later selects the yearly.
                    var purchase = purchases.Where(p => subscriptionIds.Any(x => x == p.ProductId)).OrderByDescending(i => i.TransactionDateUtc).ToList().FirstOrDefault();

                    if (purchase != null)
                    {
                        // The original transaction id is preferred over the transaction id, and
                        // the product id is mapped to a subscription type.
                        var response = await _subscription.UpdateAppSubscriptionDetails(new AppSubscriptionRequest(
                            purchase?.OriginalTransactionIdentifier ?? purchase?.TransactionIdentifier,
                            purchase.TransactionDateUtc,
                            purchase.ProductId.ToSubscriptionType()));

                        // The app can then store the status locally
                        await _cache.InsertObjectAsync("UserProfile", response);
                        // This flag is stored so the dashboard can pick up the changed
                        // subscription.
                        await _cache.InsertObjectAsync("ReloadDashboard", true);

                        // Premium is re-read from the subscription service instead of being
                        // inferred from the purchase, so a purchase the service does not report as
                        // active still shows Free along with a warning.
                        IsPremium = await _subscription.IsAppSubscriptionActive();
                        EldetecSubscriptionStatus = IsPremium ? Strings.ELDETEC_All_Access : Strings.ELDETEC_Free;

                        if (!IsPremium)
                        {
                            _dialog.ShowToast(Strings.No_Active_Subscription, ToastType.Warning, ToastLength.Long);
                        }
                    }
                    else
                    {
                        _dialog.ShowToast(Strings.No_subscription_found, ToastType.Warning, ToastLength.Long);
                    }
                }
                else
                {
                    _dialog.ShowToast(Strings.No_subscription_found, ToastType.Warning, ToastLength.Long);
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
    }, true);
}
