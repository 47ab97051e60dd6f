/*
 * Maps a place-autocomplete reply from snake_case JSON to its status, prediction list and optional
 * error message.
 */
using Newtonsoft.Json;

namespace Eldetec.Models.Response;

public class GooglePlaceAutoCompleteResponse
{
    [JsonProperty("status")]
    public string Status { get; set; }

    [JsonProperty("predictions")]
    public IList<GooglePlaceAutoCompletePredictionResponse> AutoCompletePlaces { get; set; }
    
    [JsonProperty("error_message")]
    public string ErrorMessage { get; set; }
}
