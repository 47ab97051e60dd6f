/*
 * Runs a gift-subscription invite popup. It holds the invitee's name, phone, email, user id and
 * birth date, buys a gift subscription through in-app billing, then sends the gift through the SMS
 * service. Both commands use PurchaseGiftAsync and act only when the purchase state is Purchased.
 * Invite also records the contact through the connections service and flags the dashboard for
 * reload, while Skip only sends the gift. After a successful send, both close the popup and open
 * the gift confirmation page with the escaped name.
 */
using CommunityToolkit.Mvvm.Input;
using Eldetec.Models.Request;
using Eldetec.Resources.Strings;
using Eldetec.Services.Cache;
using Eldetec.Services.Connection;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Eldetec.Services.Sms;
using Eldetec.Utilities.Enums;
using Plugin.InAppBilling;
using RGPopup.Maui.Services;

namespace Eldetec.ViewModels.Connections;

public partial class InviteConnectionViewModel: BaseViewModel
{
    readonly ISmsService _sms;
    readonly IInAppBilling _inAppBilling;
    readonly IConnectionsService _connections;

    /// <summary>
    /// True from 1 February up to, but not including, 1 March of the current year in local time.
    /// For example, 29 February gives true and 1 March at midnight gives false. It selects the
    /// product id used in PurchaseGiftAsync.
    /// </summary>
    private bool _isValentineGift => DateTime.Now >= new DateTime(DateTime.Today.Year, 2, 1) && DateTime.Now < new DateTime(DateTime.Today.Year, 3, 1);

    private string name;
    public string Name
    {
        get => name;
        set
        {
            // An ordinal equality check means setting the same text again raises no change
            // notification.
            if (string.Equals(name, value, StringComparison.Ordinal))
                return;
            name = value;
            OnPropertyChanged(nameof(Name));
        }
    }

    private string phone;
    public string Phone
    {
        get => phone;
        set
        {
            if (string.Equals(phone, value, StringComparison.Ordinal))
                return;
            phone = value;
            OnPropertyChanged(nameof(Phone));
        }
    }

    private string email;
    public string Email
    {
        get => email;
        set
        {
            if (string.Equals(email, value, StringComparison.Ordinal))
                return;
            email = value;
            OnPropertyChanged(nameof(Email));
        }
    }

    private string userId;
    public string UserId
    {
        get => userId;
        set
        {
            if (string.Equals(userId, value, StringComparison.Ordinal))
                return;
            userId = value;
            OnPropertyChanged(nameof(UserId));
        }
    }

    private DateTime? birthDate;
    public DateTime? BirthDate
    {
        get => birthDate;
        set
        {
            if (Equals(birthDate, value))
                return;
            birthDate = value;
            OnPropertyChanged(nameof(BirthDate));
        }
    }

    /// <summary>
    /// Starts as the message with no name filled in, until InitAsync fills it with Name.
    /// </summary>
    private string description = string.Format(Strings.InviteMessage, string.Empty);
    public string Description
    {
        get => description;
        set
        {
            if (string.Equals(description, value, StringComparison.Ordinal))
                return;
            description = value;
            OnPropertyChanged(nameof(Description));
        }
    }

    public InviteConnectionViewModel(ICacheService cache, IDialogService dialog, ILoadingService loading, ILoggingService logging, IPlatformService platform, INavigationService navigation, ILocalNotificationService localNotification, ISmsService sms, IInAppBilling inAppBilling, IConnectionsService connections) : base(cache, dialog, loading, logging, platform, navigation, localNotification)
    {
        _sms = sms;
        _inAppBilling = inAppBilling;
        _connections = connections;
    }

    public override Task InitAsync()
    {
        // Reads Name at init time, so Name must be set before InitAsync runs for it to appear in
        // the message.
        Description = string.Format(Strings.InviteMessage, Name);
        return base.InitAsync();
    }

    public override Task BackAsync()
    {
        // Back closes the popup instead of navigating the shell.
        return PopupNavigation.Instance.PopAsync();
    }

