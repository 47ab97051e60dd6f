using Acr.UserDialogs;
using HeadlessHost;
using Plugin.InAppBilling;
using Plugin.LocalNotification;
using RGPopup.Maui.Pages;
using RGPopup.Maui.Services;

namespace Eldetec.Tests;

/// <summary>
/// The app on a device, booted as the host stand-in boots it, for one test: a fresh install on its
/// own data folder (restarts keep it), against the backend of <see cref="BackendFixture"/>. The
/// test acts as the user does: waits for a page, sets the view model's properties the user types
/// into and runs the commands a tap runs, all on the UI thread (<see cref="Ui(Action)"/>).
/// </summary>
public sealed class AppHarness : IAsyncDisposable
{
    static readonly TimeSpan Timeout = TimeSpan.FromSeconds(15);
    static readonly Func<DialogPrompt, string> DefaultResponder = UserDialogs.Responder;

    readonly List<Page> _screens = new();
    int _seen;

    AppHarness(BackendFixture backend) => Backend = backend;

    public BackendFixture Backend { get; }

    /// <summary>The backend's data (users, codes, offer codes...); change it through <see cref="WithStoreAsync"/>.</summary>
    public Backend.Store Store => Backend.Store;

    /// <summary>Changes the backend's data while holding <c>Store.Gate</c>.</summary>
    public Task WithStoreAsync(Action<Backend.Store> change) => Backend.WithStoreAsync(change);

    /// <summary>Reads the backend's data while holding <c>Store.Gate</c>.</summary>
    public Task<T> FromStoreAsync<T>(Func<Backend.Store, T> read) => Backend.FromStoreAsync(read);

    public HeadlessApp Host { get; private set; }

    public IServiceProvider Services => Host.Services;

    /// <summary>Pages in the order they came on screen since the last (re)start.</summary>
    public IReadOnlyList<Page> Screens
    {
        get { lock (_screens) return _screens.ToList(); }
    }

    /// <summary>Popups shown, the top one last.</summary>
    public IReadOnlyList<PopupPage> Popups => PopupNavigation.Instance.PopupStack;

    /// <summary>Installs the app afresh on a new data folder and starts it; the device's test inputs start empty.</summary>
    public static async Task<AppHarness> StartAsync(BackendFixture backend)
    {
        UserDialogs.Responder = DefaultResponder;
        HeadlessDevice.ContactToPick = null;
        HeadlessDevice.PhotoToPick = null;
        HeadlessDevice.RefusesPermissions = false;
        NativeMedia.MediaGallery.PickSource = [];
        NativeMedia.MediaGallery.CaptureSource = null;
        OneSignalSDK.DotNet.OneSignal.User.PushSubscription.OptOut();
        lock (HeadlessDevice.AddressBook) HeadlessDevice.AddressBook.Clear();
        CrossInAppBilling.TestStore.Clear();
        LocalNotificationCenter.NotificationsEnabled = false;
        LocalNotificationCenter.GrantsPermissionWhenAsked = true;
        LocalNotificationCenter.Current.CancelAll();
        LocalNotificationCenter.Current.ClearAll();

        var app = new AppHarness(backend);
        app.Host = await HeadlessApp.StartAsync(Path.Combine(Path.GetTempPath(), "eldetec-tests", Guid.NewGuid().ToString("N")), app.OnScreen);
        return app;
    }

    /// <summary>The app's process ends and it starts again on the same data folder.</summary>
    public async Task RestartAsync()
    {
        lock (_screens) { _screens.Clear(); _seen = 0; }
        await Host.StopAsync();
        await Backend.QuietAsync();
        Host = await HeadlessApp.StartAsync(Host.DataRoot, OnScreen);
    }

    void OnScreen(Page page)
    {
        lock (_screens) _screens.Add(page);
    }

    /// <summary>
    /// Waits until a page of type <typeparamref name="TPage"/> comes on screen (or has come since the
    /// last wait returned) and returns it; pages that came before the one returned are passed over.
    /// </summary>
    public async Task<TPage> WaitForPageAsync<TPage>() where TPage : Page =>
        (TPage)await WaitForScreenAsync(page => page is TPage);

    /// <summary>As <see cref="WaitForPageAsync{TPage}"/>, for the page whose binding context is a <typeparamref name="TViewModel"/>; returns that view model.</summary>
    public async Task<TViewModel> WaitForViewModelAsync<TViewModel>() =>
        (TViewModel)(await WaitForScreenAsync(page => page.BindingContext is TViewModel)).BindingContext;

    async Task<Page> WaitForScreenAsync(Predicate<Page> match)
    {
        Page found = null;
        await UntilAsync(() =>
        {
            lock (_screens)
            {
                var i = _screens.FindLastIndex(match);
                if (i < _seen)
                    return false;
                found = _screens[i];
                _seen = i + 1;
                return true;
            }
        }, "a matching page on screen");
        return found;
    }

    /// <summary>The page on screen now: the top popup, else modal page, else the Shell's current page.</summary>
    public Task<Page> PageOnScreenAsync() => Ui(() => Host.PageOnScreen);

