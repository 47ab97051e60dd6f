/*
 * Maps one place-autocomplete prediction from snake_case JSON to a description, a place id and
 * split display text.
 */
using Newtonsoft.Json;

namespace Eldetec.Models.Response;

public class GooglePlaceAutoCompletePredictionResponse
{
    [JsonProperty("description")]
    public string Description { get; set; }

    [JsonProperty("place_id")]
    public string PlaceId { get; set; }

    [JsonProperty("structured_formatting")]
    public StructuredFormattingResponse StructuredFormatting { get; set; }
}
