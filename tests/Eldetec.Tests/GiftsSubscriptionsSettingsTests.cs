/*
 * Drives the app headlessly against a test backend to check gifting, subscription paywalls,
 * restores, offer codes and the settings and support pages. Each test starts its own harness,
 * usually signs a user up and closes the first paywall, then acts through view-model commands as
 * taps. It then checks what is on screen, the snackbar text, the open popups and the records in
 * the backend store. The in-app billing test store decides whether a purchase goes through: a tap
 * before MarkPurchased is an unpaid attempt that must leave the backend untouched, and a tap after
 * it completes. The static step helpers at the end build the shared navigation paths and seed or
 * read the backend store by the user's email.
 */
using Acr.UserDialogs;
using CommunityToolkit.Maui.Alerts;
using Eldetec.Models.Data;
using Eldetec.Pages.Connections;
using Eldetec.Pages.Dashboard;
using Eldetec.Pages.Popup;
using Eldetec.Services.Cache;
using Eldetec.Services.Navigation;
using Eldetec.ViewModels.Connections;
using Eldetec.ViewModels.Dashboard;
using Eldetec.ViewModels.Popup;
using Eldetec.ViewModels.Shared;
using Eldetec.ViewModels.Subscriptions;
using Eldetec.ViewModels.UserProfile;
using HeadlessHost;
using Microsoft.Extensions.DependencyInjection;
using Plugin.InAppBilling;
using Plugin.LocalNotification;
using DeviceContact = Microsoft.Maui.ApplicationModel.Communication.Contact;
using DeviceEmail = Microsoft.Maui.ApplicationModel.Communication.ContactEmail;
using DevicePhone = Microsoft.Maui.ApplicationModel.Communication.ContactPhone;

namespace Eldetec.Tests;

/// <summary>Jobs G1–G7 (gifts and subscriptions) and H1–H5 (settings and support).</summary>
[Collection("App")]
public class GiftsSubscriptionsSettingsTests(BackendFixture backend)
{
    /// <summary>
    /// Store product identifier for the gift. The test store must report it as bought before any
    /// gift reaches the backend.
    /// </summary>
    const string GiftProduct = "eldetec_all_access_yearly_gift";
    /// <summary>
    /// Two mobile numbers used as recipients. G2 checks that gifts come back from the backend in
    /// the order they were sent to these numbers.
    /// </summary>
    const string GracePhone = "+16502530001", AlanPhone = "+16502530002";

    [Fact]
    public async Task G1_GiftAYear_UnpaidSendsNothing_PaidGiftReachesBackendAndConfirms()
    {
        // await using disposes the harness when the test ends, so no app state carries over into
        // the next test.
        await using var app = await AppHarness.StartAsync(backend);
        var (email, dashboard) = await FreeUserOnDashboardAsync(app);
        // A pending invitation to the recipient's number is seeded first. Here the gift tap goes
        // straight to the purchase, while in G2, with no such invite, it opens the invitation
        // popup first.
        await PendingInviteAsync(app, email, GracePhone);
        // The ampersand in the given name and the mixed-case email check that both survive the
        // trip to the backend unchanged, apart from the email being lowercased (see the last
        // assertion).
        var contacts = await GiftContactsAsync(app, dashboard, Contact("Grace & Ada", "Hopper", GracePhone, "Grace@Mail.Example"));
        var grace = await CellAsync(app, contacts, "Grace & Ada Hopper");

        // Unpaid attempt: the contacts page stays on screen, no snackbar appears, and the backend
        // holds no gift.
        await app.TapAsync(contacts.GiftCommand, grace);
        Assert.Same(contacts, (await app.PageOnScreenAsync()).BindingContext);
        Assert.Null(Snackbar.LastShown);
        Assert.Empty(await GiftsFromAsync(app, email));

        // From here the store reports the gift product as bought, so the next tap completes the
        // purchase.
        CrossInAppBilling.TestStore.MarkPurchased(GiftProduct);
        await app.TapAsync(contacts.GiftCommand, grace);

        var confirmation = await app.WaitForViewModelAsync<ConfirmationGiftViewModel>();
        Assert.Equal("Grace & Ada Hopper", await app.Ui(() => confirmation.Name));
        // The message is filled in asynchronously, so UntilAsync polls for it. The string names
        // the awaited condition.
        await app.UntilAsync(() => confirmation.ConfirmationGiftMessage3.Contains("Grace & Ada Hopper"), "the name in the message");
        var gift = Assert.Single(await GiftsFromAsync(app, email));
        // A tuple compares all three stored fields at once. The email arrives lowercased, while
        // the display name is kept exactly.
        Assert.Equal((GracePhone, "grace@mail.example", "Grace & Ada Hopper"), (gift.ToPhoneNumber, gift.Email, gift.RecipientName));
    }

    [Fact]
    public async Task G1_GiftToLandlineRefused_SendRefusedByBackendShowsItsMessageAndKeepsTheGiftInTheLog()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var (email, dashboard) = await FreeUserOnDashboardAsync(app);
        await PendingInviteAsync(app, email, GracePhone);
        // The second contact has a non-mobile number, which the backend refuses as a gift
        // recipient.
        var contacts = await GiftContactsAsync(app, dashboard, Contact("Grace", "Hopper", GracePhone), Contact("Otto", "Lilienthal", "+493012345678"));
        // The purchase is kept so its transaction identifier can be matched against the local gift
        // log at the end.
        var purchase = CrossInAppBilling.TestStore.MarkPurchased(GiftProduct);

