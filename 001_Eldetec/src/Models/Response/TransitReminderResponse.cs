/*
 * Holds a transit reminder: the planets involved, the aspect, display texts, and the date range it
 * covers.
 */
using Eldetec.Utilities.Extensions;
using Newtonsoft.Json;

namespace Eldetec.Models.Response;

public class TransitReminderResponse
{
    public string TransitingPlanet { get; set; }
        
    public string NatalPlanet { get; set; }
        
    public string Aspect { get; set; }

    public string Title { get; set; }

    public string Subtitle { get; set; }

    /// <summary>
    /// Read from the JSON field named "content", not "description".
    /// </summary>
    [JsonProperty("content")]
    public string Description { get; set; }

    public DateTime StartDate { get; set; }

    public DateTime EndDate { get; set; }

    /// <summary>
    /// Nullable, so a reminder without an orb start date keeps null rather than DateTime.MinValue.
    /// </summary>
    public DateTime? OrbStartDate { get; set; }
    
    public bool IsShortTerm { get; set; }
}
