/*
 * View model for a gift-subscription screen that shows a localized price and lets the user start
 * gifting. Navigation fills Screen through the query property. InitAsync then reads the store
 * price from the billing service, with the Valentine product used only during February, and writes
 * it into GiftSubscriptionMessage. The cached gift-modal state, keyed by the current date, is
 * written on init or on back. GiftAsync asks for contacts permission before going on to the
 * contacts page in gift mode.
 */
using System.CodeDom.Compiler;
using CommunityToolkit.Mvvm.Input;
using Eldetec.Resources.Strings;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Platform;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Utilities.Constants;
using Eldetec.ViewModels.Dashboard;
using Plugin.InAppBilling;
using Microsoft.Maui.ApplicationModel;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui.Devices;

namespace Eldetec.ViewModels.Connections
{
    [QueryProperty(nameof(Screen), ScreenKey)]
    public partial class GiftSubscriptionViewModel : BaseViewModel
    {
        /// <summary>
        /// Query parameter name that navigation uses to fill Screen, which records which page
        /// opened this one.
        /// </summary>
        public const string ScreenKey = "Screen";

        string screen;

        readonly IBrowser _browser;
        readonly IDeviceInfo _deviceInfo;
        readonly IInAppBilling _inAppBilling;

        public string Screen
        {
            get => screen;
            set
            {
                SetProperty(ref screen, value);
            }
        }

        /// <summary>
        /// True from February 1 up to, but not including, March 1 of the current year, so it picks
        /// the Valentine product over the yearly gift product.
        /// </summary>
        bool _isValentineGift => DateTime.Now >= new DateTime(DateTime.Today.Year, 2, 1) && DateTime.Now < new DateTime(DateTime.Today.Year, 3, 1);

        public string GiftSubscriptionMessage
        {
            get => giftSubscriptionMessage;
            set
            {
                SetProperty(ref giftSubscriptionMessage, value);
            }
        }

        /// <summary>
        /// Hard-coded price shown until InitAsync replaces it with the store's localized price and
        /// currency.
        /// </summary>
        string giftSubscriptionMessage = string.Format(Strings.GiftSubscriptionMessage, "$89.99", "USD");

        public GiftSubscriptionViewModel(
            ICacheService cache,
            IDialogService dialog,
            ILoadingService loading,
            ILoggingService logging,
            IPlatformService platform,
            INavigationService navigation,
            ILocalNotificationService localNotification,
            IBrowser browser,
            IDeviceInfo deviceInfo,
            IInAppBilling inAppBilling) : base( cache, dialog, loading, logging, platform, navigation, localNotification)
        {
            _browser = browser;
            _deviceInfo = deviceInfo;
            _inAppBilling = inAppBilling;
        }

        public async override Task InitAsync()
        {
            // iOS gets a transparent status bar and other platforms a blue one; BackAsync sets it
            // back to black.
            _platform.SetStatusBarStyle(_deviceInfo.Platform == DevicePlatform.iOS ? AppConstants.Transparent : AppConstants.Blue100, true);
            // The modal state is marked only when contacts access is already granted and this
            // screen was opened from the connections tab.
            if(await Permissions.CheckStatusAsync<Permissions.ContactsRead>() == PermissionStatus.Granted 
                && Screen == nameof(ConnectionsTabViewModel))
            {
                await _cache.InsertObjectAsync(CacheKeys.GiftModalState(DateTime.Now), true);
            }

            try
            {
                await _inAppBilling.ConnectAsync();
                // Both products are fetched in one call, and the date window below picks which one
                // to show.
                var products = await _inAppBilling.GetProductInfoAsync(ItemType.InAppPurchaseConsumable, new[] { "eldetec_all_access_yearly_gift", "valentine_gift_subscription_2024" });
                var valentineProduct = products?.FirstOrDefault(x => x.ProductId == "valentine_gift_subscription_2024");
                var yearlyGiftProduct = products?.FirstOrDefault(x => x.ProductId == "eldetec_all_access_yearly_gift");
                // If the query returns nothing or lacks the chosen product, both values are null
                // and string.Format puts empty text in their place.
                var currencyCode = _isValentineGift ? valentineProduct?.CurrencyCode : yearlyGiftProduct?.CurrencyCode;
                var localizedPrice = _isValentineGift ? valentineProduct?.LocalizedPrice : yearlyGiftProduct?.LocalizedPrice;
                GiftSubscriptionMessage = string.Format(Strings.GiftSubscriptionMessage, localizedPrice, currencyCode);
            }
            catch (Exception ex)
            {
                // A billing failure is only logged, so the message keeps its previous price text.
                _logging.Log(ex);
            }
            finally
            {
                // Runs even if ConnectAsync threw, so a disconnect is always attempted.
                await _inAppBilling.DisconnectAsync();
            }
        }

        public async override Task BackAsync()
        {
            // Marks today's gift-modal state before leaving, so it is recorded on every exit
            // through back.
            await _cache.InsertObjectAsync(CacheKeys.GiftModalState(DateTime.Now), true);
            _platform.SetStatusBarStyle(AppConstants.Black, false);
            await base.BackAsync();
        }

        [RelayCommand]
        Task TermsOfServiceAsync() => _browser.OpenAsync("https://www.appvendor.example/terms-and-conditions", BrowserLaunchMode.External);

        [RelayCommand]
        Task PrivacyPolicyAsync() => _browser.OpenAsync("https://www.appvendor.example/privacy-policy", BrowserLaunchMode.External);

        [RelayCommand]
        async Task GiftAsync()
        {
            var contactStatus = await Permissions.CheckStatusAsync<Permissions.ContactsRead>();
            if (contactStatus != PermissionStatus.Granted)
            {
                // If the user denies the request, the command stops silently with no message.
                var requestStatus = await Permissions.RequestAsync<Permissions.ContactsRead>();
                if (requestStatus != PermissionStatus.Granted)
                {
                    return;
                }
            }

            // The relative "../" route replaces this page with the contacts page, passing
            // GiftModeParam as true.
            await _navigation.GoToAsync($"../{nameof(ContactsViewModel)}?{nameof(ContactsViewModel.GiftModeParam)}={true}", true);
        }
    }
}
