/*
 * End-to-end tests that start the app in a headless host against a shared backend fixture and
 * drive it as a user would. Each test seeds the backend store, then acts on the app: it hands over
 * short links, taps notifications or resumes the app, and polls until an observable result
 * appears. Dialog answers, the notification center, OneSignal, HeadlessDevice records and
 * App.DeepLinkJson are static, so they carry over between tests. The xUnit "App" collection runs
 * these tests one after another rather than in parallel.
 */
using System.Net.Http.Json;
using Acr.UserDialogs;
using Eldetec.Pages.Dashboard;
using Eldetec.Pages.Shared;
using Eldetec.Services.Cache;
using Eldetec.Services.Weather;
using Eldetec.Utilities.Enums;
using Eldetec.ViewModels.Authentication;
using Eldetec.ViewModels.Shared;
using HeadlessHost;
using Microsoft.Extensions.DependencyInjection;
using OneSignalSDK.DotNet;
using Plugin.LocalNotification;

namespace Eldetec.Tests;

/// <summary>Jobs A2–A6: forced update, app links (connection requests, offer codes), tapped notifications, notifications kept in step.</summary>
[Collection("App")]
public class LinksAndNotificationsTests(BackendFixture backend)
{
    [Fact]
    public async Task A2_ServerVersionAboveApps_OpensUpdatePage_UpdateOpensStorePage()
    {
        // Sets the backend's stored version to "1.0.1", which is above the app's version. The
        // finally block puts it back to "1.0.0" so that later tests, which share the backend, do
        // not start on the update screen.
        await SetServerVersionAsync("1.0.1");
        try
        {
            await using var app = await AppHarness.StartAsync(backend);

            var update = await app.WaitForViewModelAsync<AppUpdateViewModel>();
            await app.TapAsync(update.UpdateAppCommand);

            // After the update tap, the update page stays on screen while the store URL is
            // recorded as opened.
            Assert.IsType<AppUpdatePage>(await app.PageOnScreenAsync());
            Assert.Contains("https://play.google.com/store/apps/details?id=com.example.app.android", HeadlessDevice.Opened);
        }
        finally
        {
            await SetServerVersionAsync("1.0.0");
        }
    }

    [Fact]
    public async Task A3_RequestLink_SignedInOnDashboard_OffersRequestAtOnce()
    {
        await using var app = await AppHarness.StartAsync(backend);
        await app.SignUpWithBirthDataAsync();
        await app.ClosePaywallAsync();
        // The request is seeded first so its id can go into the long URL. The app only ever
        // receives the short link.
        var link = await ShortLinkAsync($"https://go.example/Relationships/request?relationshipId={await SeedRequestAsync("Grace")}");
        // The responder is installed before the link is handed over, so the offer is captured and
        // answered "Decline" instead of blocking on a user.
        var prompts = AskedPrompts("Decline");

        // Only a null result is asserted here. The offer arrives later, so the test then waits for
        // the first prompt.
        Assert.Null(await app.Host.HandOverLinkAsync(link));

        await app.UntilAsync(() => prompts.Count > 0, "the request offered");
        Assert.Equal("Accept connection requestion from Grace", prompts.Single().Message);
    }

    [Fact]
    public async Task A3_DeferredRequestLink_SignedOut_KeptThroughLoginAndOfferedOnDashboard()
    {
        var email = await SeedUserAsync();
        var id = await SeedRequestAsync("Grace");
        // The short link is visited before the app is started, so the app has to learn of the
        // request without it being handed over.
        await OpenOnThisDeviceAsync(await ShortLinkAsync($"https://go.example/Relationships/request?relationshipId={id}"));

        await using var app = await AppHarness.StartAsync(backend);
        var prompts = AskedPrompts("Decline");
        var signUp = await app.WaitForViewModelAsync<OnboardingStepOneViewModel>();
        var cache = app.Services.GetRequiredService<ICacheService>();
        // While signed out, the request id must be stored under "PendingConnectionRequestId" and
        // no prompt may be shown yet.
        await Until(async () => await cache.GetObjectAsync<string>("PendingConnectionRequestId") == id);
        Assert.Empty(prompts);

        // Logging in from the sign-up page should lead to the dashboard, where the kept request is
        // then offered.
        await LogInAsync(app, signUp, email);

        await app.WaitForPageAsync<DashboardPage>();
        await app.UntilAsync(() => prompts.Count > 0, "the request offered");
        Assert.Equal("Accept connection requestion from Grace", prompts.Single().Message);
    }

