/*
 * Splits an autocomplete prediction's text into main and secondary parts.
 */
using Newtonsoft.Json;

namespace Eldetec.Models.Response;

public class StructuredFormattingResponse
{
    [JsonProperty("main_text")]
    public string MainText { get; set; }

    [JsonProperty("secondary_text")]
    public string SecondaryText { get; set; }
   
}
