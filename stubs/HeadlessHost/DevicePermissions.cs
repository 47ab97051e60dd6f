// Stands in for the Android OS's runtime permissions behind MAUI's Permissions (the app asks for
// ContactsRead, Photos and Camera): each permission's state for the installed app, kept under the
// data root for the life of the install and not yet asked on a fresh one, and the OS prompt, which
// the user answers Granted unless HeadlessDevice.RefusesPermissions, then Denied. MAUI has no setter
// for Permissions, so the served Lib.Harmony puts these answers in front of
// BasePlatformPermission.CheckStatusAsync and RequestAsync.
using HarmonyLib;
using Microsoft.Maui.ApplicationModel;

namespace HeadlessHost;

static class DevicePermissions
{
    /// <summary>Each permission's state by its type's name; one not kept is not yet asked (Unknown).</summary>
    internal static DeviceStore States { get; set; }

    internal static void Patch()
    {
        var harmony = new Harmony("HeadlessHost.DevicePermissions");
        var permission = typeof(Permissions.BasePlatformPermission);
        harmony.Patch(permission.GetMethod(nameof(Permissions.BasePlatformPermission.CheckStatusAsync)), new HarmonyMethod(typeof(DevicePermissions), nameof(CheckStatus)));
        harmony.Patch(permission.GetMethod(nameof(Permissions.BasePlatformPermission.RequestAsync)), new HarmonyMethod(typeof(DevicePermissions), nameof(Request)));
    }

    static bool CheckStatus(Permissions.BasePlatformPermission __instance, ref Task<PermissionStatus> __result)
    {
        __result = Task.FromResult(States.Get(__instance.GetType().Name, PermissionStatus.Unknown));
        return false;
    }

    /// <summary>The OS prompt, shown unless the permission is already granted; the user's answer is kept.</summary>
    static bool Request(Permissions.BasePlatformPermission __instance, ref Task<PermissionStatus> __result)
    {
        var name = __instance.GetType().Name;
        var status = States.Get(name, PermissionStatus.Unknown);
        if (status != PermissionStatus.Granted)
        {
            status = HeadlessDevice.RefusesPermissions ? PermissionStatus.Denied : PermissionStatus.Granted;
            States.Set(name, status);
            Console.WriteLine($"[device] permission prompt {name}: {status}");
        }
        __result = Task.FromResult(status);
        return false;
    }
}
