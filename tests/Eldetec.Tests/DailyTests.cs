/*
 * Drives the whole app in a headless host against the shared backend fixture and checks the
 * dashboard and its Daily tab end to end. Each test starts its own AppHarness from the
 * collection's backend, signs a user up, and reaches the dashboard view model through the static
 * helpers at the bottom. Tests act by executing bound commands or setting control properties
 * inside app.Ui, so UI objects are touched on the UI thread. Because loading is asynchronous, they
 * wait with UntilAsync until a condition holds instead of asserting at once. Results are checked
 * in three places: the view models, the backend store, and the local cache.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Views;
using Eldetec.Models.Data;
using Eldetec.Models.Response;
using Eldetec.Pages.Dashboard;
using Eldetec.Pages.Popup;
using Eldetec.Pages.Subscriptions;
using Eldetec.Services.Cache;
using Eldetec.ViewModels.Dashboard;
using Eldetec.ViewModels.Dashboard.Cells;
using Eldetec.ViewModels.Popup;
using Eldetec.ViewModels.Transits;
using HeadlessHost;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Plugin.LocalNotification;
using Sharpnado.Tabs;
using System.Reflection;

namespace Eldetec.Tests;

/// <summary>Jobs C1–C11: the dashboard and its Daily tab.</summary>
[Collection("App")]
public class DailyTests(BackendFixture backend)
{
    /// <summary>
    /// Only Daily is loaded on arrival; each other tab loads when it is first selected. Tab indexes
    /// are 0 My chart, 1 Daily, 2 Transits and 3 Connections.
    /// </summary>
    [Fact]
    public async Task C1_Dashboard_OpensOnDaily_EachTabLoadsWhenTapped()
    {
        // Disposing the harness at the end of the test stops this run of the app.
        await using var app = await AppHarness.StartAsync(backend);
        var dash = await FreeUserOnDashboardAsync(app);

        // The dashboard starts on index 1, the Daily tab.
        Assert.Equal(1, await app.Ui(() => dash.SelectedIndex));
        await app.UntilAsync(() => dash.WeatherTabViewModel.Initialized, "the Daily tab loaded");
        // This is read after Daily has finished loading. It shows the other three tabs were not
        // loaded alongside Daily.
        Assert.False(await app.Ui(() => dash.MyProfileTabViewModel.Initialized || dash.TransitsTabViewModel.Initialized || dash.ConnectionsTabViewModel.Initialized));

        await TapTabAsync(app, 0);
        await app.UntilAsync(() => dash.MyProfileTabViewModel.Initialized, "My chart loaded");
        await TapTabAsync(app, 2);
        await app.UntilAsync(() => dash.TransitsTabViewModel.Initialized, "Transits loaded");
        await TapTabAsync(app, 3);
        await app.UntilAsync(() => dash.ConnectionsTabViewModel.Initialized, "Connections loaded");
        // The selected index follows the last tab tapped, here Connections.
        Assert.Equal(3, await app.Ui(() => dash.SelectedIndex));
    }

    [Fact]
    public async Task C2_Daily_ShowsTodaysWeatherFromBackend_AsksNotificationsOnce_Refreshes()
    {
        // Checks Daily's content and the first-visit notification prompt. It then checks that a
        // refresh goes back to the backend.
        await using var app = await AppHarness.StartAsync(backend);
        var email = await app.SignUpWithBirthDataAsync();
        var dash = await DashboardAsync(app);
        var daily = dash.WeatherTabViewModel;
        await app.UntilAsync(() => daily.Initialized, "the Daily tab loaded");

        // Expected titles are computed here from Backend.Astro for the current moment rather than
        // hard-coded. Body 0 is the Sun and body 1 the Moon, as the asserted titles show.
        var sky = Backend.Astro.Positions(DateTime.UtcNow);
        string Sign(int body) => Backend.Astro.Signs[Backend.Astro.SignOf(sky[body].Lon)];
        // This is the natal chart for this birth date and time, evaluated now. Daily must list
        // exactly this many transit reminders.
        var reminders = Backend.Astro.NatalOf(new DateTime(1990, 5, 17), "14:30:00")!.Reminders(DateTime.UtcNow).Count;
        // All reads of the observable collections happen in one UI-thread call.
        await app.Ui(() =>
        {
            Assert.Equal($"Moon in {Sign(1)}", Assert.Single(daily.CollectiveMoodItems).Title);
            Assert.Single(daily.MoonPhaseItems);
            Assert.NotEmpty(daily.SelfCareItems);
            Assert.Equal($"Sun in {Sign(0)}", daily.CurrentSkyItems[0].Title);
            // The current-sky list holds nine rows, and the first one is the Sun.
            Assert.Equal(9, daily.CurrentSkyItems.Count);
            Assert.Equal(reminders, daily.TransitReminders.Count);
        });

        // First visit: the permission was asked and granted, the toggles are stored and sent.
        var cache = app.Services.GetRequiredService<ICacheService>();
        // Collective and personal weather toggles are on after the granted prompt; long-term
        // transit events stay off.
        Assert.True(await cache.GetObjectAsync<bool>("CollectiveWeatherNotifications"));
        Assert.True(await cache.GetObjectAsync<bool>("PersonalWeatherNotifications"));
        Assert.False(await cache.GetObjectAsync<bool>("LongTermTransitsEventsNotifications"));
        // The three fields follow the cache keys above: collective, personal, long-term. The later
        // test with personal switched off expects (true, false, false), which confirms the order.
        Assert.Equal(new Backend.Preferences(true, true, false), app.Store.ByEmail(email).NotificationPreferences);
        // Granting permission also leads to local notifications being scheduled.
        Assert.NotEmpty(await LocalNotificationCenter.Current.GetPendingNotificationList());

        // Refresh fetches again: a changed birth date on the backend shows in the house readings.
        var before = await app.Ui(() => daily.SelfCareItems.Select(x => x.Title).ToList());
        // Only the backend record changes here; the app sees it only after it fetches again.
        await app.WithStoreAsync(s => s.ByEmail(email).BirthDate = new DateTime(1971, 11, 2));
        await PullToRefreshAsync(app);
        // The wait needs loading finished, no refresh running, and different titles. The title
        // check alone could match a half-applied state.
        await app.UntilAsync(() => daily.Initialized && !daily.IsRefreshing && !daily.SelfCareItems.Select(x => x.Title).SequenceEqual(before), "refreshed content");
    }

    [Fact]
    public async Task C2_PermissionDenied_TogglesOffAndSent_NotAskedAgain_FailedRefreshKeepsContentQuietly()
    {
        await using var app = await AppHarness.StartAsync(backend);
        // This is set before sign-up, so the permission request made on the first Daily load is
        // refused.
        LocalNotificationCenter.GrantsPermissionWhenAsked = false;
        var email = await app.SignUpWithBirthDataAsync();
        var daily = (await DashboardAsync(app)).WeatherTabViewModel;
        await app.UntilAsync(() => daily.Initialized, "the Daily tab loaded");

        var cache = app.Services.GetRequiredService<ICacheService>();
        // Both local notifications and the push subscription's opt-in stay off after the refusal.
        Assert.False(LocalNotificationCenter.NotificationsEnabled);
        Assert.False(OneSignalSDK.DotNet.OneSignal.User.PushSubscription.OptedIn);
        Assert.False(await cache.GetObjectAsync<bool>("CollectiveWeatherNotifications"));
        // All three preferences are sent to the backend as false.
        Assert.Equal(new Backend.Preferences(false, false, false), app.Store.ByEmail(email).NotificationPreferences);
        // Nothing is scheduled when permission is refused.
        Assert.Empty(await LocalNotificationCenter.Current.GetPendingNotificationList());

        // Once per install: the next run does not ask again (it would be granted now).
        LocalNotificationCenter.GrantsPermissionWhenAsked = true;
        // The restart keeps the cache, so the app knows it has already asked once. It therefore
        // does not ask again, even though asking would now be granted.
        await app.RestartAsync();
        // A restart builds new view models, so the Daily view model must be fetched again from the
        // new dashboard page.
        daily = ((DashboardViewModel)(await app.WaitForPageAsync<DashboardPage>()).BindingContext).WeatherTabViewModel;
        await app.UntilAsync(() => daily.Initialized, "the Daily tab loaded");
        Assert.False(LocalNotificationCenter.NotificationsEnabled);

        // A refresh the backend refuses keeps what is shown, without a toast.
        var shown = await app.Ui(() => daily.CurrentSkyItems);
        // Clearing the birth date on the backend makes the next fetch fail.
        await app.WithStoreAsync(s => s.ByEmail(email).BirthDate = null);
        await PullToRefreshAsync(app);
        await app.UntilAsync(() => !daily.IsRefreshing, "the refresh done");
        // Assert.Same checks that the very same collection instance is still bound. A rebuilt list
        // with equal content would fail this check.
        Assert.Same(shown, await app.Ui(() => daily.CurrentSkyItems));
        // A null LastShown means no snackbar appeared for the failed refresh.
        Assert.Null(Snackbar.LastShown);
    }

    [Fact]
    public async Task C3_CurrentSky_PlanetOpensForFree_HouseSendsFreeUserToPaywall()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var daily = (await FreeUserOnDashboardAsync(app)).WeatherTabViewModel;
        await app.UntilAsync(() => daily.Initialized, "the Daily tab loaded");
        // Rows 0 and 1 are the Sun and Mercury.
        var (sun, mercury) = await app.Ui(() => (daily.CurrentSkyItems[0], daily.CurrentSkyItems[1]));

        await TapExpanderAsync(app, sun, house: false);
        await TapExpanderAsync(app, mercury, house: false);
        // Opening Mercury's planet section closes the Sun's, so only one planet section is open at
        // a time.
        Assert.True(await app.Ui(() => mercury.IsPlanetExpanded && !sun.IsPlanetExpanded));

        // A free user's house tap goes to the paywall. The house section does not stay open.
        await TapExpanderAsync(app, mercury, house: true);
        await app.WaitForPageAsync<SubscriptionPaywallPage>();
        Assert.False(await app.Ui(() => mercury.IsHouseExpanded));
    }

    [Fact]
    public async Task C4_TransitReminder_PaidUserReadsItAndItsRelatedOnes()
    {
        await using var app = await AppHarness.StartAsync(backend);
        await app.SignUpWithBirthDataAsync();
        await app.BuyAllAccessAsync();
        var daily = (await DashboardAsync(app)).WeatherTabViewModel;
        // The wait also requires IsPremium, so the reminder tap is not diverted to the paywall.
        await app.UntilAsync(() => daily.Initialized && daily.IsPremium, "the Daily tab loaded for a paid user");
        var tapped = await app.Ui(() => daily.TransitReminders[0]);

        // TapAsync executes the bound command with the tapped cell as its parameter.
        await app.TapAsync(daily.TransitRemindersCommand, tapped);
        var reminder = await app.WaitForViewModelAsync<TransitReminderViewModel>();
        await app.UntilAsync(() => reminder.RelatedTransits.Count > 0, "related reminders");
        Assert.Equal(tapped.Title, await app.Ui(() => reminder.TransitReminder.Title));
        Assert.Equal(tapped.Description, await app.Ui(() => reminder.TransitReminder.Description));
        // The related list leaves out the reminder that was opened.
        Assert.DoesNotContain(await app.Ui(() => reminder.RelatedTransits.ToList()), r => r.Title == tapped.Title);

        var related = await app.Ui(() => reminder.RelatedTransits[0]);
        // Opening a related reminder pushes a second reminder view model rather than reusing the
        // first.
        await app.TapAsync(reminder.TransitRelatedCommand, related);
        var nested = await app.WaitForViewModelAsync<TransitReminderViewModel>();
        Assert.NotSame(reminder, nested);
        // A reminder opened from the related list is flagged IsTransitRelated and has no related
        // list of its own. The chain therefore stops one level down.
        Assert.True(await app.Ui(() => nested.IsTransitRelated && nested.TransitReminder.Title == related.Title && nested.RelatedTransits.Count == 0));
    }

    [Fact]
    public async Task C3_C4_Gates_FreeUsersReminderTapOpensPaywall_AfterBuyingThereHouseStaysOpen()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var daily = (await FreeUserOnDashboardAsync(app)).WeatherTabViewModel;
        await app.UntilAsync(() => daily.Initialized, "the Daily tab loaded");

        // For a free user this tap lands on the paywall, and the purchase that follows is made
        // from there.
        await app.TapAsync(daily.TransitRemindersCommand, await app.Ui(() => daily.TransitReminders[0]));
        await app.BuyAllAccessAsync();
        // After the purchase, Daily reloads and reports the user as premium.
        await app.UntilAsync(() => daily.IsPremium && daily.Initialized, "Daily reloaded for a paid user");

        var sun = await app.Ui(() => daily.CurrentSkyItems[0]);
        // The house expander sits inside the planet section, so the planet section is opened
        // first.
        await TapExpanderAsync(app, sun, house: false);
        await TapExpanderAsync(app, sun, house: true);
        Assert.True(await app.Ui(() => sun.IsHouseExpanded));
        // With premium, opening the house keeps the dashboard on screen instead of pushing the
        // paywall.
        Assert.IsType<DashboardPage>(await app.PageOnScreenAsync());
    }

    [Fact]
    public async Task C5_Daily_NoRemindersNow_QuietTextJumpsToTransitsTab()
    {
        await using var app = await AppHarness.StartAsync(backend);
        // A birth date with no transit close to exact in the next minutes: Daily has no reminders.
        var quiet = Enumerable.Range(0, 20000).Select(d => new DateTime(1950, 1, 1).AddDays(d)).First(d =>
            new[] { 0, 5 }.All(m => Backend.Astro.NatalOf(d, "14:30:00")!.Reminders(DateTime.UtcNow.AddMinutes(m)).Count == 0));
        await app.SignUpWithBirthDataAsync(birthDate: quiet);
        var dash = await app.ClosePaywallAsync();
        var daily = dash.WeatherTabViewModel;
        await app.UntilAsync(() => daily.Initialized, "the Daily tab loaded");

        var page = await app.PageOnScreenAsync();
        // The label is found by its tap recognizer bound to TabChangedCommand. Single fails if
        // there is none or more than one.
        var text = await app.Ui(() => page.FindByName<WeatherTabView>("weatherView").GetVisualTreeDescendants().OfType<Label>()
            .Single(l => l.GestureRecognizers.OfType<TapGestureRecognizer>().Any(t => t.Command == daily.TabChangedCommand)));
        // With no reminders, the quiet text is visible and shows its fixed opening words.
        Assert.Equal((true, true), await app.Ui(() => (text.IsVisible, text.Text.StartsWith("Its a quieter moment"))));
        // The recognizer's command is executed directly with a null parameter, as a tap would do.
        await app.Ui(() => text.GestureRecognizers.OfType<TapGestureRecognizer>().Single().Command.Execute(null));

        // The text switches the dashboard to index 2 and loads the Transits tab.
        await app.UntilAsync(() => dash.SelectedIndex == 2 && dash.TransitsTabViewModel.Initialized, "the Transits tab loaded");
    }

    [Fact]
    public async Task C6_ShareIconOfEitherDailyCard_SharesItsPicture_IconShownAgain()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var daily = (await FreeUserOnDashboardAsync(app)).WeatherTabViewModel;
        await app.UntilAsync(() => daily.Initialized, "the Daily tab loaded");
        var page = await app.PageOnScreenAsync();

        // The same checks run for each of the two share icons, found by name in the weather view.
        foreach (var name in new[] { "CollectiveMoodShareView", "SelfCareShareView" })
        {
            // The share count is taken first, so the new request sits at this index.
            var shares = HeadlessDevice.Shares.Count;
            var icon = await app.Ui(() => page.FindByName<WeatherTabView>("weatherView").FindByName<Image>(name));
            // The platform raises the icon's Tapped event as a tap does.
            await app.Ui(() => typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(icon.GestureRecognizers.OfType<TapGestureRecognizer>().Single(), [icon, null]));

            await app.UntilAsync(() => HeadlessDevice.Shares.Count == shares + 1, "a share sheet from " + name);
            // The share goes out as a file request with a fixed title.
            var share = Assert.IsType<ShareFileRequest>(HeadlessDevice.Shares[shares]);
            Assert.Equal("ELDETEC", share.Title);
            // The shared file must exist on disk and be non-empty.
            Assert.NotEmpty(File.ReadAllBytes(share.File.FullPath));
            // The icon is visible again once the share has been made.
            Assert.True(await app.Ui(() => icon.IsVisible));
        }
        // The host recorded no crash while the pictures were rendered and shared.
        Assert.Empty(HeadlessDevice.Crashes);
    }

    [Fact]
    public async Task C7_BirthTime_ChangedFromDaily_ThenClearedFromTransits_DashboardReloads()
    {
        await using var app = await AppHarness.StartAsync(backend);
        // The user signs up with a known birth time so the popup's initial value can be checked.
        var email = await app.SignUpWithBirthDataAsync("14:30:00");
        var dash = await app.ClosePaywallAsync();
        var daily = dash.WeatherTabViewModel;
        await app.UntilAsync(() => daily.Initialized, "the Daily tab loaded");
        // The first self-care title depends on the birth time and is used to detect the reload.
        var houseBefore = await app.Ui(() => daily.SelfCareItems[0].Title);

        await app.TapAsync(daily.SelectBirthTimeCommand);
        var popup = await BirthTimePopupAsync(app);
        // The popup opens showing the stored time.
        await app.UntilAsync(() => popup.BirthTime == new TimeSpan(14, 30, 0), "the stored time shown");

        // Daily's popup does not take "unknown".
        await app.TapAsync(popup.TimeChangedCommand, null);
        await app.TapAsync(popup.SubmitCommand);
        Assert.True(await app.Ui(() => popup.IsBirthTimeError));
        Assert.Equal("14:30:00", app.Store.ByEmail(email).BirthTime);

        // A valid time string is accepted.
        await app.TapAsync(popup.TimeChangedCommand, "09:15:00");
        await app.TapAsync(popup.SubmitCommand);

        // A successful submit updates the backend, closes the popup, and rewrites the cached user
        // profile.
        Assert.Equal("09:15:00", app.Store.ByEmail(email).BirthTime);
        Assert.Empty(app.Popups);
        Assert.Equal("09:15:00", (await app.Services.GetRequiredService<ICacheService>().GetObjectAsync<EldetecUserModel>("UserProfile")).BirthTime);
        // Daily reloads on its own, and its first self-care title changes with the new time.
        await app.UntilAsync(() => daily.Initialized && daily.SelfCareItems[0].Title != houseBefore, "Daily reloaded with the new houses");

        // Cleared from the Transits tab, whose popup allows an unknown time.
        await TapTabAsync(app, 2);
        await app.TapAsync(dash.TransitsTabViewModel.SelectBirthTimeCommand);
        popup = await BirthTimePopupAsync(app);
        await app.TapAsync(popup.TimeChangedCommand, null);
        await app.TapAsync(popup.SubmitCommand);

        // Submitting null clears the birth time on the backend.
        Assert.Null(app.Store.ByEmail(email).BirthTime);
        var transits = dash.TransitsTabViewModel;
        // The ?. with == true treats a null transit list as not loaded yet. Every short transit
        // must then report no birth time.
        await app.UntilAsync(() => transits.Initialized && transits.IsBirthTimeNull && transits.ShortPlanetTransits?.All(t => !t.HasBirthTime) == true, "Transits reloaded without a birth time");
        await TapTabAsync(app, 1);
        // Returning to Daily shows that it also reloaded without a birth time.
        await app.UntilAsync(() => daily.IsBirthTimeNull && daily.Initialized, "Daily without a birth time");
    }

    [Fact]
    public async Task C7_BirthTimeChange_KeepsTheNotificationTogglesTheUserSet()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var email = await app.SignUpWithBirthDataAsync();
        var dash = await app.ClosePaywallAsync();
        await app.UntilAsync(() => dash.WeatherTabViewModel.Initialized, "the Daily tab loaded");

        // The user turns personal weather off in the notification settings.
        await TapTabAsync(app, 0);
        await app.TapAsync(dash.MyProfileTabViewModel.SettingsCommand);
        var settings = await app.WaitForViewModelAsync<ViewModels.UserProfile.ProfileSettingsViewModel>();
        // Settings entry 1 opens the notification settings.
        await app.TapAsync(settings.SettingSelectedCommand, await app.Ui(() => settings.Settings[1]));
        var notifications = await app.WaitForViewModelAsync<ViewModels.UserProfile.NotificationSettingsViewModel>();
        // Three toggles are listed, and toggle 1 (personal weather) starts on.
        await app.UntilAsync(() => notifications.Notifications.Count == 3 && notifications.Notifications[1].IsSelected, "the toggles");
        // Selecting the toggle flips it off.
        await app.TapAsync(notifications.NotificationSelectedCommand, await app.Ui(() => notifications.Notifications[1]));
        await app.TapAsync(notifications.BackCommand);
        await app.TapAsync(settings.BackCommand);
        await app.WaitForPageAsync<DashboardPage>();

        // The birth time is changed from the My chart tab this time, then Daily is reopened to let
        // it reload.
        await app.TapAsync(dash.MyProfileTabViewModel.SelectBirthTimeCommand);
        var popup = await BirthTimePopupAsync(app);
        await app.TapAsync(popup.TimeChangedCommand, "06:05:00");
        await app.TapAsync(popup.SubmitCommand);
        await TapTabAsync(app, 1);
        await app.UntilAsync(() => dash.WeatherTabViewModel.Initialized, "Daily reloaded");

        // After the reload, the personal toggle is still off in both the cache and the backend.
        // The reload did not reset the toggles to their first-visit defaults.
        Assert.False(await app.Services.GetRequiredService<ICacheService>().GetObjectAsync<bool>("PersonalWeatherNotifications"));
        Assert.Equal(new Backend.Preferences(true, false, false), app.Store.ByEmail(email).NotificationPreferences);
    }

    [Fact]
    public async Task C8_BirthTimeTips_OpenOverThePopup_LinkOpensTheOrderPage()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var daily = (await FreeUserOnDashboardAsync(app)).WeatherTabViewModel;
        await app.TapAsync(daily.SelectBirthTimeCommand);
        var popup = await BirthTimePopupAsync(app);

        // The tips popup opens on top of the birth-time popup, so it is the last entry in Popups.
        await app.TapAsync(popup.BirthTimeTipsCommand);
        var tips = Assert.IsType<BirthTimeTipsViewModel>(await app.Ui(() => app.Popups[^1].BindingContext));
        await app.TapAsync(tips.ClickCommand);
        // Exactly one external URL was opened, the order page.
        Assert.Equal("https://www.vitalchek.com/order_main.aspx?eventtype=BIRTH", Assert.Single(HeadlessDevice.Opened));

        // Closing the tips leaves only the birth-time popup open.
        await app.TapAsync(tips.CloseCommand);
        Assert.IsType<BirthTimePopupPage>(Assert.Single(app.Popups));
    }

    [Fact]
    public async Task C9_ConnectionRequestFromLink_Accepted_ConnectsAndOpensConnectionsTab()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var email = await app.SignUpWithBirthDataAsync();
        var dash = await app.ClosePaywallAsync();
        // The helper writes a pending request from another user straight into the store.
        var request = await RequestFromGraceAsync(app, email);

        // The link carries the request's id as the relationshipId query value.
        await OpenLinkAsync(app, $"https://go.example/Relationships/request?relationshipId={request.Id}");

        // Accepting switches the dashboard to the Connections tab (index 3) and loads it.
        await app.UntilAsync(() => dash.SelectedIndex == 3 && dash.ConnectionsTabViewModel.Initialized, "the Connections tab");
        // The backend marks the request connected and records this user as the related user.
        Assert.Equal("Connected", request.Status);
        Assert.Equal(app.Store.ByEmail(email).UserId, request.RelatedUserId);
        // The new connection is listed under the requester's first name.
        Assert.Contains(await app.Ui(() => dash.ConnectionsTabViewModel.Connections), c => c is ConnectionCellViewModel { DisplayName: "Grace" });
        Assert.Equal("Connection Made", Snackbar.LastShown?.Text);
    }

    [Fact]
    public async Task C9_Declined_RequestDeclinedOnBackend_UnknownIdShowsError_AnsweredRequestNotOfferedAgain()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var email = await app.SignUpWithBirthDataAsync();
        var dash = await app.ClosePaywallAsync();
        var request = await RequestFromGraceAsync(app, email);
        // Prompts are collected under a lock because the responder may be called off the test
        // thread.
        var prompts = new List<Acr.UserDialogs.DialogPrompt>();
        // The responder answers every dialog with the decline choice.
        Acr.UserDialogs.UserDialogs.Responder = prompt => { lock (prompts) prompts.Add(prompt); return "Decline"; };

        await OpenLinkAsync(app, $"https://go.example/Relationships/request?relationshipId={request.Id}");
        await app.UntilAsync(() => request.Status == "Declined", "the request declined");
        // The prompt shown is exactly one, naming the requester.
        Assert.Equal("Accept connection requestion from Grace", Assert.Single(prompts).Message);

        // The same link is opened again, followed by a link with an id the backend does not know.
        await OpenLinkAsync(app, $"https://go.example/Relationships/request?relationshipId={request.Id}");
        await OpenLinkAsync(app, "https://go.example/Relationships/request?relationshipId=no-such-id");
        // The unknown id produces an error snackbar starting with the not-found text.
        await app.UntilAsync(() => Snackbar.LastShown?.Text.StartsWith("Not Found") == true, "the error");
        // Still a single prompt, so the answered request was not offered again.
        Assert.Single(prompts);
        // Neither link moved the dashboard off Daily.
        Assert.Equal(1, await app.Ui(() => dash.SelectedIndex));
        // The stored pending request id ends as an empty string.
        Assert.Equal("", await app.Services.GetRequiredService<ICacheService>().GetObjectAsync<string>("PendingConnectionRequestId"));
    }

    [Fact]
    public async Task C10_OfferCodeStoredFromLink_RedeemedOnDashboard_NoPaywall()
    {
        await using var app = await AppHarness.StartAsync(backend);
        // The code is registered on the backend before any link arrives.
        app.Store.RegisterOfferCode("SPRING24");
        // The link is opened before any account exists. The code must therefore be stored and
        // redeemed only once the dashboard is reached.
        await app.UntilAsync(() => app.Host.PageOnScreen is Pages.Authentication.OnboardingStepOnePage, "the sign-up page");
        await OpenLinkAsync(app, "https://go.example/promo/anna?code=SPRING24");

        var email = await app.SignUpWithBirthDataAsync();
        var dash = await DashboardAsync(app);

        // Both the dashboard and the Daily tab report premium after redemption.
        await app.UntilAsync(() => dash.IsPremium && dash.WeatherTabViewModel.IsPremium, "premium after redeeming");
        Assert.Equal("Offer Redeemed", Snackbar.LastShown?.Text);
        // The backend records a subscription for this user whose transaction id is built from the
        // code and the link's path segment.
        Assert.Contains(app.Store.Subscriptions, s => s.UserId == app.Store.ByEmail(email).UserId && s.TransactionId == "offer:SPRING24:anna");
        // The wait for the backend to go quiet comes before the check that no paywall page was
        // ever shown.
        await app.Backend.QuietAsync();
        Assert.DoesNotContain(app.Screens, p => p is SubscriptionPaywallPage);
    }

    [Fact]
    public async Task C10_RefusedCodes_ShowTheBackendsMessage_UserStaysFree()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var email = await app.SignUpWithBirthDataAsync();
        var dash = await app.ClosePaywallAsync();
        // ONCE is registered and already marked as redeemed by this user, so only the second
        // refusal text can apply.
        app.Store.RegisterOfferCode("ONCE");
        await app.WithStoreAsync(s => s.RedeemedOffers.Add((s.ByEmail(email).UserId, "ONCE")));

        // An unregistered code and an already-redeemed code each show the backend's own message.
        await OpenLinkAsync(app, "https://go.example/promo/anna?code=NOSUCHCODE");
        await app.UntilAsync(() => Snackbar.LastShown?.Text == "This offer code is not valid.", "the refusal");
        await OpenLinkAsync(app, "https://go.example/promo/anna?code=ONCE");
        await app.UntilAsync(() => Snackbar.LastShown?.Text == "You have already redeemed this offer code.", "the refusal");

        // Neither code made the user premium, and the stored offer code is cleared to an empty
        // string.
        Assert.False(await app.Ui(() => dash.IsPremium));
        Assert.Equal("", await app.Services.GetRequiredService<ICacheService>().GetObjectAsync<string>("OfferCode"));
    }

    [Fact]
    public async Task C11_FreeUserSeesPaywallOncePerRun_PaidUserNever()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var dash = await FreeUserOnDashboardAsync(app);

        // Back from another page: the dashboard appears again, no second paywall.
        await TapTabAsync(app, 0);
        await app.TapAsync(dash.MyProfileTabViewModel.SettingsCommand);
        await app.TapAsync((await app.WaitForViewModelAsync<ViewModels.UserProfile.ProfileSettingsViewModel>()).BackCommand);
        await app.WaitForPageAsync<DashboardPage>();
        await app.Backend.QuietAsync();
        // Screens records every page shown in this run, and only one of them is a paywall.
        Assert.Single(app.Screens, p => p is SubscriptionPaywallPage);

        // A new run shows it again; after a purchase, no run shows it.
        await app.RestartAsync();
        await app.BuyAllAccessAsync();
        await app.RestartAsync();
        await app.WaitForPageAsync<DashboardPage>();
        // Premium status is read from the dashboard in the fresh run's navigation stack.
        await app.UntilAsync(() => Shell.Current.Navigation.NavigationStack.OfType<DashboardPage>().Single().BindingContext is DashboardViewModel d && d.IsPremium, "a premium dashboard");
        await app.Backend.QuietAsync();
        // After the purchase, the restarted run shows no paywall at all.
        Assert.DoesNotContain(app.Screens, p => p is SubscriptionPaywallPage);
    }

    /// <summary>
    /// Signs up and closes the paywall a free user sees first, then returns the dashboard view
    /// model.
    /// </summary>
    static async Task<DashboardViewModel> FreeUserOnDashboardAsync(AppHarness app)
    {
        await app.SignUpWithBirthDataAsync();
        return await app.ClosePaywallAsync();
    }

    /// <summary>
    /// Exactly one DashboardPage must be in the Shell navigation stack; Single throws otherwise.
    /// </summary>
    static Task<DashboardViewModel> DashboardAsync(AppHarness app) =>
        app.Ui(() => (DashboardViewModel)Shell.Current.Navigation.NavigationStack.OfType<DashboardPage>().Single().BindingContext);

    /// <summary>Grace, another user, has asked the app's user (by e-mail) to connect, as the invite route records it.</summary>
    static Task<Backend.Conn> RequestFromGraceAsync(AppHarness app, string email) => app.FromStoreAsync(s =>
    {
        // Both users and the request are created in one store callback.
        var me = s.ByEmail(email);
        var grace = new Backend.User { Email = AppHarness.NewEmail(), FirstName = "Grace", BirthDate = new DateTime(1985, 3, 9), HasCompletedOnboarding = true };
        // The request starts as pending, owned by the other user and pointing at this user.
        var request = new Backend.Conn { OwnerId = grace.UserId, RelatedUserId = me.UserId, Status = "Pending", FirstName = "Ada", Email = me.Email };
        // RelationshipId equals the request's Id, the value the test links carry.
        request.RelationshipId = request.Id;
        s.Users.Add(grace);
        s.Connections.Add(request);
        return request;
    });

    /// <summary>The user opens a link; LormeMex has resolved it to this long URL, which reaches the app.</summary>
    static Task OpenLinkAsync(AppHarness app, string url) => app.Ui(() => app.Host.App.OnAppLinksReceived(new Uri(url)));

    static async Task<BirthTimePopupViewModel> BirthTimePopupAsync(AppHarness app)
    {
        // The wait ends only when the top popup is the birth-time page, not just when any popup is
        // open.
        await app.UntilAsync(() => app.Popups.LastOrDefault() is BirthTimePopupPage, "the birth-time popup");
        return await app.Ui(() => (BirthTimePopupViewModel)app.Popups[^1].BindingContext);
    }

    /// <summary>A tap on the header of a current-sky row's planet (or, once open, its house) section.</summary>
    static Task TapExpanderAsync(AppHarness app, CurrentSkyModel item, bool house) => app.Ui(() =>
    {
        // Only the single dashboard on the Shell stack is searched.
        var page = Shell.Current.Navigation.NavigationStack.OfType<DashboardPage>().Single();
        // The row cell is matched by its binding context, the current-sky item passed in.
        var cell = page.FindByName<WeatherTabView>("weatherView").GetVisualTreeDescendants().OfType<Pages.Dashboard.Cells.CurrentSkyCell>().Single(c => c.BindingContext == item);
        var expanders = cell.GetVisualTreeDescendants().OfType<Expander>().ToList();
        // The first expander is the planet section. The house expander is the other one that is
        // not a direct child of the cell.
        var expander = house ? expanders.Single(e => e.Parent is not Pages.Dashboard.Cells.CurrentSkyCell && e != expanders[0]) : expanders[0];
        // Toggling IsExpanded has the same effect as a tap on the expander's header.
        expander.IsExpanded = !expander.IsExpanded;
    });

    /// <summary>The user pulls the Daily tab down.</summary>
    static Task PullToRefreshAsync(AppHarness app) => app.Ui(() =>
        Shell.Current.Navigation.NavigationStack.OfType<DashboardPage>().Single().FindByName<WeatherTabView>("weatherView").GetVisualTreeDescendants().OfType<RefreshView>().Single().IsRefreshing = true);

    /// <summary>A tap on a tab of the dashboard's bottom bar.</summary>
    static Task TapTabAsync(AppHarness app, int index) => app.Ui(() =>
        ((Grid)Shell.Current.Navigation.NavigationStack.OfType<DashboardPage>().Single().Content).Children.OfType<TabHostView>().Single().SelectedIndex = index);
}
