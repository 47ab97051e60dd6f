/*
 * Settings for the app link: a numeric app id, an address and a key.
 */
namespace Eldetec.Models.Configuration;

public class AppLinkConfig
{
    public int AppId { get; set; }

    public string ApiUrl { get; set; } = null!;

    public string ApiKey { get; set; } = null!;
}
