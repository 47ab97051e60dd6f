/*
 * Holds two platform API keys, one for iOS and one for Android.
 */
namespace Eldetec.Models.Configuration;

public class AppCenterConfig
{
    public string iOSApiKey { get; set; } = null!;

    public string AndroidApiKey { get; set; } = null!;
}
