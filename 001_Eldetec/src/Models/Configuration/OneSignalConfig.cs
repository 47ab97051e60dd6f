/*
 * Holds the single OneSignal API key, null until configuration assigns it.
 */
namespace Eldetec.Models.Configuration;

public class OneSignalConfig
{
    public string ApiKey { get; set; } = null!;
}
