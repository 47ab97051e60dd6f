/*
 * Lets the user enter an offer code in a popup and redeem it through the subscription service.
 * RedeemCodeAsync treats a non-empty string returned by the service as an error message, shows it
 * as a toast and leaves the popup open. On success it sets a dashboard reload flag in the cache
 * and drops the cached subscription status. It then closes the popup without animation, navigates
 * back and shows a success toast. Any exception along the way is logged.
 */
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Eldetec.Resources.Strings;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Eldetec.Services.Subscription;
using Eldetec.Utilities.Enums;
using RGPopup.Maui.Services;

namespace Eldetec.ViewModels.Popup;

public partial class OfferCodePopupViewModel(
    ICacheService cache,
    IDialogService dialog,
    ILoadingService loading,
    ILoggingService logging,
    IPlatformService platform,
    INavigationService navigation,
    ILocalNotificationService localNotification,
    ISubscriptionService subscriptionService)
    : BaseViewModel(cache, dialog, loading, logging, platform, navigation, localNotification)
{
    readonly ISubscriptionService _subscriptionService = subscriptionService;
    string offerCode;
    /// <summary>
    /// A bindable error flag; nothing in this class sets it.
    /// </summary>
    bool isOfferCodeError;

    public string OfferCode
    {
        get => offerCode;
        set
        {
            if (string.Equals(offerCode, value, System.StringComparison.Ordinal))
            {
                return;
            }

            offerCode = value;
            OnPropertyChanged(nameof(OfferCode));
        }
    }

    public bool IsOfferCodeError
    {
        get => isOfferCodeError;
        set
        {
            if (isOfferCodeError == value)
            {
                return;
            }

            isOfferCodeError = value;
            OnPropertyChanged(nameof(IsOfferCodeError));
        }
    }

    [RelayCommand]
    private Task Close() => PopupNavigation.Instance.PopAsync();

    [RelayCommand]
    private async Task RedeemCodeAsync()
    {
        try
        {
            // The code is passed exactly as entered, with no trimming and no emptiness check.
            var err = await _subscriptionService.RedeemOffer(this.OfferCode);

            if (!string.IsNullOrEmpty(err))
            {
                _dialog.ShowToast(err, ToastType.Error, ToastLength.Long);

                return;
            }

            // Both cache updates are awaited before the popup closes and BackAsync runs.
            await _cache.InsertObjectAsync("ReloadDashboard", true);
            await _cache.InvalidateAsync<bool>("SubscriptionStatus");
            // Passing false turns off the closing animation.
            await PopupNavigation.Instance.PopAsync(false);
            await this.BackAsync();
            _dialog.ShowToast(Strings.Offer_Redeemed, ToastType.Success, ToastLength.Long);
        }
        catch (Exception e)
        {
            // An exception from any step is only logged, so a failure after the popup has closed
            // leaves it closed with no toast shown.
            _logging.Log(e);
        }
    }
}
