/*
 * Splits planet transits into short-term and long-term lists. Each transit carries a house and its
 * content list.
 */
using Newtonsoft.Json;

namespace Eldetec.Models.Response;

public class TransitsResponse
{
    /// <summary>
    /// Both lists start empty, so a reply that omits either key leaves an empty list rather than
    /// null.
    /// </summary>
    public List<PlanetTransit> ShortTerm { get; set; } = new List<PlanetTransit>();

    public List<PlanetTransit> LongTerm { get; set; } = new List<PlanetTransit>();
}

public class PlanetTransit
{
    public string Title { get; set; }

    public int SortOrder { get; set; }

    public TransitHouse NatalPlanetHouse { get; set; }

    /// <summary>
    /// Filled from the JSON field "transitContent".
    /// </summary>
    [JsonProperty("transitContent")]
    public List<Transit> Transits { get; set; }
}
