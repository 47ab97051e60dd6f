/*
 * Holds the map service base address plus a separate key for places.
 */
namespace Eldetec.Models.Configuration;

public class MapConfig
{
    public string BaseUrl { get; set; } = null!;

    public string PlaceApiKey { get; set; } = null!;
}
