/*
 * Holds the API base address and client credentials, null until assigned.
 */
namespace Eldetec.Models.Configuration;

public class ApiConfig
{
    public string BaseUrl { get; set; } = null!;

    public string ClientId { get; set; } = null!;

    public string SecretClientId { get; set; } = null!;
}