    [Fact]
    public async Task A4_CodeLink_SignedInOnDashboard_HandedToRedemptionWithInfluencerCode()
    {
        await using var app = await AppHarness.StartAsync(backend);
        // The user id is looked up from the e-mail that sign-up returns, so the redeemed
        // subscription can be matched to this user.
        var user = await UserIdAsync(await app.SignUpWithBirthDataAsync());
        await app.ClosePaywallAsync();
        var code = NewOfferCode();

        // The path segment "anna" and the code are expected to come back together in the
        // transaction id as "offer:{code}:anna".
        Assert.Null(await app.Host.HandOverLinkAsync(await ShortLinkAsync($"https://go.example/promo/anna?code={code}")));

        Assert.Equal($"offer:{code}:anna", await RedeemedOfferAsync(user));
    }

    [Fact]
    public async Task A5_TappedLocalNotification_OpensDailyTabAtItsPanel()
    {
        await using var app = await AppHarness.StartAsync(backend);
        await app.SignUpWithBirthDataAsync();
        var dashboard = await app.ClosePaywallAsync();
        // Waits for one of the app's own scheduled reminders whose returning data holds the
        // "MoonInSign" key.
        var reminder = await PendingAsync(app, r => r.ReturningData.Contains("\"MoonInSign\""));
        var page = (DashboardPage)await app.PageOnScreenAsync();
        var weather = await app.Ui(() => page.FindByName<WeatherTabView>("weatherView"));
        Element scrolledTo = null;
        // Records the element the scroll view is asked to bring into view, so the test can check
        // which panel the tap targets.
        await app.Ui(() => weather.FindByName<ScrollView>("scrollView").ScrollToRequested += (_, e) => scrolledTo = e.Element);
        // Starting on tab 2 makes the expected switch to tab 1 observable.
        await app.Ui(() => dashboard.SelectedIndex = 2);

        LocalNotificationCenter.Current.Tap(reminder);

        await app.UntilAsync(() => dashboard.SelectedIndex == 1 && scrolledTo != null, "the Daily tab at the panel");
        var moodPanel = await app.Ui(() => weather.FindByName<StackLayout>("CollectiveMoodView"));
        // The check passes if the scroll target is the mood panel itself or anything nested inside
        // it.
        Assert.True(await app.Ui(() => weather.IsVisible && Within(scrolledTo, moodPanel)));
    }

    [Fact]
    public async Task A5_TappedPushNotification_OpensItsTab_UnknownTabKeepsTheTab()
    {
        await using var app = await AppHarness.StartAsync(backend);
        await app.SignUpWithBirthDataAsync();
        var dashboard = await app.ClosePaywallAsync();

        // A push sent without extra data opens the app as it is.
        OneSignal.Notifications.Click(null);
        // "Transits" is expected to select index 2, and DeepLinkJson is cleared once the push is
        // handled. The earlier click with null data must not have recorded a crash.
        OneSignal.Notifications.Click(new Dictionary<string, object> { ["Tab"] = "Transits" });
        await app.UntilAsync(() => dashboard.SelectedIndex == 2 && App.DeepLinkJson == null, "the Transits tab");
        Assert.Empty(HeadlessDevice.Crashes);

        // For "Horoscope" the test only waits for DeepLinkJson to clear, then requires index 2 and
        // the dashboard to remain.
        OneSignal.Notifications.Click(new Dictionary<string, object> { ["Tab"] = "Horoscope" });
        await app.UntilAsync(() => App.DeepLinkJson == null, "the push handled");
        Assert.Equal(2, await app.Ui(() => dashboard.SelectedIndex));
        Assert.IsType<DashboardPage>(await app.PageOnScreenAsync());
    }

    [Fact]
    public async Task A6_OnResume_PermissionOffCancelsAllAndOptsOut_PermissionOnReschedulesTheToggledGroups()
    {
        await using var app = await AppHarness.StartAsync(backend);
        await app.SignUpWithBirthDataAsync();
        await PendingAsync(app, r => r.Group == "PersonalWeatherNotifications");

        // With the OS permission off, a resume should empty the pending list and opt the push
        // subscription out. The predicate blocks on the list with .Result because UntilAsync takes
        // a synchronous condition.
        LocalNotificationCenter.NotificationsEnabled = false;
        await app.Host.ResumeAsync();
        await app.UntilAsync(() => !LocalNotificationCenter.Current.GetPendingNotificationList().Result.Any() && !OneSignal.User.PushSubscription.OptedIn, "all cancelled, push opted out");

        LocalNotificationCenter.NotificationsEnabled = true;
        await app.Host.ResumeAsync();
        // Every future moon-in-sign, new and full moon the backend gives is kept, each under its own id.
        var weather = app.Services.GetRequiredService<IWeatherService>();
        // The expected count comes from the same weather service the app uses: future mood
        // notifications plus future new and full moon phases.
        var collective = (await weather.GetCurrentMoodNotifications()).Data.Count(n => n.StartDate.ToLocalTime() > DateTime.Now) +
            (await weather.GetCurrentMoonPhaseNotifications()).Count(n => n.MoonPhase is MoonPhase.New or MoonPhase.Full && n.StartDate.ToLocalTime() > DateTime.Now);
        await app.UntilAsync(() => LocalNotificationCenter.Current.GetPendingNotificationList().Result.Count(r => r.Group == "CollectiveWeatherNotifications") == collective, "every collective reminder");
        await PendingAsync(app, r => r.Group == "PersonalWeatherNotifications");
        Assert.True(OneSignal.User.PushSubscription.OptedIn);
        // The long-term transits group must stay unscheduled after the resume.
        Assert.DoesNotContain(await LocalNotificationCenter.Current.GetPendingNotificationList(), r => r.Group == "LongTermTransitsEventsNotifications");
    }