    /// <summary>Waits until <paramref name="condition"/>, checked on the UI thread, holds.</summary>
    public async Task UntilAsync(Func<bool> condition, string what = "the condition")
    {
        var end = DateTime.UtcNow + Timeout;
        while (!await UiWithinAsync(condition, end - DateTime.UtcNow))
        {
            if (DateTime.UtcNow > end)
            {
                var onScreen = await UiWithinAsync(() => Host.PageOnScreen?.GetType().Name ?? "nothing", TimeSpan.FromSeconds(1)) ?? "? (UI thread busy)";
                throw new TimeoutException($"Timed out waiting for {what}; on screen: {onScreen}; " +
                    $"came on screen: {string.Join(", ", Screens.Select(p => p.GetType().Name))}; UI thread crashes: {string.Join(" | ", HeadlessDevice.Crashes)}");
            }
            await Task.Delay(20);
        }
    }

    /// <summary>The work's result on the UI thread, or default if it has not ended within <paramref name="time"/>.</summary>
    async Task<T> UiWithinAsync<T>(Func<T> work, TimeSpan time)
    {
        try { return await Ui(work).WaitAsync(time > TimeSpan.Zero ? time : TimeSpan.Zero); }
        catch (TimeoutException) { return default; }
    }

    /// <summary>A tap: runs the command on the UI thread and waits for it to end.</summary>
    public Task TapAsync(CommunityToolkit.Mvvm.Input.IAsyncRelayCommand command, object parameter = null) =>
        Ui(() => command.ExecuteAsync(parameter));

    /// <summary>The user closes the top popup.</summary>
    public Task ClosePopupAsync() => Ui(() => PopupNavigation.Instance.PopAsync());

    public Task Ui(Action work) => HeadlessApp.OnUi(work);

    public Task<T> Ui<T>(Func<T> work) => HeadlessApp.OnUi(work);

    public Task Ui(Func<Task> work) => HeadlessApp.OnUi(work);

    public Task<T> Ui<T>(Func<Task<T>> work) => HeadlessApp.OnUi(work);

    public const string Password = "Passw0rd!";

    /// <summary>
    /// A new user signs up through the app (e-mail and <see cref="Password"/>); the backend then holds
    /// their birth data as the birth step would leave it, and the app restarts into the dashboard
    /// (for a free user the paywall is pushed over it). Returns the user's e-mail.
    /// </summary>
    public async Task<string> SignUpWithBirthDataAsync(string birthTime = "14:30:00", DateTime? birthDate = null)
    {
        var email = NewEmail();
        var signUp = await WaitForViewModelAsync<ViewModels.Authentication.OnboardingStepOneViewModel>();
        await Ui(() => { signUp.Email = email; signUp.Password = Password; });
        await TapAsync(signUp.CreateAccountCommand);
        await WaitForPageAsync<Pages.Authentication.ProfilePhotoRegistrationPage>();

        await WithStoreAsync(store =>
        {
            var user = store.ByEmail(email);
            (user.FirstName, user.BirthDate, user.BirthTime) = ("Ada", birthDate ?? new DateTime(1990, 5, 17), birthTime);
            (user.BirthPlace, user.HomeTown, user.PlaceId, user.HasCompletedOnboarding) = ("London, UK", "London, UK", "pl-lon-008", true);
        });

        await RestartAsync();
        await WaitForPageAsync<Pages.Dashboard.DashboardPage>();
        return email;
    }

    /// <summary>
    /// The user buys the plan the paywall on screen offers first; the store answers paid only
    /// because the test marks that product bought. Ends with the dashboard on screen again.
    /// </summary>
    public async Task BuyAllAccessAsync()
    {
        var paywall = await WaitForViewModelAsync<ViewModels.Subscriptions.SubscriptionPaywallViewModel>();
        CrossInAppBilling.TestStore.MarkPurchased(await Ui(() => paywall.CurrentSubscription.Identifier));
        await TapAsync(paywall.PurchaseSubscriptionCommand);
        await WaitForPageAsync<Pages.Dashboard.DashboardPage>();
    }

    /// <summary>A free user closes the paywall pushed over the dashboard; returns the dashboard's view model.</summary>
    public async Task<ViewModels.Dashboard.DashboardViewModel> ClosePaywallAsync()
    {
        await TapAsync((await WaitForViewModelAsync<ViewModels.Subscriptions.SubscriptionPaywallViewModel>()).BackCommand);
        return (ViewModels.Dashboard.DashboardViewModel)(await WaitForPageAsync<Pages.Dashboard.DashboardPage>()).BindingContext;
    }

    /// <summary>Pixels in the colour a chart wheel draws the planets' dots in.</summary>
    public static int PlanetDots(SkiaSharp.SKImage image)
    {
        if (image == null)
            return 0;
        using var bitmap = SkiaSharp.SKBitmap.FromImage(image);
        return bitmap.Pixels.Count(p => p == new SkiaSharp.SKColor(0xAA, 0xB1, 0xD9));
    }

    /// <summary>An e-mail address no other test uses.</summary>
    public static string NewEmail() => $"user{Guid.NewGuid():N}@mail.example";

    public async ValueTask DisposeAsync()
    {
        await Host.StopAsync();
        await Backend.QuietAsync();
        try { Directory.Delete(Host.DataRoot, true); } catch (IOException) { }
    }
}
