/*
 * The root settings object with the API, App Center, map, OneSignal and app-link sections; each
 * section starts null until assigned.
 */
namespace Eldetec.Models.Configuration;

public class AppConfig
{
    public ApiConfig ApiConfig { get; set; } = null!;

    public AppCenterConfig AppCenterConfig { get; set; } = null!;

    public MapConfig MapConfig { get; set; } = null!;

    public OneSignalConfig OneSignalConfig { get; set; } = null!;

    public AppLinkConfig AppLinkConfig { get; set; } = null!;
}