    [Fact]
    public async Task A6_OnStart_FirstStartCancelsAll_LaterStartKeepsWhatNoToggleCovers()
    {
        // The OS permission is on and the tray still holds a reminder of a group this version no longer schedules.
        LocalNotificationCenter.NotificationsEnabled = true;
        // Id 42 in a group that no toggle covers, set three days ahead, so it can be recognised
        // after a restart.
        var leftover = new NotificationRequest { NotificationId = 42, Title = "Old reminder", Group = "WeatherNotifications", Schedule = { NotifyTime = DateTime.Now.AddDays(3) } };
        await LocalNotificationCenter.Current.Show(leftover);
        // A fresh temp root gives the host no earlier app data, which makes this a first start.
        // The finally block deletes the folder and ignores an IOException.
        var root = Path.Combine(Path.GetTempPath(), "eldetec-tests", Guid.NewGuid().ToString("N"));
        var host = await HeadlessApp.StartAsync(root);
        try
        {
            // On the first start every pending notification is expected to be cancelled, the
            // leftover included.
            await Until(async () => !(await LocalNotificationCenter.Current.GetPendingNotificationList()).Any());

            // A later start cancels only the groups whose toggle is off.
            await LocalNotificationCenter.Current.Show(leftover);
            await LocalNotificationCenter.Current.Show(new NotificationRequest { NotificationId = 43, Group = "CollectiveWeatherNotifications", Schedule = { NotifyTime = DateTime.Now.AddDays(3) } });
            // RestartAsync returns a new host, which is reassigned so that finally stops the one
            // that is running.
            host = await host.RestartAsync();
            // After the later start, id 43 in the collective group has to go while the leftover id
            // 42 stays.
            await Until(async () => !(await LocalNotificationCenter.Current.GetPendingNotificationList()).Any(r => r.NotificationId == 43));
            Assert.Contains(await LocalNotificationCenter.Current.GetPendingNotificationList(), r => r.NotificationId == 42);
        }
        finally
        {
            await host.StopAsync();
            await backend.QuietAsync();
            try { Directory.Delete(root, true); } catch (IOException) { }
        }
    }

    #region Steps

    /// <summary>From the sign-up page the user goes to log in and logs in.</summary>
    static async Task LogInAsync(AppHarness app, OnboardingStepOneViewModel signUp, string email)
    {
        // Switches from sign-up to the login view, fills in the e-mail and the shared test
        // password on the UI thread, then taps login.
        await app.TapAsync(signUp.SignInCommand);
        var login = await app.WaitForViewModelAsync<LoginWithEmailViewModel>();
        await app.Ui(() => { login.Email = email; login.Password = AppHarness.Password; });
        await app.TapAsync(login.LoginCommand);
    }

    /// <summary>Records the prompts the user sees and answers each with <paramref name="answer"/>.</summary>
    static List<DialogPrompt> AskedPrompts(string answer)
    {
        var prompts = new List<DialogPrompt>();
        // Each call replaces the global responder. The lock orders the adds when prompts come in
        // from other threads, and the same list is returned so callers see prompts as they arrive.
        UserDialogs.Responder = prompt => { lock (prompts) prompts.Add(prompt); return answer; };
        return prompts;
    }

    /// <summary>Waits for a pending notification the app scheduled that matches.</summary>
    static async Task<NotificationRequest> PendingAsync(AppHarness app, Func<NotificationRequest, bool> match)
    {
        NotificationRequest found = null;
        // The assignment inside the predicate keeps the match from the pass that succeeds, so the
        // caller gets that request back.
        await app.UntilAsync(() => (found = LocalNotificationCenter.Current.GetPendingNotificationList().Result.FirstOrDefault(match)) != null, "a scheduled notification");
        return found;
    }

