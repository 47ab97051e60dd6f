// Stands in for the Android phone's Essentials: screen, device and app info, network, file system,
// and the apps the phone opens for the app (browser, launcher, mail, share sheet, contacts and
// photo pickers). What the phone would show goes to the console and to HeadlessDevice's logs.
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Media;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace HeadlessHost;

/// <summary>A phone screen: 1080x2400 px at density 2.75, portrait.</summary>
sealed class DeviceScreen : IDeviceDisplay
{
    public bool KeepScreenOn { get; set; }
    public DisplayInfo MainDisplayInfo { get; } = new(1080, 2400, 2.75, DisplayOrientation.Portrait, DisplayRotation.Rotation0, 60);
    /// <summary>
    /// The display never changes here, so handlers added to this event are never called.
    /// </summary>
    public event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged { add { } remove { } }
}

sealed class DevicePhone : IDeviceInfo
{
    public string Model => "Pixel 8";
    public string Manufacturer => "Google";
    public string Name => "Pixel 8";
    public string VersionString => "14";
    public Version Version => new(14, 0);
    public DevicePlatform Platform => DevicePlatform.Android;
    public DeviceIdiom Idiom => DeviceIdiom.Phone;
    public DeviceType DeviceType => DeviceType.Physical;
}

/// <summary>The installed app as the phone sees it.</summary>
sealed class DeviceAppInfo : IAppInfo
{
    public string PackageName => "com.example.app.android";
    public string Name => "Eldetec";
    public string VersionString => "1.0.0";
    public Version Version => new(1, 0, 0);
    public string BuildString => "1";
    public AppTheme RequestedTheme => AppTheme.Light;
    public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;

    public void ShowSettingsUI() =>
        HeadlessDevice.Record(HeadlessDevice.Opened, "app-settings:" + PackageName, "settings UI of " + PackageName);
}

sealed class DeviceNetwork : IConnectivity
{
    public NetworkAccess NetworkAccess => NetworkAccess.Internet;
    public IEnumerable<ConnectionProfile> ConnectionProfiles => new[] { ConnectionProfile.WiFi };
    /// <summary>
    /// Access is fixed at Internet over WiFi, and this event is never raised, unlike a real phone
    /// whose connection comes and goes.
    /// </summary>
    public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged { add { } remove { } }
}

/// <summary>The app's private folders under the data root; package files come from the app's output folder.</summary>
sealed class DeviceFileSystem : IFileSystem
{
    public DeviceFileSystem(string root)
    {
        AppDataDirectory = Directory.CreateDirectory(Path.Combine(root, "files")).FullName;
        CacheDirectory = Directory.CreateDirectory(Path.Combine(root, "cache")).FullName;
    }

    public string AppDataDirectory { get; }
    public string CacheDirectory { get; }

    public Task<Stream> OpenAppPackageFileAsync(string filename) =>
        Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));

    public Task<bool> AppPackageFileExistsAsync(string filename) =>
        Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));
}

/// <summary>The other apps on the phone: browser, mail, share sheet, contacts, gallery and camera.</summary>
sealed class DeviceApps : IBrowser, ILauncher, IEmail, IShare, IContacts, IMediaPicker
{
    static readonly string[] HandledSchemes = { "http", "https", "mailto", "tel", "sms", "geo", "market" };

    /// <summary>
    /// Every open reports success and only records the URI; no app is started.
    /// </summary>
    static Task<bool> Open(string uri, string by)
    {
        HeadlessDevice.Record(HeadlessDevice.Opened, uri, $"{by} opens {uri}");
        return Task.FromResult(true);
    }

    public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options) => Open(uri.AbsoluteUri, "browser");

    /// <summary>
    /// Only the listed schemes count as openable, whatever apps a real phone has installed.
    /// </summary>
    public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(HandledSchemes.Contains(uri.Scheme));
    public Task<bool> OpenAsync(Uri uri) => Open(uri.OriginalString, "launcher");
    public Task<bool> OpenAsync(OpenFileRequest request) => Open(new Uri(request.File.FullPath).AbsoluteUri, "launcher");
    public async Task<bool> TryOpenAsync(Uri uri) => await CanOpenAsync(uri) && await OpenAsync(uri);

    public bool IsComposeSupported => true;

    public Task ComposeAsync(EmailMessage message)
    {
        HeadlessDevice.Record(HeadlessDevice.Emails, message,
            $"e-mail draft to {string.Join(", ", message?.To ?? new())}: {message?.Subject}\n{message?.Body}");
        return Task.CompletedTask;
    }

    Task Shared(ShareRequestBase request, string what)
    {
        HeadlessDevice.Record(HeadlessDevice.Shares, request, $"share sheet '{request.Title}': {what}");
        return Task.CompletedTask;
    }

    public Task RequestAsync(ShareTextRequest request) => Shared(request, $"{request.Subject} {request.Text} {request.Uri}".Trim());
    public Task RequestAsync(ShareFileRequest request) => Shared(request, request.File.FullPath);
    public Task RequestAsync(ShareMultipleFilesRequest request) => Shared(request, string.Join(", ", request.Files.Select(f => f.FullPath)));

    public Task<Contact> PickContactAsync() => Task.FromResult(HeadlessDevice.ContactToPick);

    /// <summary>
    /// The cancellation token is ignored; a copy of the address book taken under the lock is
    /// returned at once.
    /// </summary>
    public Task<IEnumerable<Contact>> GetAllAsync(CancellationToken cancellationToken = default)
    {
        lock (HeadlessDevice.AddressBook)
            return Task.FromResult<IEnumerable<Contact>>(HeadlessDevice.AddressBook.ToList());
    }

    public bool IsCaptureSupported => true;

    static FileResult Photo() => HeadlessDevice.PhotoToPick == null ? null : new FileResult(HeadlessDevice.PhotoToPick);

    public Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null) => Task.FromResult(Photo());
    public Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null) => Task.FromResult(Photo());
    public Task<List<FileResult>> PickPhotosAsync(MediaPickerOptions options = null) =>
        Task.FromResult(Photo() is { } photo ? new List<FileResult> { photo } : new List<FileResult>());
    /// <summary>
    /// Picking or capturing video always gives nothing here, even though IsCaptureSupported is
    /// true.
    /// </summary>
    public Task<FileResult> PickVideoAsync(MediaPickerOptions options = null) => Task.FromResult<FileResult>(null);
    public Task<FileResult> CaptureVideoAsync(MediaPickerOptions options = null) => Task.FromResult<FileResult>(null);
    public Task<List<FileResult>> PickVideosAsync(MediaPickerOptions options = null) => Task.FromResult(new List<FileResult>());
}
