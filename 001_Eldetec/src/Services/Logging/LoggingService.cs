using Microsoft.AppCenter.Crashes;
using System.Diagnostics;

namespace Eldetec.Services.Logging;

public class LoggingService : ILoggingService
{
    public void Log(Exception exception, Dictionary<string, string>? data = null)
    {
        var errorData = new Dictionary<string, string>
        {
            { "AppPackage", AppInfo.PackageName },
            { "AppVersion", AppInfo.VersionString },
            { "DeviceVersion", DeviceInfo.VersionString },
            { "DeviceOS", DeviceInfo.Platform.ToString() },
            { "DeviceManufacturer", DeviceInfo.Manufacturer },
            { "DeviceModel", DeviceInfo.Model },
            { "DeviceTime", DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss zzz") },
            { "DeviceTimezone", TimeZoneInfo.Local.IsDaylightSavingTime(DateTime.Now) ? TimeZoneInfo.Local.DaylightName : TimeZoneInfo.Local.StandardName },
            { "InnerExceptionMessage", exception.InnerException?.Message ?? string.Empty },
            { "InnerExceptionSource", exception.InnerException?.Source ?? string.Empty },
            { "InnerExceptionTargetSite", exception.InnerException?.TargetSite?.ToString() ?? string.Empty },
            { "InnerExceptionStackTrace", exception.InnerException?.StackTrace ?? string.Empty },
        };

        if (data?.Count > 0)
        {
            foreach (var (key, value) in data)
            {
                errorData.Add(key, value);
            }
        }

        Crashes.TrackError(exception, errorData);
    }

    public void DebugLog(string description)
    {
#if DEBUG
        Debug.WriteLine(description);
#endif
    }
}