    /// <summary>
    /// Walks up the Parent chain from the element. It returns true if the container is the element
    /// or any ancestor, and false for a null element.
    /// </summary>
    static bool Within(Element element, Element container)
    {
        for (; element != null; element = element.Parent)
            if (element == container)
                return true;
        return false;
    }

    /// <summary>Waits, off the UI thread, until <paramref name="condition"/> holds.</summary>
    static async Task Until(Func<Task<bool>> condition)
    {
        // The condition is checked before any delay, so one that is already true returns at once.
        // Otherwise it polls every 20 ms and fails with "Timed out" on the first false check after
        // 15 s.
        for (var end = DateTime.UtcNow.AddSeconds(15); !await condition(); await Task.Delay(20))
            Assert.True(DateTime.UtcNow < end, "Timed out");
    }

    /// <summary>
    /// Writes AppVersion in the backend store, which the app reads to decide whether it must
    /// update.
    /// </summary>
    Task SetServerVersionAsync(string version) => backend.WithStoreAsync(s => s.AppVersion = version);

    /// <summary>A user with a complete profile on the backend who has not signed in on this device; returns the e-mail.</summary>
    Task<string> SeedUserAsync() => backend.FromStoreAsync(s =>
    {
        // The password hash uses AppHarness.Password, the same value LogInAsync types. Onboarding
        // is marked complete, so logging in skips the profile steps.
        var user = new Backend.User { Email = AppHarness.NewEmail(), FirstName = "Ada", BirthDate = new DateTime(1990, 5, 17), BirthTime = "14:30:00" };
        (user.EmailHash, user.BirthPlace, user.HomeTown, user.PlaceId, user.HasCompletedOnboarding) = (Backend.Store.Sha(user.Email), "London, UK", "London, UK", "pl-lon-008", true);
        user.PasswordHash = s.HashPassword(user, AppHarness.Password);
        s.Users.Add(user);
        return user.Email;
    });

    /// <summary>Another user has sent a connection request by link to whoever opens it; returns its id.</summary>
    Task<string> SeedRequestAsync(string from) => backend.FromStoreAsync(s =>
    {
        var owner = new Backend.User { Email = AppHarness.NewEmail(), FirstName = from, BirthDate = new DateTime(1985, 3, 2) };
        s.Users.Add(owner);
        var request = new Backend.Conn { OwnerId = owner.UserId, Status = "Pending", FirstName = "Ada" };
        // RelationshipId is set to the request's own Id, and that Id is what the caller puts into
        // the link.
        request.RelationshipId = request.Id;
        s.Connections.Add(request);
        return request.Id;
    });

    Task<string> UserIdAsync(string email) => backend.FromStoreAsync(s => s.ByEmail(email).UserId);

    /// <summary>Waits for the backend to record the user's redeemed offer; returns its transaction id.</summary>
    async Task<string> RedeemedOfferAsync(string userId)
    {
        string transaction = null;
        // Each poll reads the store again and takes this user's first subscription, waiting until
        // its transaction id is set.
        await Until(async () => (transaction = await backend.FromStoreAsync(s => s.Subscriptions.FirstOrDefault(x => x.UserId == userId)?.TransactionId)) != null);
        return transaction;
    }

    /// <summary>An offer code the backend accepts.</summary>
    string NewOfferCode()
    {
        // "SPRING" plus 32 hex digits, cut to 12 characters, gives "SPRING" and six hex
        // characters. The code is registered so the backend accepts it.
        var code = $"SPRING{Guid.NewGuid():N}"[..12];
        backend.Store.RegisterOfferCode(code);
        return code;
    }

    /// <summary>A short link on the shortener for <paramref name="longUrl"/>.</summary>
    async Task<string> ShortLinkAsync(string longUrl)
    {
        using var http = new HttpClient();
        // The shortener needs this header. A non-success reply throws, and otherwise shortUrl is
        // read from the JSON body.
        http.DefaultRequestHeaders.Add("X-API-KEY", "local-link-key");
        var reply = await http.PostAsync($"{backend.BackendUrl}/Link", JsonContent.Create(new { appId = 1, fullUrl = longUrl }));
        var link = await reply.EnsureSuccessStatusCode().Content.ReadFromJsonAsync<System.Text.Json.JsonElement>();
        return link.GetProperty("shortUrl").GetString();
    }

    /// <summary>The user opens the short link in the phone's browser before the app is installed.</summary>
    static async Task OpenOnThisDeviceAsync(string shortUrl)
    {
        // Redirects are off, so only the shortener is contacted, never the target URL. The
        // response is disposed without being read.
        using var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        (await http.GetAsync(shortUrl)).Dispose();
    }

    #endregion
}