    [RelayCommand]
    private async Task InviteAsync()
    {
        await GetFromApiAsync(async () =>
        {
            var purchase = await PurchaseGiftAsync();
            // If the purchase was cancelled, failed or returned nothing, nothing else happens and
            // the popup stays open.
            if (purchase is not null && purchase.State == PurchaseState.Purchased)
            {
                var result = await _sms.SendGiftSubscriptionAsync(new GiftSubscriptionRequest(Phone, Email, purchase.TransactionIdentifier, Name));
                if (!result.IsSuccess)
                {
                    // If the gift SMS fails after payment, the popup closes and the service
                    // message is shown. No contact is recorded and no navigation happens.
                    await PopupNavigation.Instance.PopAsync(false);

                    _dialog.ShowToast(result.Message, ToastType.Error, ToastLength.Long);
                    return;
                }
                else
                {
                    var invited = await _connections.InviteContactAsync(new InviteContactRequest(Name, Phone, Email, BirthDate, UserId));
                    // A null response counts as a failure, just like IsSuccess being false.
                    if (invited?.IsSuccess ?? false)
                    {
                        // Sets the cache flag the dashboard reads as a request to reload.
                        await _cache.InsertObjectAsync(Utilities.Constants.CacheKeys.ReloadDashboard, true);
                    }
                    else
                    {
                        _dialog.ShowToast(Strings.Sorry__something_went_wrong_while_sending_the_invitation__Please_try_again_, ToastType.Error, ToastLength.Long);
                    }

                    // This runs whether the contact invite succeeded or not, because by now the
                    // gift has already been paid for and sent.
                    await PopupNavigation.Instance.PopAsync(false);

                    // Escaping keeps spaces or ampersands in a name from breaking the query. For
                    // example, "Ann & Bo" becomes "Ann%20%26%20Bo".
                    await _navigation.GoToAsync(nameof(ConfirmationGiftViewModel) + $"?{nameof(ConfirmationGiftViewModel.Name)}={Uri.EscapeDataString(Name)}");
                }
            }
        });
    }

    [RelayCommand]
    private async Task SkipAsync()
    {
        await GetFromApiAsync(async () =>
        {
            var purchase = await PurchaseGiftAsync();
            if (purchase is not null && purchase.State == PurchaseState.Purchased)
            {
                var result = await _sms.SendGiftSubscriptionAsync(new GiftSubscriptionRequest(Phone, Email, purchase.TransactionIdentifier, Name));
                if (!result.IsSuccess)
                {
                    await PopupNavigation.Instance.PopAsync(false);

                    _dialog.ShowToast(result.Message, ToastType.Error, ToastLength.Long);
                    return;
                }

                // Same flow as Invite, but the contact is not recorded and the dashboard is not
                // flagged.
                await PopupNavigation.Instance.PopAsync(false);

                await _navigation.GoToAsync(nameof(ConfirmationGiftViewModel) + $"?{nameof(ConfirmationGiftViewModel.Name)}={Uri.EscapeDataString(Name)}");
            }
        });
    }

    private async Task<InAppBillingPurchase> PurchaseGiftAsync()
    {
        InAppBillingPurchase result = null;
        bool isToDispose = false;
        try
        {
            var connected = await _inAppBilling.ConnectAsync(true);
            if (connected)
            {
                // If payments are not allowed, result stays null and the caller does nothing.
                if (_inAppBilling.CanMakePayments)
                {
                    result = await _inAppBilling.PurchaseAsync(_isValentineGift ? "valentine_gift_subscription_2024" : "eldetec_all_access_yearly_gift", ItemType.Subscription);
                    if (result is not null && result.State == PurchaseState.Purchased)
                    {
                        // Only a Purchased result is finalized. Any other state is returned as is
                        // for the caller to reject.
                        await _inAppBilling.FinalizePurchaseAsync(result.TransactionIdentifier);
                    }
                }
            }
            else
            {
                isToDispose = true;
            }
        }
        catch (Exception ex)
        {
            // Exceptions are logged and swallowed. Whatever result held before the throw is still
            // returned, so a Purchased result whose finalize call threw reaches the caller.
            _logging.Log(ex);
        }
        finally
        {
            // Running this in finally releases the billing connection on every path, including
            // after an exception.
            await _inAppBilling.DisconnectAsync();

            // A failed connection makes sure null is returned.
            if (isToDispose)
                result = null;
        }

        return result;
    }
}
