// Stands in for the Android app's process, MainApplication and MainActivity: the boot
// (MainApplication.CreateMauiApp -> MauiProgram.CreateMauiApp, the App from its services, the
// activity's window and its lifecycle: OnCreate/OnPostResume -> Created/Activated -> App.OnStart,
// OnPause/OnStop -> OnSleep, OnRestart/OnPostResume -> App.OnResume), a process restart, and
// MainActivity.OnNewIntent handing a link to LormeMex. What the platform's window and Shell
// renderer do is in HeadlessWindow.cs.
using CommunityToolkit.Maui.Alerts;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using RGPopup.Maui.Services;

namespace HeadlessHost;

public sealed class HeadlessApp
{
    static bool s_platformServices;
    readonly HeadlessWindow _screen = new();
    bool _stopped;

    HeadlessApp(string dataRoot) => DataRoot = dataRoot;

    public string DataRoot { get; }
    public MauiApp MauiApp { get; private set; }
    public IServiceProvider Services => MauiApp.Services;
    public Eldetec.App App { get; private set; }
    public Window Window => _screen.Window;

    /// <summary>The page on screen: the top popup, else the top modal page, else the Shell's current page, else the window's page. Read on the UI thread.</summary>
    public Page PageOnScreen => _screen.PageOnScreen;

    /// <summary>
    /// A new process of the app on the device with its storage under <paramref name="dataRoot"/>
    /// (an existing folder keeps what the app stored; a new one is a fresh install): builds the
    /// app, creates its window and starts it (App.OnStart). <paramref name="screenChanged"/> is
    /// called on the UI thread with each page that comes on screen (see <see cref="PageOnScreen"/>).
    /// </summary>
    public static async Task<HeadlessApp> StartAsync(string dataRoot, Action<Page> screenChanged = null)
    {
        HeadlessDevice.Install(dataRoot);
        var host = new HeadlessApp(HeadlessDevice.DataRoot);
        host._screen.ScreenChanged += screenChanged;
        await OnUi(host.BootAsync);
        return host;
    }

    async Task BootAsync()
    {
        // What the previous process left in memory is gone in a new one.
        Plugin.LocalNotification.LocalNotificationCenter.Current.DetachHandlers();
        OneSignalSDK.DotNet.OneSignal.Notifications.DetachHandlers();
        await PopupNavigation.Instance.PopAllAsync(false);
        Snackbar.LastShown = null;
        if (!s_platformServices)
        {
            DependencyService.Register<IFontNamedSizeService, FontNamedSizes>();
            s_platformServices = true;
        }

        MauiApp = Eldetec.MauiProgram.CreateMauiApp();
        App = (Eldetec.App)Services.GetRequiredService<IApplication>();
        _screen.Open(App, new MauiContext(new DeviceDialogs(Services)));
        ((IWindow)Window).Created();
        ((IWindow)Window).Activated();
    }

    /// <summary>The user leaves the app (another app comes to the front): OnPause, OnStop -> App.OnSleep.</summary>
    public Task SleepAsync() => OnUi(() =>
    {
        if (_stopped)
            return;
        ((IWindow)Window).Deactivated();
        ((IWindow)Window).Stopped();
        _stopped = true;
    });

    /// <summary>The user comes back to the app (leaving it first if it is in front): OnRestart, OnPostResume -> App.OnResume.</summary>
    public async Task ResumeAsync()
    {
        await SleepAsync();
        await OnUi(() =>
        {
            ((IWindow)Window).Resumed();
            ((IWindow)Window).Activated();
            _stopped = false;
        });
    }

    /// <summary>The app is closed and its process ends: the activity is destroyed, popups close, its handlers go.</summary>
    public async Task StopAsync()
    {
        await SleepAsync();
        await OnUi(async () =>
        {
            ((IWindow)Window).Destroying();
            await PopupNavigation.Instance.PopAllAsync(false);
            _screen.Close();
        });
        Plugin.LocalNotification.LocalNotificationCenter.Current.DetachHandlers();
        OneSignalSDK.DotNet.OneSignal.Notifications.DetachHandlers();
    }

    /// <summary>The process ends and the app is started again on the same storage.</summary>
    public async Task<HeadlessApp> RestartAsync()
    {
        var screenChanged = _screen.ScreenChanged;
        await StopAsync();
        return await StartAsync(DataRoot, screenChanged);
    }

    /// <summary>
    /// A link the user opens on the device, handed over as MainActivity.OnNewIntent does:
    /// LormeMex resolves it and, on success, the app gets its long URL (App.OnAppLinksReceived).
    /// The task ends when LormeMex has answered (with null, or the error that kept the link from the app).
    /// </summary>
    public Task<Exception> HandOverLinkAsync(string url)
    {
        var answered = new TaskCompletionSource<Exception>(TaskCreationOptions.RunContinuationsAsynchronously);
        HeadlessDevice.Dispatcher.Dispatch(() => LormeMex.Maui.LormeMex.Instance.HandleUniversalLink(url, (exception, link) =>
        {
            if (exception == null)
                Eldetec.App.Instance?.OnAppLinksReceived(new Uri(link.LongUrl));
            answered.TrySetResult(exception);
        }));
        return answered.Task;
    }

    /// <summary>Runs <paramref name="work"/> on the device's UI thread and waits for it.</summary>
    public static Task OnUi(Action work) => HeadlessDevice.Dispatcher.DispatchAsync(work);

    public static Task<T> OnUi<T>(Func<T> work) => HeadlessDevice.Dispatcher.DispatchAsync(work);

    public static Task OnUi(Func<Task> work) => HeadlessDevice.Dispatcher.DispatchAsync(work);

    public static Task<T> OnUi<T>(Func<Task<T>> work) => HeadlessDevice.Dispatcher.DispatchAsync(work);
}