        // Sending to the refused number shows the backend's own message in the snackbar and opens
        // no popup.
        await app.TapAsync(contacts.GiftCommand, await CellAsync(app, contacts, "Otto Lilienthal"));
        Assert.Equal("This number appears to be a landline or unsupported phone type.", Snackbar.LastShown?.Text);
        Assert.Empty(app.Popups);

        var grace = await CellAsync(app, contacts, "Grace Hopper");
        await app.TapAsync(contacts.GiftCommand, grace);
        // Confirming on the gift confirmation page returns to the contacts page, which the next
        // line waits for.
        await app.TapAsync((await app.WaitForViewModelAsync<ConfirmationGiftViewModel>()).GiftCommand);
        await app.WaitForViewModelAsync<ContactsViewModel>();
        // The store hands back the same purchase, which the backend has already given.
        await app.TapAsync(contacts.GiftCommand, grace);

        // The refusal text comes from the backend. It still holds only the one gift sent above.
        Assert.Equal("This purchase was already given as a gift.", Snackbar.LastShown?.Text);
        Assert.Single(await GiftsFromAsync(app, email));
        // The local gift log is read from the cache under the "GiftLogs" key. It has exactly one
        // entry, linking the purchase's transaction to the phone it was given to.
        var log = Assert.Single(await app.Services.GetRequiredService<ICacheService>().GetObjectAsync<List<GiftLog>>("GiftLogs"));
        Assert.Equal((purchase.TransactionIdentifier, GracePhone), (log.TransactionId, log.ToPhoneNumber));
    }

    [Fact]
    public async Task G2_GiftAndInviteNewContact_InviteSendsGiftAndInvitation_SkipSendsGiftOnly()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var (email, dashboard) = await FreeUserOnDashboardAsync(app);
        // Neither contact has a pending invite here, so a gift tap opens the invitation popup
        // instead of going straight to the purchase.
        var contacts = await GiftContactsAsync(app, dashboard,
            Contact("Grace & Ada", "Hopper", GracePhone), Contact("Alan & Joan", "Turing", AlanPhone));

        await app.TapAsync(contacts.GiftCommand, await CellAsync(app, contacts, "Grace & Ada Hopper"));
        // [^1] is the topmost popup. IsType both checks the popup's type and returns it typed.
        var invite = (InviteConnectionViewModel)Assert.IsType<InviteConnectionPopup>(app.Popups[^1]).BindingContext;
        await app.UntilAsync(() => invite.Description.Contains("Grace & Ada Hopper"), "the name in the invitation");
        // Invite tapped while unpaid: the popup stays open and no gift is recorded.
        await app.TapAsync(invite.InviteCommand);
        Assert.Single(app.Popups);
        Assert.Empty(await GiftsFromAsync(app, email));

        CrossInAppBilling.TestStore.MarkPurchased(GiftProduct);
        // Once the purchase succeeds, Invite sends both the gift and the invitation, closes every
        // popup and opens the confirmation page.
        await app.TapAsync(invite.InviteCommand);
        var confirmation = await app.WaitForViewModelAsync<ConfirmationGiftViewModel>();
        Assert.Equal("Grace & Ada Hopper", await app.Ui(() => confirmation.Name));
        Assert.Empty(app.Popups);
        // Single fails unless the user owns exactly one connection. That connection is the
        // invitation, stored as Pending with the full display name as its first name.
        var invited = await app.FromStoreAsync(s => s.Connections.Single(c => c.OwnerId == s.ByEmail(email).UserId));
        Assert.Equal((GracePhone, "Pending", "Grace & Ada Hopper"), (invited.PhoneNumber, invited.Status, invited.FirstName));

        await app.TapAsync(confirmation.GiftCommand);
        await app.WaitForViewModelAsync<ContactsViewModel>();
        // A fresh purchase is marked for the second gift, since handing the backend the
        // already-given purchase is refused, as the landline test shows.
        CrossInAppBilling.TestStore.MarkPurchased(GiftProduct);
        await app.TapAsync(contacts.GiftCommand, await CellAsync(app, contacts, "Alan & Joan Turing"));
        var skip = (InviteConnectionViewModel)app.Popups[^1].BindingContext;
        // Skip sends the gift without an invitation.
        await app.TapAsync(skip.SkipCommand);

        var skipped = await app.WaitForViewModelAsync<ConfirmationGiftViewModel>();
        Assert.Equal("Alan & Joan Turing", await app.Ui(() => skipped.Name));
        // Both gifts are recorded, in the order they were sent.
        Assert.Equal(new[] { GracePhone, AlanPhone }, (await GiftsFromAsync(app, email)).Select(g => g.ToPhoneNumber));
        // Skip left no connection for the second number, pending or otherwise.
        Assert.False(await app.FromStoreAsync(s => s.Connections.Any(c => c.PhoneNumber == AlanPhone)));
    }

    [Fact]
    public async Task G3_SubscriptionPaywall_UnpaidStaysFree_PaidQuarterlyRecordedPremiumDashboardReloads()
    {
        await using var app = await AppHarness.StartAsync(backend);
        // Signing up with birth data lands on the subscription paywall.
        var email = await app.SignUpWithBirthDataAsync();
        var paywall = await app.WaitForViewModelAsync<SubscriptionPaywallViewModel>();
        // Plans appear before the store prices load. Waiting for the quarterly price ensures the
        // plan list is ready.
        await app.UntilAsync(() => paywall.Subscriptions.Any(s => s.Price == "$26.99"), "store prices");
        var quarterly = await app.Ui(() => paywall.Subscriptions.First(s => s.Identifier == "eldetec_all_access_quarterly"));
        // The selection is made on the UI thread so the paywall's bound state changes where the UI
        // expects it.
        await app.Ui(() => paywall.SelectSubscriptionCommand.Execute(quarterly));

        // Unpaid attempt: the paywall stays on screen and the backend records no subscription.
        await app.TapAsync(paywall.PurchaseSubscriptionCommand);
        Assert.Same(paywall, (await app.PageOnScreenAsync()).BindingContext);
        Assert.Empty(await SubscriptionsOfAsync(app, email));

        CrossInAppBilling.TestStore.MarkPurchased(quarterly.Identifier);
        await app.TapAsync(paywall.PurchaseSubscriptionCommand);

        // A paid purchase moves on to the dashboard.
        await app.WaitForPageAsync<DashboardPage>();
        // The quarterly plan is stored with type 2. Monthly is 1, early bird 3 and yearly 4, as
        // the other tests assert.
        Assert.Equal(2, Assert.Single(await SubscriptionsOfAsync(app, email)).Type);
        var dashboard = await app.Ui(() => (DashboardViewModel)Shell.Current.CurrentPage.BindingContext);
        // Premium status reaches the dashboard after a reload, so it is polled for.
        await app.UntilAsync(() => dashboard.IsPremium, "premium on the dashboard");
    }

    [Fact]
    public async Task G3_PaywallOffersQuarterlyMonthlyYearlyWithStorePrices_EarlyBirdOnlyInItsWindow()
    {
        await using var app = await AppHarness.StartAsync(backend);
        await app.SignUpWithBirthDataAsync();
        var paywall = await app.WaitForViewModelAsync<SubscriptionPaywallViewModel>();

        // Each plan must show one of the three store prices before the checks run.
        await app.UntilAsync(() => paywall.Subscriptions.All(s => s.Price is "$26.99" or "$9.99" or "$94.99"), "store prices");
        // Outside the early-bird window the paywall offers no extra offers.
        Assert.False(paywall.HasActiveOffers);
        // Plans are listed quarterly, monthly, yearly.
        Assert.Equal(new[] { "eldetec_all_access_quarterly", "monthly_eldetec_all_access", "eldetec_all_access_yearly" },
            await app.Ui(() => paywall.Subscriptions.Select(s => s.Identifier).ToArray()));
        // Monthly is the preselected plan.
        Assert.Equal("monthly_eldetec_all_access", await app.Ui(() => paywall.CurrentSubscription.Identifier));
        // Each plan shows its price, and the button the chosen plan's period and price.
        Assert.All(await app.Ui(() => paywall.Subscriptions.OfType<ViewModels.Subscriptions.Cells.SubscriptionTypeCellViewModel>().ToList()), s => Assert.Contains(s.Price, s.PriceText));
        var button = await app.Ui(() => paywall.SubscriptionButtonText);
        Assert.Contains(paywall.CurrentSubscription.Period, button);
        // With monthly preselected, the button ends with the monthly store price.
        Assert.EndsWith("$9.99", button);
    }

    [Fact]
    public async Task G4_ConnectionPaywall_FromAddConnection_UnpaidStays_PaidRecordsMonthlyAndReturns()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var (email, dashboard) = await FreeUserOnDashboardAsync(app);
        // Two earlier charts, plus a loaded Connections tab (next line), give the app a chart
        // count. At that count, adding a chart sends this free user to the connection paywall.
        await ChartsAsync(app, email, "Mia", "Noah");
        await ConnectionsLoadedAsync(app, dashboard);
        await app.Ui(() => Nav(app).GoToAsync(nameof(AddConnectionViewModel), true));
        var add = await app.WaitForViewModelAsync<AddConnectionViewModel>();

        // Adding a chart by hand opens the paywall instead of the chart page.
        await app.TapAsync(add.AddManualChartCommand);
        var paywall = await app.WaitForViewModelAsync<ConnectionPaywallViewModel>();
        // The paywall records the screen it came from by view-model name. That decides where a
        // paid purchase goes next.
        Assert.Equal(nameof(AddConnectionViewModel), paywall.Screen);
        // Unpaid attempt: the paywall stays on screen and the backend records no subscription.
        await app.TapAsync(paywall.EldetecAllAccessCommand);
        Assert.Same(paywall, (await app.PageOnScreenAsync()).BindingContext);
        Assert.Empty(await SubscriptionsOfAsync(app, email));

        CrossInAppBilling.TestStore.MarkPurchased("monthly_eldetec_all_access");
        await app.TapAsync(paywall.EldetecAllAccessCommand);

        // A paid purchase returns to the same Add Connection view-model instance, with a monthly
        // (type 1) subscription stored. No chart page opens, unlike the invite route in the next
        // test.
        Assert.Same(add, await app.WaitForViewModelAsync<AddConnectionViewModel>());
        Assert.Equal(1, Assert.Single(await SubscriptionsOfAsync(app, email)).Type);
        Assert.DoesNotContain(app.Screens, p => p is AddChartPage);
    }

    [Fact]
    public async Task G4_ConnectionPaywall_FromAnInvite_ContinuesToAddingTheChart()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var (email, dashboard) = await FreeUserOnDashboardAsync(app);
        await ChartsAsync(app, email, "Mia", "Noah");
        await ConnectionsLoadedAsync(app, dashboard);
        // The address book is a shared static list, so the contact is added under a lock on it.
        lock (HeadlessDevice.AddressBook) HeadlessDevice.AddressBook.Add(Contact("Grace", "Hopper", GracePhone));
        await app.Ui(() => Nav(app).GoToAsync(nameof(ContactsViewModel), true));
        var contacts = await app.WaitForViewModelAsync<ContactsViewModel>();
        await app.TapAsync(contacts.InviteCommand, await CellAsync(app, contacts, "Grace Hopper"));
        // Inviting a contact opens a confirmation popup that offers to add the contact's chart.
        var confirm = (ConfirmationInviteViewModel)Assert.IsType<ConfirmationInvitePopup>(app.Popups[^1]).BindingContext;

        await app.TapAsync(confirm.AddChartCommand);
        var paywall = await app.WaitForViewModelAsync<ConnectionPaywallViewModel>();
        // Here the paywall's origin is the invite confirmation. So after purchase it continues to
        // the chart page, prefilled with the invited contact's name.
        Assert.Equal(nameof(ConfirmationInviteViewModel), paywall.Screen);
        CrossInAppBilling.TestStore.MarkPurchased("monthly_eldetec_all_access");
        await app.TapAsync(paywall.EldetecAllAccessCommand);

        var chart = await app.WaitForViewModelAsync<AddChartViewModel>();
        await app.UntilAsync(() => chart.Name == "Grace Hopper", "the invited contact's name on the chart");
        Assert.Single(await SubscriptionsOfAsync(app, email));
    }

    [Fact]
    public async Task G5_EarlyBirdPage_PricesFromStore_PaidPurchaseRecordedAsEarlyBird()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var (email, _) = await FreeUserOnDashboardAsync(app);
        await app.Ui(() => Nav(app).GoToAsync(nameof(EarlyBirdPaywallViewModel), true));
        var earlyBird = await app.WaitForViewModelAsync<EarlyBirdPaywallViewModel>();
        var page = await app.PageOnScreenAsync();
        // Walks the page's visual tree for the button bound to the purchase command and polls
        // until its text shows the store's early-bird price.
        await app.UntilAsync(() => ((IVisualTreeElement)page).GetVisualTreeDescendants().OfType<Button>()
            .Any(b => b.Command == earlyBird.PurchaseSubscriptionCommand && b.Text.Contains("$64.99")), "the store's early-bird price on the button");
        // The title, body and disclaimer all carry the same store price.
        Assert.All(await app.Ui(() => new[] { earlyBird.EarlyBirdTitle3Text, earlyBird.EarlyBirdBodyText, earlyBird.EarlyBirdDisclaimerText }), t => Assert.Contains("$64.99", t));

        // Unpaid attempt records no subscription.
        await app.TapAsync(earlyBird.PurchaseSubscriptionCommand);
        Assert.Empty(await SubscriptionsOfAsync(app, email));

        CrossInAppBilling.TestStore.MarkPurchased("eldetec_all_access_early_bird");
        await app.TapAsync(earlyBird.PurchaseSubscriptionCommand);

        var dashboard = await app.WaitForViewModelAsync<DashboardViewModel>();
        // The early-bird purchase is stored with type 3, and the app moves on to the dashboard.
        Assert.Equal(3, Assert.Single(await SubscriptionsOfAsync(app, email)).Type);
        await app.UntilAsync(() => dashboard.IsPremium, "premium on the dashboard");
    }

    [Fact]
    public async Task G6_RestoreFromPaywall_NoneFoundShowsMessage_PastPurchaseRecordedPremium()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var email = await app.SignUpWithBirthDataAsync();
        var paywall = await app.WaitForViewModelAsync<SubscriptionPaywallViewModel>();

        // With nothing bought, restore reports that no subscription was found.
        await app.TapAsync(paywall.RestoreSubscriptionCommand);
        Assert.Equal("No subscription found", Snackbar.LastShown?.Text);

        // A month bought 40 days ago has run out: the server keeps the user free.
        CrossInAppBilling.TestStore.MarkPurchased("monthly_eldetec_all_access", transactionDateUtc: DateTime.UtcNow.AddDays(-40));
        await app.TapAsync(paywall.RestoreSubscriptionCommand);
        // An expired purchase gets a different message than none at all, and the paywall stays on
        // screen.
        Assert.Equal("No Active Subscription", Snackbar.LastShown?.Text);
        Assert.Same(paywall, (await app.PageOnScreenAsync()).BindingContext);

        // A yearly plan bought 39 days ago is still running. So restore succeeds, moves on to the
        // dashboard and stores type 4.
        CrossInAppBilling.TestStore.MarkPurchased("eldetec_all_access_yearly", transactionDateUtc: DateTime.UtcNow.AddDays(-39));
        await app.TapAsync(paywall.RestoreSubscriptionCommand);

        var dashboard = await app.WaitForViewModelAsync<DashboardViewModel>();
        // [^1] takes the last subscription record the backend holds for the user.
        Assert.Equal(4, (await SubscriptionsOfAsync(app, email))[^1].Type);
        await app.UntilAsync(() => dashboard.IsPremium, "premium on the dashboard");
    }

    [Fact]
    public async Task G6_RestoreFromAccountSettings_NoneFoundShowsMessage_PastPurchaseRecordedPremium()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var (email, dashboard) = await FreeUserOnDashboardAsync(app);
        var settings = await OpenSettingsAsync(app, dashboard);
        // Settings[0] is the account entry.
        await app.TapAsync(settings.SettingSelectedCommand, await app.Ui(() => settings.Settings[0]));
        var account = await app.WaitForViewModelAsync<AccountSettingsViewModel>();
        // Before any restore, the account page shows the free plan.
        await app.UntilAsync(() => account.EldetecSubscriptionStatus == "ELDETEC Free" && !account.IsPremium, "the free plan shown");

        await app.TapAsync(account.RestoreSubscriptionCommand);
        Assert.Equal("No subscription found", Snackbar.LastShown?.Text);

        CrossInAppBilling.TestStore.MarkPurchased("monthly_eldetec_all_access", transactionDateUtc: DateTime.UtcNow.AddDays(-40));
        await app.TapAsync(account.RestoreSubscriptionCommand);
        Assert.Equal("No Active Subscription", Snackbar.LastShown?.Text);
        // The expired month leaves both the flag and the plan label on free.
        Assert.Equal((false, "ELDETEC Free"), await app.Ui(() => (account.IsPremium, account.EldetecSubscriptionStatus)));

        // A quarterly plan bought 10 days ago is still active. Restore turns the account page
        // premium in place and stores type 2.
        CrossInAppBilling.TestStore.MarkPurchased("eldetec_all_access_quarterly", transactionDateUtc: DateTime.UtcNow.AddDays(-10));
        await app.TapAsync(account.RestoreSubscriptionCommand);
        Assert.True(await app.Ui(() => account.IsPremium));
        Assert.Equal("ELDETEC All Access", await app.Ui(() => account.EldetecSubscriptionStatus));
        Assert.Equal(2, (await SubscriptionsOfAsync(app, email))[^1].Type);
    }

    [Fact]
    public async Task G7_RedeemOfferCode_UnknownCodeShowsBackendMessage_RegisteredCodePremium_SettingsRefusesItAgain()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var email = await app.SignUpWithBirthDataAsync();
        // Registering the code with the backend store is what lets it be redeemed below.
        app.Store.RegisterOfferCode("STARS-2026");
        var paywall = await app.WaitForViewModelAsync<SubscriptionPaywallViewModel>();

        await app.TapAsync(paywall.RedeemCodeCommand);
        var offer = (OfferCodePopupViewModel)Assert.IsType<OfferCodePopup>(app.Popups[^1]).BindingContext;
        await app.Ui(() => offer.OfferCode = "NOPE-1");
        // An unknown code shows the backend's message and leaves the offer popup open.
        await app.TapAsync(offer.RedeemCodeCommand);
        Assert.Equal("This offer code is not valid.", Snackbar.LastShown?.Text);
        Assert.Single(app.Popups);

        await app.Ui(() => offer.OfferCode = "STARS-2026");
        await app.TapAsync(offer.RedeemCodeCommand);

        // A valid code closes the popup, confirms in the snackbar, stores one subscription and
        // moves on to the dashboard.
        var dashboard = await app.WaitForViewModelAsync<DashboardViewModel>();
        Assert.Empty(app.Popups);
        Assert.Equal("Offer Redeemed", Snackbar.LastShown?.Text);
        Assert.Single(await SubscriptionsOfAsync(app, email));
        await app.UntilAsync(() => dashboard.IsPremium, "premium on the dashboard");

        // Redeeming the same code again from settings is refused by the backend.
        var settings = await OpenSettingsAsync(app, dashboard);
        await app.TapAsync(settings.RedeemCodeCommand);
        var again = (OfferCodePopupViewModel)app.Popups[^1].BindingContext;
        await app.Ui(() => again.OfferCode = "STARS-2026");
        await app.TapAsync(again.RedeemCodeCommand);
        Assert.Equal("You have already redeemed this offer code.", Snackbar.LastShown?.Text);
    }

    [Fact]
    public async Task H1_SettingsMenu_EachEntryOpensItsPageOrAction()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var (_, dashboard) = await FreeUserOnDashboardAsync(app);
        var settings = await OpenSettingsAsync(app, dashboard);
        // The menu is copied once. Indices 0, 1 and 4 open pages, 2 and 3 open the browser (see
        // H5), and 5 asks to sign out.
        var entries = await app.Ui(() => settings.Settings.ToArray());

        // Each page's Back returns to settings, which is waited for before the next entry.
        await app.TapAsync(settings.SettingSelectedCommand, entries[0]);
        await app.TapAsync((await app.WaitForViewModelAsync<AccountSettingsViewModel>()).BackCommand);
        await app.TapAsync(settings.SettingSelectedCommand, entries[1]);
        await app.TapAsync((await app.WaitForViewModelAsync<NotificationSettingsViewModel>()).BackCommand);
        await app.TapAsync(settings.SettingSelectedCommand, entries[4]);
        await app.TapAsync((await app.WaitForViewModelAsync<SupportViewModel>()).BackCommand);
        await app.WaitForViewModelAsync<ProfileSettingsViewModel>();
        // The gift entry opens the gift subscription page.
        await app.TapAsync(settings.GiftCommand);
        await app.TapAsync((await app.WaitForViewModelAsync<GiftSubscriptionViewModel>()).BackCommand);
        // Redeem opens the offer popup as the only popup. It is closed so it does not sit over the
        // sign-out check.
        await app.TapAsync(settings.RedeemCodeCommand);
        Assert.IsType<OfferCodePopup>(Assert.Single(app.Popups));
        await app.ClosePopupAsync();

        // Responder answers the sign-out dialog. The last button keeps the user on settings.
        UserDialogs.Responder = p => p.Buttons[^1];
        await app.TapAsync(settings.SettingSelectedCommand, entries[5]);
        Assert.Same(settings, (await app.PageOnScreenAsync()).BindingContext);
        // The first button signs out and opens the email login page.
        UserDialogs.Responder = p => p.Buttons[0];
        await app.TapAsync(settings.SettingSelectedCommand, entries[5]);
        await app.WaitForPageAsync<Pages.Authentication.LoginWithEmailPage>();
    }

    [Fact]
    public async Task H2_NotificationToggles_StoredScheduledCancelledAndSent_LongTermOnlyForPremium()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var (email, dashboard) = await FreeUserOnDashboardAsync(app);
        var notifications = await OpenNotificationSettingsAsync(app, dashboard);
        // Toggle order: collective weather, personal weather, long-term transits. Both weather
        // toggles start on (see the helper's comment).
        var (collective, personal, longTerm) = await app.Ui(() => (notifications.Notifications[0], notifications.Notifications[1], notifications.Notifications[2]));
        var cache = app.Services.GetRequiredService<ICacheService>();

        // Turning personal off clears its cache flag, cancels its pending local notifications and
        // stores false on the backend.
        await app.TapAsync(notifications.NotificationSelectedCommand, personal);
        Assert.False(personal.IsSelected);
        Assert.False(await cache.GetObjectAsync<bool>("PersonalWeatherNotifications"));
        Assert.DoesNotContain(await LocalNotificationCenter.Current.GetPendingNotificationList(), n => n.Group == "PersonalWeatherNotifications");
        Assert.False((await PreferencesOfAsync(app, email)).PersonalNotification);

        // Turning it back on restores all three.
        await app.TapAsync(notifications.NotificationSelectedCommand, personal);
        Assert.True(await cache.GetObjectAsync<bool>("PersonalWeatherNotifications"));
        Assert.Contains(await LocalNotificationCenter.Current.GetPendingNotificationList(), n => n.Group == "PersonalWeatherNotifications");
        Assert.True((await PreferencesOfAsync(app, email)).PersonalNotification);

        // Turning collective off also opts the user out of the push subscription.
        await app.TapAsync(notifications.NotificationSelectedCommand, collective);
        Assert.False(await cache.GetObjectAsync<bool>("CollectiveWeatherNotifications"));
        Assert.DoesNotContain(await LocalNotificationCenter.Current.GetPendingNotificationList(), n => n.Group == "CollectiveWeatherNotifications");
        Assert.False(OneSignalSDK.DotNet.OneSignal.User.PushSubscription.OptedIn);
        Assert.False((await PreferencesOfAsync(app, email)).CollectiveNotification);

        // For a free user the long-term toggle does not turn on, and the backend keeps it off.
        await app.TapAsync(notifications.NotificationSelectedCommand, longTerm);
        Assert.False(longTerm.IsSelected);
        Assert.False((await PreferencesOfAsync(app, email)).LongTermTransitNotification);
    }

    [Fact]
    public async Task H2_OsPermissionOff_TapOnlyAsksPermission_PremiumMayTurnOnLongTermTransits()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var email = await app.SignUpWithBirthDataAsync();
        // Buying All Access makes the user premium, the condition for long-term transit
        // notifications.
        await app.BuyAllAccessAsync();
        var dashboard = await app.Ui(() => (DashboardViewModel)Shell.Current.CurrentPage.BindingContext);
        var notifications = await OpenNotificationSettingsAsync(app, dashboard);
        var longTerm = await app.Ui(() => notifications.Notifications[2]);

        // With OS permission off, the first tap only asks for permission. The test device grants
        // it, but the toggle and the backend stay off.
        LocalNotificationCenter.NotificationsEnabled = false;
        await app.TapAsync(notifications.NotificationSelectedCommand, longTerm);
        Assert.True(LocalNotificationCenter.NotificationsEnabled);
        Assert.False(longTerm.IsSelected);
        Assert.False((await PreferencesOfAsync(app, email)).LongTermTransitNotification);

        // With permission now granted, the next tap turns the toggle on, schedules its
        // notifications and stores it locally and on the backend.
        await app.TapAsync(notifications.NotificationSelectedCommand, longTerm);
        Assert.True(longTerm.IsSelected);
        Assert.Contains(await LocalNotificationCenter.Current.GetPendingNotificationList(), n => n.Group == "LongTermTransitsEventsNotifications");
        Assert.True(await app.Services.GetRequiredService<ICacheService>().GetObjectAsync<bool>("LongTermTransitsEventsNotifications"));
        Assert.True((await PreferencesOfAsync(app, email)).LongTermTransitNotification);
    }

    [Fact]
    public async Task H3_ContactSupport_EachOptionOpensAnEmailDraft_ProblemReportCarriesVersionOsAndModel()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var (_, dashboard) = await FreeUserOnDashboardAsync(app);
        var settings = await OpenSettingsAsync(app, dashboard);
        // Settings[4] is the support entry.
        await app.TapAsync(settings.SettingSelectedCommand, await app.Ui(() => settings.Settings[4]));
        var support = await app.WaitForViewModelAsync<SupportViewModel>();

        // Every support option is tapped in turn. Each tap records one email draft on the test
        // device.
        foreach (var option in await app.Ui(() => support.SupportOptions.ToArray()))
            await app.TapAsync(support.SupportOptionSelectedCommand, option);

        // Drafts come in the order the options were tapped, each with its option's subject.
        Assert.Equal(new[] { "Report A Problem", "Submit Feedback", "App Questions" }, HeadlessDevice.Emails.Select(e => e.Subject));
        // Every draft has a single recipient, the support address.
        Assert.All(HeadlessDevice.Emails, e => Assert.Equal("support@app-helpdesk.example", Assert.Single(e.To)));
        var report = HeadlessDevice.Emails[0].Body;
        // The problem report carries the app version with its build number, the OS version on a
        // line of its own, and the device model.
        Assert.Contains("v.1.0.0 (1)", report);
        Assert.Contains("\n14\n", report);
        Assert.Contains("Pixel 8", report);
    }

    [Fact]
    public async Task H4_ShareTheApp_FromSettingsAndNotificationSettings_OpensTheShareSheet()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var (_, dashboard) = await FreeUserOnDashboardAsync(app);
        var settings = await OpenSettingsAsync(app, dashboard);

        // Share runs through Execute on the UI thread. Its completion is not awaited here, so the
        // polling below waits for both share requests.
        await app.Ui(() => settings.ShareCommand.Execute(null));
        await app.TapAsync(settings.SettingSelectedCommand, await app.Ui(() => settings.Settings[1]));
        var notifications = await app.WaitForViewModelAsync<NotificationSettingsViewModel>();
        await app.Ui(() => notifications.ShareCommand.Execute(null));

        await app.UntilAsync(() => HeadlessDevice.Shares.Count == 2, "two share sheets");
        // Each share sheet's text carries the app's store link.
        Assert.All(HeadlessDevice.Shares, s => Assert.Contains("https://store.example/app/astrology-guide",
            ((Microsoft.Maui.ApplicationModel.DataTransfer.ShareTextRequest)s).Text));
    }

    [Fact]
    public async Task H5_TermsAndPrivacy_FromSettingsAndTheGiftPage_OpenInTheBrowser()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var (_, dashboard) = await FreeUserOnDashboardAsync(app);
        var settings = await OpenSettingsAsync(app, dashboard);

        // Settings[2] and Settings[3] open the privacy and terms pages. The gift page then opens
        // its terms and privacy pages on a different site.
        await app.TapAsync(settings.SettingSelectedCommand, await app.Ui(() => settings.Settings[2]));
        await app.TapAsync(settings.SettingSelectedCommand, await app.Ui(() => settings.Settings[3]));
        await app.TapAsync(settings.GiftCommand);
        var gift = await app.WaitForViewModelAsync<GiftSubscriptionViewModel>();
        await app.TapAsync(gift.TermsOfServiceCommand);
        await app.TapAsync(gift.PrivacyPolicyCommand);

        // The expected list fixes the order of all four browser opens, not just which pages were
        // opened.
        Assert.Equal(new[]
        {
            "https://www.astro-app.example/privacy-policy", "https://www.astro-app.example/terms-and-conditions",
            "https://www.appvendor.example/terms-and-conditions", "https://www.appvendor.example/privacy-policy"
        }, HeadlessDevice.Opened);
        // Opening the browser leaves the gift page on screen.
        Assert.IsType<GiftSubscriptionPage>(await app.PageOnScreenAsync());
    }

    // ---- steps ----

    /// <summary>A signed-up free user who closes the paywall the dashboard shows first.</summary>
    static async Task<(string Email, DashboardViewModel Dashboard)> FreeUserOnDashboardAsync(AppHarness app)
    {
        // Sign-up ends on the paywall. ClosePaywallAsync dismisses it and hands back the
        // dashboard's view model.
        var email = await app.SignUpWithBirthDataAsync();
        return (email, await app.ClosePaywallAsync());
    }

    static async Task<ProfileSettingsViewModel> OpenSettingsAsync(AppHarness app, DashboardViewModel dashboard)
    {
        // Settings is reached from the profile tab's settings command.
        await app.TapAsync(dashboard.MyProfileTabViewModel.SettingsCommand);
        return await app.WaitForViewModelAsync<ProfileSettingsViewModel>();
    }

    static async Task<NotificationSettingsViewModel> OpenNotificationSettingsAsync(AppHarness app, DashboardViewModel dashboard)
    {
        var settings = await OpenSettingsAsync(app, dashboard);
        // Settings[1] is the notification settings entry.
        await app.TapAsync(settings.SettingSelectedCommand, await app.Ui(() => settings.Settings[1]));
        var notifications = await app.WaitForViewModelAsync<NotificationSettingsViewModel>();
        // Both weather toggles were turned on when the Daily tab first got the permission.
        await app.UntilAsync(() => notifications.Notifications[0].IsSelected && notifications.Notifications[1].IsSelected, "the stored toggles shown");
        return notifications;
    }

    /// <summary>
    /// Settings → Gift, which shows the store's gift price (Valentine's in February) → Gift, contacts
    /// access allowed → the contacts page in gift mode, with the given address book.
    /// </summary>
    static async Task<ContactsViewModel> GiftContactsAsync(AppHarness app, DashboardViewModel dashboard, params DeviceContact[] addressBook)
    {
        // The given contacts are added to the shared address book under a lock before the contacts
        // page reads it.
        lock (HeadlessDevice.AddressBook) HeadlessDevice.AddressBook.AddRange(addressBook);
        var settings = await OpenSettingsAsync(app, dashboard);
        await app.TapAsync(settings.GiftCommand);
        var gift = await app.WaitForViewModelAsync<GiftSubscriptionViewModel>();
        // The expected gift price depends on the local month. In February it is "$69.99 USD", and
        // in any other month, say March, it is "$94.99 USD".
        var price = DateTime.Now.Month == 2 ? "$69.99 USD" : "$94.99 USD";
        await app.UntilAsync(() => gift.GiftSubscriptionMessage.EndsWith(price), "the store's price");
        await app.TapAsync(gift.GiftCommand);
        var contacts = await app.WaitForViewModelAsync<ContactsViewModel>();
        // Reaching contacts through the gift page puts the page in gift mode, where taps run the
        // gift command.
        Assert.True(await app.Ui(() => contacts.GiftMode));
        return contacts;
    }

    static async Task<ViewModels.Connections.Cells.ContactCellViewModel> CellAsync(AppHarness app, ContactsViewModel contacts, string name)
    {
        // Items can be null before the contacts load, so == true treats null as not ready yet.
        await app.UntilAsync(() => contacts.Items?.Any(c => c.DisplayName == name) == true, name + " in the contacts list");
        // The first cell whose display name matches exactly is returned.
        return await app.Ui(() => contacts.Items.First(c => c.DisplayName == name));
    }

    /// <summary>
    /// Builds a device contact with a fresh 32-digit hex id, one phone number and an email list
    /// that is empty when no email is given. The display name is given and family joined by a
    /// space, so "A" and "B" give "A B", the name CellAsync matches.
    /// </summary>
    static DeviceContact Contact(string given, string family, string phone, string email = null) =>
        new(Guid.NewGuid().ToString("N"), null, given, null, family, null,
            new List<DevicePhone> { new(phone) }, email == null ? new List<DeviceEmail>() : new List<DeviceEmail> { new(email) }, $"{given} {family}");

    /// <summary>
    /// The app's navigation service, taken from the harness's service provider.
    /// </summary>
    static INavigationService Nav(AppHarness app) => app.Services.GetRequiredService<INavigationService>();

    /// <summary>The Connections tab opened once, so the app holds the list it counts charts from.</summary>
    static async Task ConnectionsLoadedAsync(AppHarness app, DashboardViewModel dashboard)
    {
        // Index 3 selects the Connections tab.
        await app.TapAsync(dashboard.SelectedIndexChangedCommand, 3);
        await app.UntilAsync(() => dashboard.ConnectionsTabViewModel.Initialized, "the connections tab loaded");
    }

    /// <summary>Charts the user made earlier, on the backend.</summary>
    static Task ChartsAsync(AppHarness app, string email, params string[] names) => app.WithStoreAsync(store =>
    {
        // Each name becomes one connection owned by the user, with a fixed birth date and no phone
        // number or status.
        foreach (var name in names)
            store.Connections.Add(new Backend.Conn { OwnerId = store.ByEmail(email).UserId, FirstName = name, BirthDate = new DateTime(1992, 3, 4) });
    });

    /// <summary>An invitation the user sent earlier to this phone number (the contact then shows as pending).</summary>
    static Task PendingInviteAsync(AppHarness app, string email, string phone) => app.WithStoreAsync(store =>
        store.Connections.Add(new Backend.Conn { OwnerId = store.ByEmail(email).UserId, Status = "Pending", FirstName = "Grace", PhoneNumber = phone }));

    /// <summary>
    /// Looks the user up by email and returns every subscription stored for that user id.
    /// </summary>
    static Task<List<Backend.Subscription>> SubscriptionsOfAsync(AppHarness app, string email) =>
        app.FromStoreAsync(s => s.Subscriptions.Where(x => x.UserId == s.ByEmail(email).UserId).ToList());

    /// <summary>
    /// Gifts sent by the user, looked up by email, in the backend's order.
    /// </summary>
    static Task<List<Backend.Gift>> GiftsFromAsync(AppHarness app, string email) =>
        app.FromStoreAsync(s => s.Gifts.Where(x => x.FromUserId == s.ByEmail(email).UserId).ToList());

    /// <summary>
    /// The notification preferences the backend stores for the user.
    /// </summary>
    static Task<Backend.Preferences> PreferencesOfAsync(AppHarness app, string email) =>
        app.FromStoreAsync(s => s.ByEmail(email).NotificationPreferences);
}
