// Stands in for the Android device the app runs on: its UI thread (dispatcher and MainThread) and
// its Essentials, installed through MAUI's internal setters, plus a record of what the device shows
// on top of the app (browser pages, launched apps, e-mail drafts, share sheets, the settings UI,
// the OS permission prompts of DevicePermissions.cs) and the renderer's view capture (ViewCapture.cs).
using System.Reflection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Media;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace HeadlessHost;

public static class HeadlessDevice
{
    static readonly object Gate = new();

    /// <summary>The device's UI thread; MainThread and MAUI's dispatching both run work there.</summary>
    public static UiDispatcher Dispatcher { get; private set; }

    /// <summary>The app's private storage: files/ (AppDataDirectory), cache/, shared_prefs/; beside it the OS keeps permissions.json.</summary>
    public static string DataRoot { get; private set; }

    /// <summary>URIs the device opened for the app: browser, other apps, the app's settings UI.</summary>
    public static List<string> Opened { get; } = new();

    /// <summary>E-mail drafts opened in the mail app.</summary>
    public static List<EmailMessage> Emails { get; } = new();

    /// <summary>Share sheets shown (ShareTextRequest, ShareFileRequest, ShareMultipleFilesRequest).</summary>
    public static List<ShareRequestBase> Shares { get; } = new();

    /// <summary>Exceptions that reached the UI thread's loop (on the phone: the app would crash).</summary>
    public static List<Exception> Crashes { get; } = new();

    /// <summary>The phone's address book (Contacts.GetAllAsync); tests fill it.</summary>
    public static List<Contact> AddressBook { get; } = new();

    /// <summary>The contact the user taps in the contact picker; null = the user cancels.</summary>
    public static Contact ContactToPick { get; set; }

    /// <summary>Path of the photo the user picks or takes; null = the user cancels.</summary>
    public static string PhotoToPick { get; set; }

    /// <summary>The user refuses the OS permission prompts (Denied); false = the user allows them.</summary>
    public static bool RefusesPermissions { get; set; }

    /// <summary>
    /// Boots the device with its private storage under <paramref name="dataRoot"/> (kept data is
    /// read back; a new folder is a fresh install). May be called again: the UI thread stays, the
    /// storage moves to the new root and the logs start empty.
    /// </summary>
    public static void Install(string dataRoot)
    {
        lock (Gate)
        {
            DataRoot = Path.GetFullPath(dataRoot);
            var files = new DeviceFileSystem(DataRoot);
            if (Dispatcher == null)
            {
                Dispatcher = new UiDispatcher();
                DispatcherProvider.SetCurrent(Dispatcher);
                SetInternal(typeof(MainThread), "SetCustomImplementation",
                    (Func<bool>)(() => Dispatcher.IsMainThread), (Action<Action>)(work => Dispatcher.Dispatch(work)));
                DevicePermissions.Patch();
                ViewCapture.Patch();
            }
            foreach (var log in new System.Collections.IList[] { Opened, Emails, Shares, Crashes })
                lock (log) log.Clear();

            var apps = new DeviceApps();
            SetInternal(typeof(FileSystem), "SetCurrent", files);
            SetInternal(typeof(DeviceDisplay), "SetCurrent", new DeviceScreen());
            SetInternal(typeof(DeviceInfo), "SetCurrent", new DevicePhone());
            SetInternal(typeof(AppInfo), "SetCurrent", new DeviceAppInfo());
            SetInternal(typeof(Connectivity), "SetCurrent", new DeviceNetwork());
            SetInternal(typeof(Preferences), "SetDefault", new DeviceStore(Path.Combine(DataRoot, "shared_prefs", "preferences.json")));
            SetInternal(typeof(SecureStorage), "SetDefault", new DeviceStore(Path.Combine(DataRoot, "shared_prefs", "secure.json")));
            // MAUI's own VersionTracking, created again on first use over the Preferences above.
            SetInternal(typeof(VersionTracking), "SetDefault", (IVersionTracking)null);
            SetInternal(typeof(Browser), "SetDefault", apps);
            SetInternal(typeof(Launcher), "SetDefault", apps);
            SetInternal(typeof(Email), "SetDefault", apps);
            SetInternal(typeof(Share), "SetDefault", apps);
            SetInternal(typeof(Contacts), "SetDefault", apps);
            SetInternal(typeof(MediaPicker), "SetDefault", apps);
            DevicePermissions.States = new DeviceStore(Path.Combine(DataRoot, "permissions.json"));
        }
    }

    internal static void Record<T>(List<T> log, T item, string shown)
    {
        lock (log) log.Add(item);
        Console.WriteLine("[device] " + shown);
    }

    static void SetInternal(Type facade, string setter, params object[] args) =>
        facade.GetMethod(setter, BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, args);
}
