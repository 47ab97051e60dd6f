// Stands in for the Android activity's window and MAUI's platform Shell renderer: the window's
// handler (which gives the app its MauiContext), the Shell's current ShellContent page, which the
// platform's Shell fragments create when a Shell is shown and after each navigation to a root, and
// what is on screen (a popup over a modal page over the Shell's or the window's page), over which
// dialogs are shown.
using System.Reflection;
using Microsoft.Maui.Handlers;
using RGPopup.Maui.Services;

namespace HeadlessHost;

sealed class HeadlessWindow
{
    Shell _shell;
    Page _root;
    Page _shown;
    bool _refreshQueued;

    public Window Window { get; private set; }

    public Action<Page> ScreenChanged;

    public Page PageOnScreen =>
        PopupNavigation.Instance.PopupStack.LastOrDefault()
        ?? Window?.Page?.Navigation.ModalStack.LastOrDefault()
        ?? (Window?.Page is Shell shell ? shell.CurrentPage : Window?.Page);

    /// <summary>The activity's window for the app, made with the app's first page (its splash).</summary>
    public void Open(Application app, IMauiContext context)
    {
        Show(app.MainPage);
        var window = Window = (Window)((IApplication)app).CreateWindow(null);
        window.Handler = new Handler(context);
        window.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(Window.Page))
                Refresh();
        };
        window.ModalPushed += (_, _) => Refresh();
        window.ModalPopped += (_, _) => Refresh();
        app.PageAppearing += (_, _) => Refresh();
        app.PageDisappearing += (_, _) => Refresh();
        Update();
    }

    public void Close()
    {
        Window = null;
        ScreenChanged = null;
        Follow(null);
    }

    void Follow(Shell shell)
    {
        if (_shell != null)
            _shell.Navigated -= OnNavigated;
        _shell = shell;
        if (_shell != null)
            _shell.Navigated += OnNavigated;
    }

    void OnNavigated(object sender, ShellNavigatedEventArgs e) => Refresh();

    /// <summary>
    /// Once the UI thread's current work is done, as the platform does on its next pass: creates the
    /// page of a Shell's current content, then tells whether another page is on screen.
    /// </summary>
    void Refresh()
    {
        if (_refreshQueued)
            return;
        _refreshQueued = true;
        HeadlessDevice.Dispatcher.Dispatch(() =>
        {
            _refreshQueued = false;
            Update();
        });
    }

    void Update()
    {
        if (Window == null)
            return;
        if (Window.Page != _shell)
            Follow(Window.Page as Shell);
        if (Window.Page != _root && (_root = Window.Page) != null)
            ShowsDialogs(Window);
        if (_shell?.CurrentItem?.CurrentItem?.CurrentItem is IShellContentController content && content.Page == null)
            content.GetOrCreateContent();
        Show(PageOnScreen);
    }

    void Show(Page page)
    {
        if (page != null && page != _shown)
        {
            _shown = page;
            ScreenChanged?.Invoke(page);
        }
    }

    /// <summary>
    /// As when the window's page gets its platform view: the page counts as shown, and dialogs over
    /// it go through the window's services (DeviceDialogs).
    /// </summary>
    static void ShowsDialogs(Window window)
    {
        typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)!.SetValue(window.Page, true);
        var alerts = typeof(Window).GetProperty("AlertManager", BindingFlags.Instance | BindingFlags.NonPublic)!;
        alerts.PropertyType.GetMethod("Subscribe")!.Invoke(alerts.GetValue(window), null);
    }

    sealed class Handler : ElementHandler<IWindow, object>
    {
        public Handler(IMauiContext context) : base(ElementMapper) => SetMauiContext(context);

        protected override object CreatePlatformElement() => new();
    }
}
